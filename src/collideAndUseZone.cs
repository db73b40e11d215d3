/*
 * Interaction zone. When a CanTakeDamage collider on a CollisionMask layer enters, the zone
 * registers with GameManager and shows a keyboard or gamepad prompt; leaving unregisters it. DoIt
 * performs the interaction, or runs straight away on first contact when ifActivateOnFirstCollide
 * is set. It steps the player toward the zone, runs an animation, a Dialogue System conversation
 * or a quest trigger, toggles two objects and fires an EventManager event. inUse blocks repeats
 * until exit, or until OnConversationEnd re-arms the zone after one second. ifOnlyOnce or
 * DisableUse switch it off for good.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class CollideAndUseZone : MonoBehaviour
{
    public LayerMask CollisionMask;

    public bool inUse = false;

    public GameObject ObjectToEnable;
    public GameObject ObjectToDisable;

    public string ActionAnimaName = string.Empty;
    public string ActionAnimaText = string.Empty;

    public string EventToDo;

    public Animator iconAnima;

    public bool ifOnlyOnce = false;
    bool ifDisable = false;

    public bool ifActivateOnFirstCollide = false;

    private void Start()
    {
        // iconAnima must be assigned; the prompt starts hidden.
        iconAnima.gameObject.SetActive(false);
        iconAnima.SetBool("IfOn", false);
    }

    public virtual void ReleaseIt()
    {
        
    }

    public virtual void DoIt()
    {
        if (ifDisable)
        {
            return;
        }

        if (inUse)
        {
            return;
        }

        inUse = true;


        iconAnima.SetBool("IfOn", false);
        SoundManager.Instance.PlaySoundByName("snd_StartDialog", transform.position);
        // The player moves right when the zone lies to its right (sign > 0), and left otherwise,
        // including when both x values are equal.
        float sign = transform.position.x - GameManager.Instance.Player.transform.position.x;
        if (sign > 0)
        {
            GameManager.Instance.Player.Move(Vector3.right);
        }
        else
        {
            GameManager.Instance.Player.Move(Vector3.left);
        }
        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
        // Only one of animation, conversation or quest runs, checked in that order; the object
        // toggles and the event below run in every case.
        if (ActionAnimaName != string.Empty)
        {
            GameManager.Instance.Player.m_Animator.SetBool(ActionAnimaName, true);
            GameManager.Instance.Player.m_Animator.SetBool("InDialog", true);
            GameManager.Instance.Player.OnConversationStart(transform);            
        }
        else if (GetComponent<ConversationTrigger>() != null)
        {
            GameManager.Instance.Player.OnConversationStart(transform);
            GetComponent<ConversationTrigger>().OnUse();
        }
        else if( GetComponent<QuestTrigger>() != null)
        {
            GetComponent<QuestTrigger>().OnUse();
        }


        if (ObjectToEnable != null)
        {
            ObjectToEnable.SetActive(true);
        }
        if (ObjectToDisable != null)
        {
            ObjectToDisable.SetActive(false);
        }

        if(EventToDo != string.Empty)
        {
            EventManager.TriggerEvent(EventToDo);
        }

        // Once-only zones are unregistered, and ifDisable then stops every later enter, exit and
        // DoIt call.
        if(ifOnlyOnce)
        {
            GameManager.Instance.RemoveInteractiveObject(this);
            ifDisable = true;
        }
    }

    public void OnConversationEnd(Transform actor = null)
    {
        if (ifDisable)
        {
            return;
        }

        StartCoroutine(EnableTriigerAfterTime());   
    }    

    /// <summary>
    /// Uses the first trigger collider on this object, or the first collider if none is a trigger.
    /// While that collider is disabled for one second the zone gets no enter events and is
    /// unregistered; then inUse is cleared and the collider is re-enabled.
    /// </summary>
    IEnumerator EnableTriigerAfterTime()
    {
        Collider[] someTriggers = GetComponents<Collider>();
        Collider someTrigger = someTriggers[0];
        foreach (Collider t in someTriggers)
        {
            if (t.isTrigger == true)
            {
                someTrigger = t;
                break;
            }
        }
        someTrigger.enabled = false;
        GameManager.Instance.RemoveInteractiveObject(this);
        yield return new WaitForSeconds(1);
        inUse = false;
        someTrigger.enabled = true;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifDisable)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }


        CanTakeDamage take = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (take == null)
        {
            return;
        }

        // A first-contact zone runs DoIt immediately and clears the flag, so later entries show
        // the prompt instead.
        if (ifActivateOnFirstCollide)
        {
            DoIt();
            ifActivateOnFirstCollide = false;
            return;
        }

        GameManager.Instance.SetInteractiveObject(this);
        iconAnima.gameObject.SetActive(true);
        // The prompt shows the gamepad or keyboard button depending on GameManager.ifGamepad.
        if (GameManager.Instance.ifGamepad)
        {
            iconAnima.runtimeAnimatorController = GameManager.Instance.animatorA;
        }
        else
        {
            iconAnima.runtimeAnimatorController = GameManager.Instance.animatorSpace;
        }
        iconAnima.SetBool("IfOn", true);
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        if (ifDisable)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }


        CanTakeDamage take = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (take == null)
        {
            return;
        }

        // Leaving clears inUse, so the zone can be used again on the next entry.
        GameManager.Instance.RemoveInteractiveObject(this);
        inUse = false;
        iconAnima.SetBool("IfOn", false);
    }

    public void DisableUse()
    {
        ifDisable = true;
        iconAnima.SetBool("IfOn", false);
        GameManager.Instance.RemoveInteractiveObject(this);
    }
}
