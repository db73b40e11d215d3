/*
 * Runs a boss fight on a timer. Start initializes the AIState on this object. Update does nothing
 * while that state reports intro or death. StartBoss shows the HP bar, starts the spawn zone,
 * enables the chosen companions and moves to teleport. From then on, Update spawns a
 * StanHelper_obj every stanControllerTime seconds. Each nonzero GetDamage call removes one point
 * and refreshes the bar. At zero, DoDeath runs once: it clears the zone, hides the bar and
 * companions, and enables the after-death objects.
 */
using UnityEngine;
using System.Collections;

public class Stan_Controller : BossControllerBase
{
    public GameObject StanHelper_obj;
    /// <summary>
    /// Counts down in Update. StartBoss sets it to a full period, so the first helper comes
    /// stanControllerTime seconds after the fight starts.
    /// </summary>
    float stanControllerTimer = 0f;

    public float stanControllerTime = 4;
    AIState State;

    float WaitingToStartTimer;
    float WaitingToStartTime;
    float PrepareToAttackTimer;

    public int bossHPMax = 5;
    /// <summary>
    /// Holds 5 only until Start copies bossHPMax into it.
    /// </summary>
    int CurrentHealth = 5;

    public Animator m_Animator;

    public string someState;

    public bool ifImmortal = false;

    public ZoneWithSpawn zoneWithSpawn;

    public Stan_health bossHeath;

    public float teleportTime = 0.6f;
    float teleportTimer;

    bool ifTeleport = false;

    bool ifDefeat = false;

    public bool ifCrock, ifRabbit, ifDemon;
    public GameObject crock, rabbit, demon;

    public Transform[] portalPoints;
    public float stayTimer = 1f;
    float nowTimer;

    public GameObject EnableObjectAfterDeath ;
    public GameObject EnableObject2AfterDeath;

    /// <summary>
    /// Hides the after-death objects and the three companions at load. They appear only when
    /// StartBoss or DoDeath enables them.
    /// </summary>
    void Awake()
    {
        if (EnableObjectAfterDeath != null)
        {
            EnableObjectAfterDeath.SetActive(false);
        }

        if (EnableObject2AfterDeath != null)
        {
            EnableObject2AfterDeath.SetActive(false);
        }

        if (crock != null)
        {
            crock.SetActive(false);
        }
        if (rabbit != null)
        {
            rabbit.SetActive(false);
        }
        if (demon != null)
        {
            demon.SetActive(false);
        }
    }

    void Start()
    {
        CurrentHealth = bossHPMax;
        // Update, SwitchStatus and DoDeath all use State. If no AIState is on this object,
        // State.Initialize throws here.
        State = GetComponent<AIState>();
        State.Initialize();
    }

    IEnumerator TimerBeforeStartBoss()
    {
        // Hides the animator's object for the 1.5 s wait, then starts the fight.
        m_Animator.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        StartBoss();
    }

    #region State Controller
    public override void StartBoss()
    {
        GUIManager.Instance.AddBossHpBar(true);
        // Leaving intro is what lets Update begin counting toward helper spawns.
        SwitchStatus("teleport");

        zoneWithSpawn.StartZone();
        stanControllerTimer = stanControllerTime;

        // Each companion that exists is shown or kept hidden according to its matching flag.
        if (crock != null)
        {
            crock.SetActive(ifCrock);
        }
        if (rabbit != null)
        {
            rabbit.SetActive(ifRabbit);
        }
        if (demon != null)
        {
            demon.SetActive(ifDemon);
        }
    }
    #endregion

    void Update()
    {
        // Before StartBoss (intro) and once dead, no helpers spawn.
        if (State.isDead || State.AIStatus == "intro")
        {
            return;
        }

        stanControllerTimer -= Time.deltaTime;

        // The timer is reset to a full period rather than keeping the overshoot. With 4 s, a
        // helper appears about every 4 s of time outside intro and death.
        if (stanControllerTimer < 0)
        {
            stanControllerTimer = stanControllerTime;
            SpawnLasers();
        }


        if (State.AIStatus == "intro")
        {
        }
        if (State.AIStatus == "teleport" || State.AIStatus == "idle")
        {

        }
    }

    void SpawnLasers()
    {
        Instantiate(StanHelper_obj, transform.position, new Quaternion(0, 0, 0, 0));
    }

    /// <summary>
    /// Clears ifTeleport and ifDefeat first, so only the chosen case sets one. someState stores any
    /// string, but an unknown one leaves State.AIStatus unchanged.
    /// </summary>
    public void SwitchStatus(string someStat)
    {
        WaitingToStartTime = 0;
        someState = someStat;


        ifTeleport = false;
        ifDefeat = false;


        switch (someStat)
        {
            case "intro":
                // Both intro and dead make the health part refuse hits. No case here sets ifUsable
                // back to true.
                bossHeath.ifUsable = false;
                State.AIStatus = "intro";
                break;
            case "teleport":
                ifTeleport = true;
                State.AIStatus = "teleport";
                break;
            case "idle":
                State.AIStatus = "idle";
                break;
            case "dead":
                SoundManager.Instance.PlaySoundByName("snd_HitStan", transform.position);
                State.AIStatus = "dead";
                ifDefeat = true;
                bossHeath.ifUsable = false;
                break;
            default:
                break;
        }

    }

    public void LateUpdate()
    {
        UpdateAnimator();
    }

    #region Animations
    void UpdateAnimator()
    {
        
    }
    #endregion

    #region taking demages
    /// <summary>
    /// Counts one point per call whatever the amount; only a zero amount is ignored. With bossHPMax
    /// 5, the fifth nonzero call brings health to 0 and runs DoDeath.
    /// </summary>
    public override void GetDamage(int someDamage)
    {
        if (someDamage == 0)
            return;

        CurrentHealth--;
        // Clamped so extra calls at zero keep the bar at 0 of max. DoDeath's own guard then stops
        // a second death.
        if (CurrentHealth < 0)
            CurrentHealth = 0;
        GUIManager.Instance.UpdateBossHpBar(CurrentHealth,bossHPMax);

        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
            DoDeath();
        }

    }
    #endregion

    #region States

    public void DoDeath()
    {
        print("DoDeath");
        // GetDamage calls DoDeath on every call at zero health, so this guard keeps the sequence
        // to a single run.
        if (State.isDead)
        {
            return;
        }

        State.isDead = true;
        zoneWithSpawn.KillAllAndOpenRoom();
        GUIManager.Instance.AddBossHpBar(false);
        SoundManager.Instance.PlaySoundByName("snd_BigHeadDeath", transform.position);
        if (EnableObjectAfterDeath != null)
        {
            EnableObjectAfterDeath.SetActive(true);
        }

        if (crock != null)
        {
            crock.SetActive(false);
        }
        if (rabbit != null)
        {
            rabbit.SetActive(false);
        }
        if (demon != null)
        {
            demon.SetActive(false);
        }

        // The controller's object is deactivated only when the second after-death object exists.
        // That also stops its Update and LateUpdate.
        if (EnableObject2AfterDeath != null)
        {
            EnableObject2AfterDeath.SetActive(true);
            gameObject.SetActive(false);
        }
    }
    #endregion
}
