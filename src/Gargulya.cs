/*
 * Trap charged by absorbed energy. DoActionWhenAbsorb lights orbs as energyNow grows, and
 * DoActionWhenFull calls UseIt(true) to spawn the ready effect and restart the arm timer. Once
 * turningOnTime has passed, Update enables the box collider. The first ShahmatController on a
 * masked layer that enters then takes Damage, and UseIt(false) zeroes the energy and disarms the
 * trap. The in-zone effect shows whenever the player is within absorbDistanse.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class Gargulya : AbsorbObject
{
    private bool ifCharged;
    private bool ifOn;
    public float turningOnTime = 1;
    private float turningOnTimer;
    public LayerMask CollisionMask;
    public int Damage;
    private BoxCollider boxCollider;
    private float RandomNum;
    public GameObject HitEffect;

    public GameObject energyReadyObj;
    private GameObject energyReady;
    public GameObject[] energyOrbs;

    public GameObject boomSpawnObj;
    public GameObject inAbsorbZoneEff;

    public override void DoActionWhenFull()
    {
        UseIt(true);
    }

    public override void DoActionWhenAbsorb()
    {
        // energyOrbs needs at least five entries. Orbs are only switched on here; DisableAllOrbs
        // clears them.
        for (int i = 0; i < 5; i++)
        {
            // energyNeed is a float, so the division keeps its fraction: with energyNeed 12 the
            // step is 2.4 and the fifth orb lights at 12.
            if (energyNow >= (energyNeed / 5) * (i + 1))
            {
                energyOrbs[i].SetActive(true);
            }
        }

        SoundManager.Instance.PlaySoundByName("snd_absorbSoul", transform.position);
    }

    /// <summary>
    /// UseIt(true) resets the arm timer on every call, but creates energyReady only on the change
    /// from uncharged to charged. UseIt(false) clears energy, collider, animator flag and orbs.
    /// </summary>
    public void UseIt(bool someIfOn)
    {
        if (someIfOn)
        {
            turningOnTimer = turningOnTime;
        }

        if (ifCharged == false & someIfOn == true)
        {
            energyReady = Instantiate(energyReadyObj, anima.transform.position + Vector3.forward, energyReadyObj.transform.localRotation);
            DisableAllOrbs();
            anima.SetBool("ifCharged", someIfOn);
        }
        ifCharged = someIfOn;

        if (someIfOn == false)
        {
            SetEnergyToZero();
            ifOn = false;
            boxCollider.enabled = ifOn;
            anima.SetBool("ifCharged", ifOn);
            DisableAllOrbs();
        }
    }

    private void Update()
    {
        if (ifActivated == false)
        {
            return;
        }

        CheckDistanceToPlayer();

        // Arming happens once per charge, because ifOn stays true until a hit calls UseIt(false).
        if (ifCharged == true && ifOn == false)
        {
            turningOnTimer -= Time.deltaTime;
            if (turningOnTimer < 0)
            {
                turningOnTimer = turningOnTime;
                ifOn = true;
                boxCollider.enabled = true;
            }
        }
    }

    private void CheckDistanceToPlayer()
    {
        if ((transform.position - GameManager.Instance.Player.transform.position).magnitude <= absorbDistanse)
        {
            inAbsorbZoneEff.SetActive(true);
        }
        else
        {
            inAbsorbZoneEff.SetActive(false);
        }
    }

    private void DisableAllOrbs()
    {
        foreach (GameObject orb in energyOrbs)
        {
            orb.SetActive(false);
        }
    }

    public void DoSomeAnimaEvent(string someStr)
    {
    }

    /// <summary>
    /// Awake passes ifOn, which is still false here, so each instance starts uncharged with its
    /// collider off.
    /// </summary>
    void Awake()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        anima.Update(0.5f);
        UseIt(ifOn);
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (ifActivated == false)
        {
            return;
        }
        if (ifOn == false)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        ShahmatController shData = (ShahmatController)collider.gameObject.GetComponent(typeof(ShahmatController));
        if (shData != null)
        {
            // Damage is dealt before UseIt(false) and before energyReady is destroyed, so one
            // contact spends the whole charge. Colliders without a ShahmatController leave the
            // trap armed.
            shData.DoPeakHit(Damage);
            UseIt(false);
            Destroy(energyReady);
            energyReady = null;
            SoundManager.Instance.PlaySoundByName("snd_absorbBoom", transform.position);
            Instantiate(boomSpawnObj, anima.transform.position + Vector3.forward * 2, boomSpawnObj.transform.localRotation);
            return;
        }
    }
}
