/*
 * Runs a baby boss fight as a string-keyed state machine driven from Update. StartAll plays a
 * staged intro, then StartBoss walks the boss to the first waypoint. Arrival leads to preScream
 * and then scream, which relights every candle through bossCandles, and then to idle, where the
 * boss wanders between waypoints and periodically fires bullets and a candle pentagram. When
 * bossCandles reports too few lit candles, it calls TooDarkStartFall, which drops the boss into
 * fall and cry, the only stretch where bossHeath is usable, before preScream restarts the loop.
 * SwitchStatus owns every transition, and LateUpdate mirrors its flags into the animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BossBabyController : BossControllerBase
{
    /// <summary>
    /// Set once health falls below half, so the extra enemy spawns only once; DoDeath clears it
    /// again.
    /// </summary>
    public bool ifSecondBaby;

    public GameObject SecondBaby_obj;
    public int bossHPMax = 200;
    int CurrentHealth = 200;
    AIState State;
    float WaitingToStartTimer;
    float WaitingToStartTime;
    float PrepareToAttackTimer;
    
    /// <summary>
    /// Keeps Update and LateUpdate idle until StartBoss clears it.
    /// </summary>
    bool ifNotStart=   true;

    public Animator m_Animator;

    //---------------------------------
    public float fallingTime = 1;
    public float cryTime = 1;
    public float preScreamTime = 1;
    public float screamTime = 1;
    public float manyBulletsTime = 1;
    public float firePentagrammTime = 1;
    public float spawnTime = 0.6f;
    public float stayTimer = 1;
	
	public GameObject screamObj;
	private GameObject screamObj_temp;
	public GameObject screamBoomObj;
	public GameObject shieldObj;

    public GameObject ManyBullets;
    public GameObject FirePentagramm;

    public BossCandles bossCandles;

    /// <summary>
    /// Each timed state reloads its countdown from the matching time field on entry. The two attack
    /// timers instead reload only when they fire, and they start at zero, so the first idle frame
    /// fires both attacks at once.
    /// </summary>
    float fallingTimer;
    float cryTimer;
    float preScreamTimer;
    float screamTimer;
    float manyBulletsTimer;
    float firePentagrammTimer;

    /// <summary>
    /// Mirrors the last name passed to SwitchStatus, including names the switch does not recognize.
    /// </summary>
    public string someState;
    /// <summary>
    /// Raised during intro and preScream and lowered during cry; nothing in this class reads it.
    /// </summary>
    public bool ifImmortal;
    public ZoneWithSpawn zoneWithSpawn;
    public BossHealth bossHeath;
    float spawnTimer;

    //---------------------------------

    bool ifFall;
    /// <summary>
    /// These are animator flags. SwitchStatus clears all four before setting at most one, so the
    /// animator never sees two of them at once.
    /// </summary>
    bool IfPreScream;
    bool ifScream;
    bool ifCry;

    public Transform[] Waypoints;
    NavMeshAgent agent;
    /// <summary>
    /// Seconds spent standing at the current waypoint while idle; DoStay counts it.
    /// </summary>
    float nowTimer;
    public GameObject EnableObjectAfterDeath;

    public GameObject BoomDoorEffect;

    void Awake()
    {
        // Stays hidden until DoDeath enables it.
        EnableObjectAfterDeath.SetActive(false);
    }
	void Start () 
	{
        CurrentHealth = bossHPMax;
        agent = GetComponent<NavMeshAgent>();
        State = GetComponent<AIState>();
        State.Initialize();
        // Stays hidden until StartBoss, which also lets UpdateAnimator skip its work before then.
        m_Animator.gameObject.SetActive(false);
     }


    public void StartAll()
    {
        // Only schedules the staged intro; the boss itself starts later.
        StartCoroutine(TimerBeforeStartBoss());
    }

    IEnumerator TimerBeforeStartBoss()
    {
        // Staged opening: after 0.2 s spawning and music start, after another 0.8 s the door
        // effect shows, and 0.5 s later StartBoss runs, 1.5 s in total.
        yield return new WaitForSeconds(.2f);
        zoneWithSpawn.StartZone();
        SoundManager.Instance.PlayBossMus4();
        yield return new WaitForSeconds(.8f);
        BoomDoorEffect.SetActive(true);
        yield return new WaitForSeconds(.5f);
        StartBoss();
        yield break;

    }
    public override void StartBoss()
    {
        ifNotStart = false;
        m_Animator.gameObject.SetActive(true);
        GUIManager.Instance.AddBossHpBar(true);
        SwitchStatus("intro");
        // The intro status already disables bossHeath, so the boss stays protected until its first
        // cry.
        ifImmortal = true;
        agent.SetDestination(Waypoints[0].position);
        SoundManager.Instance.PlaySoundByName("snd_BabyBossStart", transform.position);
    }

	void Update () 
	{
        if (State.isDead)
        {
            return;
        }
        if (ifNotStart)
        {
            return;
        }
        if(State.AIStatus == "intro")
        {
			// remainingDistance reads Infinity while unknown, so arrival needs a finite value, a
			// complete path and less than 0.1 units left.
			float remainingDist_now     = agent.remainingDistance;
			   if(remainingDist_now!= Mathf.Infinity
			   && agent.pathStatus == NavMeshPathStatus.PathComplete
			   && remainingDist_now < 0.1f )
			   {
                    SwitchStatus("preScream");
			   }
            
        }
        else if(State.AIStatus == "idle")
        {
			float remainingDist_now     = agent.remainingDistance;
			   if(remainingDist_now!= Mathf.Infinity
			   && agent.pathStatus == NavMeshPathStatus.PathComplete
			   && remainingDist_now < 0.1f )
			   {
                    // Runs on every frame spent at the destination, which lets DoStay count up to
                    // stayTimer.
                    DoStay();//idle
			   }

            // The attack timers tick only while idle and keep their values through other states,
            // so a half-spent countdown resumes in the next idle phase.
            manyBulletsTimer -= Time.deltaTime;
            if (manyBulletsTimer < 0)
            {
                manyBulletsTimer = manyBulletsTime;
                AddManyBullets();
            }
            firePentagrammTimer -= Time.deltaTime;
            if (firePentagrammTimer < 0)
            {
                firePentagrammTimer = firePentagrammTime;
                AddFirePentagram();
            }
        }
        else if(State.AIStatus == "fall")
        {
            // The states fall, cry, preScream and scream each last for their time field, then hand
            // over in a fixed chain that ends at idle.
            fallingTimer -= Time.deltaTime;
            if(fallingTimer <=0)
            {
                SwitchStatus("cry");//cry
            }
        }
        else if(State.AIStatus == "cry")
        {
            cryTimer -= Time.deltaTime;
            if(cryTimer<=0)
            {
                SwitchStatus("preScream");
            } 
        }else if(State.AIStatus == "preScream")
        {
            preScreamTimer -= Time.deltaTime;
            if(preScreamTimer<=0)
            {
                //scream
                SwitchStatus("scream");
            }
        }else if(State.AIStatus == "scream")
        {
            screamTimer -= Time.deltaTime;
            if(screamTimer<=0)
            {
                SwitchStatus("idle");
            }
        }


	}
    //---------------------------------
    public void SwitchStatus(string someStat)
    {

        WaitingToStartTime = 0;
        someState = someStat;

        // Every call clears all animator flags, even for an unknown name, which then stops the
        // current animation without changing AIStatus.
        ifFall = false;
        ifCry = false;
        IfPreScream = false;
        ifScream = false;
        
        switch (someStat)
        {
            case "intro":
                bossHeath.ifUsable = false;
                State.AIStatus = "intro";
                break;
            case "spawn":
                State.AIStatus = "spawn";
                break;
            case "idle":
                StartMove();
                State.AIStatus = "idle";
                break;
            case "fall":
                // Stops the agent where it stands and zeros the stay counter.
                DoStay(true);
                ifFall = true;
                State.AIStatus = "fall";
                fallingTimer = fallingTime;
                break;
            case "cry":
                // Cry is the vulnerable window: bossHeath becomes usable here, and preScream makes
                // it unusable again.
                SoundManager.Instance.PlaySoundByName("snd_baby_whimper", transform.position);
                //cry
                bossHeath.ifUsable = true;
                ifImmortal = false;
                // The effect spawned here lives until preScream or DoDeath destroys it.
                AddPreScream();
                ifCry = true;
                State.AIStatus = "cry";
                cryTimer = cryTime;
                break;
            case "preScream":
                SoundManager.Instance.PlaySoundByName("snd_baby_prepare_cry", transform.position);

                bossHeath.ifUsable = false;
                ifImmortal = true;
                // Removes the effect spawned on cry; on the first pass, which comes from intro,
                // none has been spawned yet.
                Destroy(screamObj_temp);
                IfPreScream = true;
                State.AIStatus = "preScream";
                preScreamTimer = preScreamTime;
                break;
            case "scream":
                // Burning every candle re-arms the BossCandles darkness check that later triggers
                // fall.
                AddScreamBoom();
                ifScream = true;
                State.AIStatus = "scream";
                screamTimer = screamTime;
                break;
            case "dead":
                SoundManager.Instance.PlaySoundByName("snd_baby_death", transform.position);
                State.AIStatus = "dead";
                bossHeath.ifUsable = false;
                break;
        default:
            break;
        }
    }

    IEnumerator CrySoundAfterTime()
    {

        yield return new WaitForSeconds(0.5f);

        SoundManager.Instance.PlaySoundByName("snd_baby_whimper", transform.position);

        yield break;

    }
    public void AddManyBullets()
    {
        SoundManager.Instance.PlaySoundByName("snd_babyFireBall", transform.position);
        // Spawns 0.88 units along world forward from the boss, regardless of which way the boss
        // faces.
        GameObject someObject = (GameObject)Instantiate(ManyBullets,transform.position + Vector3.forward*0.88f, new Quaternion(0, 0, 0, 0));
        someObject.GetComponent<ManySideBullets>().StartBullet(4);
    }

    public void AddFirePentagram()
    {
        GameObject someObject = (GameObject)Instantiate(FirePentagramm, transform.position + Vector3.forward * 0.88f, new Quaternion(0, 0, 0, 0));
        // The pentagram receives the candle array held by bossCandles.
        someObject.GetComponent<CandlePentagramFire>().AddCandles(bossCandles.GetCandles());
    }

    public void TooDarkStartFall()
    {
        SoundManager.Instance.PlaySoundByName("snd_baby_lost_shield", transform.position);
        SwitchStatus("fall");
    }

	private void AddPreScream()
	{
        screamObj_temp = (GameObject)Instantiate(screamObj, transform.position + Vector3.forward * 0.15f, screamObj.transform.rotation);
	}

    private void AddScreamBoom()
    {
        SoundManager.Instance.PlaySoundByName("snd_baby_cry", transform.position);
        bossCandles.BurnAll();
        Instantiate(screamBoomObj, this.transform.position + Vector3.forward * 0.88f, screamObj.transform.rotation);
    }

    void StartMove()
    {

        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // come up.
        agent.SetDestination(Waypoints[UnityEngine.Random.Range(0,Waypoints.Length)].position);

    }

    void DoStay(bool someBool = false)
    {
        // Passing true, as fall does on entry, stops the agent and restarts the stay counter.
        if(someBool)
        {
            agent.ResetPath();
            nowTimer = 0;
            return;
        }
        nowTimer += Time.deltaTime;
        // Example: with stayTimer 1 at 60 frames a second, about 60 frames pass at the waypoint
        // before a new random one is chosen.
        if (nowTimer >= stayTimer)
        {
            nowTimer = 0;
            agent.SetDestination(Waypoints[UnityEngine.Random.Range(0,Waypoints.Length)].position);
        }
    }

	
    public void LateUpdate()
    {
        if (ifNotStart)
        {
            return;
        }
        // Runs after Update, so the animator sees the flags from this frame's transitions.
        UpdateAnimator();
    }

	void UpdateAnimator()
	{
        // Skips its work until StartBoss shows the animator's object.
        if (!m_Animator.gameObject.active)
        {
            return;
        }
        m_Animator.SetBool("ifFall", ifFall);
        m_Animator.SetBool("ifPreScream", IfPreScream);
        // After death, SwitchStatus has cleared the other flags, so only ifDead stays true.
        m_Animator.SetBool("ifDead",State.isDead);
        m_Animator.SetBool("ifScream", ifScream);
        m_Animator.SetBool("ifCry", ifCry);
    }

    public override void GetDamage(int someDamage)
    {
        // The shield effect spawns on every call, including zero damage, before the early return.
        Instantiate(shieldObj, transform.position, new Quaternion(0, 0, 0,0));

        if (someDamage == 0)
        {
            return;
        }


        CurrentHealth -= someDamage;
        // With bossHPMax 200, the extra enemy spawns once health drops below 100; for example, a
        // 110 hit on 200 health leaves 90.
        if (CurrentHealth < bossHPMax*.5f && !ifSecondBaby)
        {
            ifSecondBaby = true;
            zoneWithSpawn.SpawnEnemyFromPrefab(SecondBaby_obj, transform.position);
        }
        // The value is clamped before the bar update, so a 25 hit on 10 health shows 0 rather than
        // -15 and then triggers death.
        if (CurrentHealth < 0)
        {
            CurrentHealth = 0;
        }

        GUIManager.Instance.UpdateBossHpBar(CurrentHealth,bossHPMax);
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
            
            DoDeath();
        }


    }

    public void DoDeath()
    {
        if (State.isDead)
            return;
        agent.ResetPath();
        // The agent is disabled after its path is cleared, and Update already stops at the isDead
        // check.
        agent.enabled = false;
        State.isDead = true;

        SwitchStatus("dead");
        ifSecondBaby = false;
        
        zoneWithSpawn.KillAllAndOpenRoom();
        if (screamObj_temp != null)
        {
            Destroy(screamObj_temp);
        }
        GUIManager.Instance.AddBossHpBar(false);
        SoundManager.Instance.PlaySoundByName("snd_BigHeadDeath", transform.position);
        EnableObjectAfterDeath.SetActive(true);
        if (GameManager.Instance.ifCoopMode)
        {
            GameManager.Instance.SetAch_achive_coopbosses_12();
        }
    }
}
