/*
 * Weapon shrine. A collider on a masked layer registers this object with GameManager as the
 * interactive object and shows a prompt icon, whose animator depends on gamepad use. DoIt starts a
 * doTime countdown with the player animation and power effects. ReleaseIt or leaving the trigger
 * cancels the countdown. When it runs out, TakeIt grants weaponToGet, swaps the art, runs the
 * LuaTrigger and destroys the object. ifUsed blocks every path after the take.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class GetWeapon : MonoBehaviour
{
    public LayerMask CollisionMask;

    private bool inUse;
    private float doTimer = 1f;

    public int weaponToGet = 1; //какое добавить новое оружие 1- меч 2- чакрам 3- дагги 4-камни
    public Animator iconAnima;
    public GameObject artLive;
    public GameObject artBroken;
    public GameObject objToDisable;
    public float doTime = 1f;
    private bool ifUsed = false;
    public GameObject powerIn;
    public GameObject powerEnd;
    private GameObject powerInObj;
    private GameObject powerEndObj;

    void Start()
    {
        if (artBroken != null)
        {
            artBroken.SetActive(false);
        }

        // doTimer is reset from doTime here and on every DoIt, so each attempt restarts the full
        // wait.
        doTimer = doTime;
        iconAnima.gameObject.SetActive(false);
        iconAnima.SetBool("IfOn", false);
    }

    public virtual void ReleaseIt()
    {
        inUse = false;
        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
        // DoIt creates both effects together, so a non-null powerInObj means there is an attempt
        // to undo. powerIn only stops emitting so its particles fade out, while powerEnd is
        // removed at once.
        if (powerInObj != null)
        {
            DisableEmission(powerInObj);
            Destroy(powerEndObj);
        }
        GameManager.Instance.Player.StartUpgradeGetAnima(false, false);
    }

    public virtual void DoIt()
    {
        doTimer = doTime;
        inUse = true;
        GameManager.Instance.Player.BehaviorState.InDialogueZone = true;
        GameManager.Instance.Player.StartUpgradeGetAnima(true, false);
        powerInObj = Instantiate(powerIn, GameManager.Instance.Player.transform.position + Vector3.forward, powerIn.transform.localRotation);
        powerEndObj = Instantiate(powerEnd, GameManager.Instance.Player.transform.position + Vector3.forward, powerEnd.transform.localRotation);
    }

    void Update()
    {
        if (ifUsed)
        {
            return;
        }

        if (inUse)
        {
            doTimer -= Time.deltaTime;
            // TakeIt runs on the first frame that doTimer drops below zero. It sets ifUsed, so it
            // runs only once.
            if (doTimer < 0)
            {
                TakeIt();
            }
        }
    }

    private void TakeIt()
    {
        DisableEmission(powerInObj);
		GameManager.Instance.Player.StartUpgradeGetAnima(false, true);
        if (objToDisable != null)
        {
            objToDisable.SetActive(false);
        }

        GameManager.Instance.AddWeaponsToUse(weaponToGet);
        ifUsed = true;
        GameManager.Instance.RemoveInteractiveObject(this);
        inUse = false;
        iconAnima.SetBool("IfOn", false);
        if (artBroken != null)
        {
            artBroken.SetActive(true);
        }
        if (artLive != null)
        {
            artLive.SetActive(false);
        }
        this.enabled = false;
        // A LuaTrigger must be on the same GameObject. Destroy takes effect at the end of the
        // frame, after OnUse has run.
        this.gameObject.GetComponent<LuaTrigger>().OnUse();
        Destroy(this.gameObject);
    }

    private void DisableEmission(GameObject someObj)
    {
        foreach (ParticleSystem ps in someObj.GetComponentsInChildren<ParticleSystem>())
        {
            // Turning off looping and emission lets particles already emitted finish instead of
            // vanishing.
            ps.loop = false;
            var noEmission = ps.emission;
            noEmission.enabled = false;
        }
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

        // With neither icon nor live art assigned, the weapon is granted on contact, with no
        // prompt or countdown.
        if (iconAnima == null & artLive == null)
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
        inUse = false;
        iconAnima.SetBool("IfOn", false);
    }
}
