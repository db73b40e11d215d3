/*
 * Checkpoint that registers itself with GameManager, shows one of three art objects for its state,
 * and heals and saves when entered. On entry by a CanTakeDamage collider on a CollisionMask layer,
 * it calls GameManager.DeactivatePortals before calling Activate on itself. Only the first visit
 * plays the sound and refills the player's HP. Saving on entry waits until the startup coroutine
 * sets ifCanSaveAfterSmallTimer. That coroutine also writes two saves for a start point that is
 * already active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBaseAttribute]
public class CheckPoint : MonoBehaviour
{
    public bool ifChecked = false;

    bool ifActive = false;
    public LayerMask CollisionMask;

    public GameObject enableObj;
    public GameObject disableObj;
    public GameObject notFindObj;

    bool ifWaitingForX = false;

    public bool ifInvisible = false;

    public bool ifStartPoint = false;

    bool ifCanSaveAfterSmallTimer = false;

    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.AddPortal(this);
        SetNotChecked();
        ifActive = false;

        StartCoroutine(SmallPauseOnStart());
    }

    /// <summary>
    /// Waits seven frames plus one second. If this start point was activated in that window, it
    /// saves with the default call and, one frame later, with argument 1. After another second,
    /// trigger entries are allowed to save.
    /// </summary>
    IEnumerator SmallPauseOnStart()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;

        yield return new WaitForSeconds(1.0f);
        if (ifActive == true && ifStartPoint)
        {
            GameManager.Instance.GameSaver.SaveGame();
            yield return 0;
            GameManager.Instance.GameSaver.SaveGame(1);
        }
        yield return new WaitForSeconds(1.0f);
        ifCanSaveAfterSmallTimer = true;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Re-entering the lit checkpoint does nothing, so the sound, heal and save happen once per
        // activation.
        if (ifActive)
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

        if (ifChecked == false)
        {
            SoundManager.Instance.PlaySoundByName("snd_checkPoint", transform.position);
            GameManager.Instance.Player._HealthPlayer.AddAllHP();
        }

        if (ifCanSaveAfterSmallTimer == true)
        {
            GameManager.Instance.GameSaver.SaveGame();
        }

        ifChecked = true;
        GameManager.Instance.DeactivatePortals();
        Activate();
    }

    public void DoIt()
    {
    }

    /// <summary>
    /// Deactivate, Activate and SetNotChecked each show one of the three art objects. Invisible
    /// checkpoints keep all three hidden but still track ifActive.
    /// </summary>
    public void Deactivate()
    {
        if (!ifActive)
            return;
        ifActive = false;
        if (ifInvisible)
        {
            HideArt();
            return;
        }
        enableObj.SetActive(false);
        disableObj.SetActive(true);
        notFindObj.SetActive(false);
    }

    public void Activate()
    {
        if (ifActive)
            return;
        ifActive = true;
        if (ifInvisible)
        {
            HideArt();
            return;
        }
        enableObj.SetActive(true);
        disableObj.SetActive(false);
        notFindObj.SetActive(false);
    }

    public void SetNotChecked()
    {
        ifActive = false;
        if (ifInvisible)
        {
            HideArt();
            return;
        }
        enableObj.SetActive(false);
        disableObj.SetActive(false);
        notFindObj.SetActive(true);
    }

    void HideArt()
    {
        enableObj.SetActive(false);
        disableObj.SetActive(false);
        notFindObj.SetActive(false);
    }
}
