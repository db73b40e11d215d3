/*
 * Instant weapon pickup. A collider on a masked layer that carries CanTakeDamage registers this
 * object with GameManager and shows the prompt; DoIt takes the weapon at once. TakeIt grants
 * weaponToGet, sets weaponsToUse and the Dialogue System item_weapon count to item_weaponCount,
 * and refreshes the health bar's weapon display. It also flips objsToEnable and objsToDisable,
 * queues popUp_obj and destroys itself 0.1 s later. With ifCoolEffect set, later re-enables hide
 * objToDisable for 2.2 s and play a spawn sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetWeaponFast : MonoBehaviour
{
    public LayerMask CollisionMask;

    public int weaponToGet = 1; //какое добавить новое оружие 1- меч 2- чакрам 3- дагги
    public Animator iconAnima;
    public GameObject popUp_obj;
    public GameObject objToDisable;
    public GameObject objToSpawn;

    private bool ifUsed = false;

    public GameObject[] objsToDisable;
    public GameObject[] objsToEnable;

    public bool ifCoolEffect;

    void Start()
    {
        if (iconAnima != null)
        {
            iconAnima.gameObject.SetActive(false);
            iconAnima.SetBool("IfOn", false);
        }

        // Objects to reveal start hidden and are shown only in TakeIt. Null entries are skipped
        // here and there.
        if (objsToEnable != null)
        {
            foreach (GameObject obj in objsToEnable)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }
    }

    private bool ifEnable = false;
    /// <summary>
    /// For an object that starts active, OnEnable runs once before Start. ifEnable swallows that
    /// first call, so the reveal plays only on later re-enables.
    /// </summary>
    void OnEnable()
    {
        if (ifCoolEffect == true)
        {
            if (ifEnable == true)
            {
                objToDisable.SetActive(false);
                // The coroutine stops if the GameObject is deactivated again within 2.2 s, and
                // objToDisable then stays hidden.
                StartCoroutine(ShowItem());
                SoundManager.Instance.PlaySoundByName("snd_swordOrbSpawn", transform.position);
            }
            else
            {
                ifEnable = true;
            }
        }
    }

    private IEnumerator ShowItem()
    {
        yield return new WaitForSeconds(2.2f);
        objToDisable.SetActive(true);
    }

    public int item_weaponCount;

    public virtual void DoIt()
    {
        // ifUsed makes extra DoIt calls harmless between TakeIt and the delayed Destroy.
        if (ifUsed)
        {
            return;
        }

        TakeIt();
    }

    void Update()
    {
        if (ifUsed)
        {
            return;
        }
    }

    private void TakeIt()
    {
        if (objToDisable != null)
        {
            objToDisable.SetActive(false);
        }

        GameManager.Instance.AddWeaponsToUse(weaponToGet);
        ifUsed = true;
        GameManager.Instance.RemoveInteractiveObject(this);
        iconAnima.SetBool("IfOn", false);
        this.enabled = false;
        if (objToSpawn != null)
        {
            Instantiate(objToSpawn, GameManager.Instance.Player.transform.position, Quaternion.identity);
        }
        SoundManager.Instance.PlaySoundByName("snd_getRedWeapon", transform.position);
        PixelCrushers.DialogueSystem.DialogueLua.SetItemField("item_weapon", "count", item_weaponCount);
        // This is set right after AddWeaponsToUse, so weaponsToUse ends as item_weaponCount
        // whatever that call changed.
        GameManager.Instance.weaponsToUse = item_weaponCount;
        GUIManager.Instance.giu_HP.GetComponent<HealthBar>().CheckOpenWeapons();

        if (objsToEnable != null)
        {
            foreach (GameObject obj in objsToEnable)
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }

        if (objsToDisable != null)
        {
            foreach (GameObject obj in objsToDisable)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }

        GUIManager.Instance.AddPopUpScreen(popUp_obj);
        Destroy(this.gameObject, 0.1f);
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске
        // Only colliders carrying CanTakeDamage can trigger the pickup.
        CanTakeDamage ctd = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (ctd == null)
        {
            return;
        }

        // Without iconAnima the weapon is granted on contact. Only AddWeaponsToUse runs then, not
        // the counter, object or popup steps of TakeIt.
        if (iconAnima == null)
        {
            GameManager.Instance.AddWeaponsToUse(weaponToGet);
            ifUsed = true;
            this.enabled = false;
            return;
        }

        GameManager.Instance.SetInteractiveObject(this);
        iconAnima.gameObject.SetActive(true);
        if (GameManager.Instance.ifGamepad == true)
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
        if (ifUsed)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        GameManager.Instance.RemoveInteractiveObject(this);
        iconAnima.SetBool("IfOn", false);
    }
}
