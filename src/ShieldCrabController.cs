/*
 * Boss AI for a shielded crab, driven by string states in State.AIStatus. It waits in IdleWait
 * until StartBoss, then moves between Attack, Stay, BackFromPlayer and GoToAttack, gated by
 * stamina, wait timers and a post-jump timer. Update picks the behaviour each frame and
 * SwitchStatus sets per-state timers. LateUpdate applies the decaying impulse and pushes flags to
 * the Animator. Jump and BigHit animation events drive the bomb tree and can force an early
 * attack, while Reboot clears spawned helpers and returns the crab to IdleWait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ShieldCrabController : EnemyControllerBase {

    public BigTreeWithBombs bigTreeWithBombs;

    public string NowState;
    [Space(10)] public float Stamina;
    [Space(10)] public float _distanceX;
    public float _distanceZ;
    public float _distanceEnemy;
    private float WaitingToStartTimer;
    private float BackFromPlayerTimer;

    public GameObject jumpSpawnObj;
    public GameObject ShieldUpSpawnObj;
    public GameObject poolForEnemyes;

    private bool ifLongPauseAfterAttack = true;
    private bool doBigHitSoon;
    public float AfterJumpTime2 = 1f;

    public override void Awake() {
        base.Awake();
        ifShieldEnemy = true;
        healthEnemy = GetComponent<HealthEnemy>();
        agent = GetComponent<NavMeshAgent>();
        State.ifInShield = true;

        shieldColor = 3;
        bodyColor = -1;

        // A crab already parked in IdleWait keeps that state. Any other crab starts in Stay.
        if (State.AIStatus != "IdleWait") {
            State.Initialize();
            State.AIStatus = "Stay";
        }

        SetLittleRandomize();

        // Starting at 80% means the first Stay wait only lasts the remaining 20% of
        // WaitForStartTimer.
        WaitingToStartTimer = Parameters.WaitForStartTimer * 0.8f;
        // Set after SetLittleRandomize, so the agent gets the quadrupled speed.
        agent.speed = Parameters.Speed;
        State.IsSpawned = false;
    }

    /// <summary>
    /// Scales Parameters in place, so it runs once, in Awake.
    /// </summary>
    private void SetLittleRandomize() {
        // speed up
        Parameters.Speed = Parameters.Speed * 4;
        // randomize
        Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * UnityEngine.Random.Range(0.7f, 1.2f);
        Parameters.PrepareTo_Go_AttackTimer = Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f);
        Parameters.GoAroundTimer = Parameters.GoAroundTimer * UnityEngine.Random.Range(0.8f, 1.2f);
        // MaxStamina is rounded up after scaling. If it ends at 60 or below, the stamina check in
        // Update can never pass 60.
        Parameters.MaxStamina = Mathf.CeilToInt(Parameters.MaxStamina * UnityEngine.Random.Range(0.8f, 1.2f));
        // Integer Range excludes the upper bound, so stamina starts at 20 to 99.
        Stamina = UnityEngine.Random.Range(20, 100);
    }

    public override void Start() {
        base.Start();
        // Facing comes from the sign of the scale's x, which is read before the scale is reset to
        // one.
        _direction = new Vector2(-transform.localScale.x, 0);
        transform.localScale = Vector3.one;
        flip();
    }

    public void StartIdleWait() {
        State.Initialize();
        State.AIStatus = "IdleWait";
        State.ifInShield = true;
    }

    public void StartBoss() {
        SoundManager.Instance.PlayBossMus2();
        GUIManager.Instance.AddBossHpBar(true);
        EndIdleWait();
    }

    public void EndIdleWait() {
        State.AIStatus = "Attack";
        State.IsSpawned = true;
    }

    public override void LateUpdate() {
        if (isPaused) return;
        if (!State.IsSpawned) return;
        if (!agent.isActiveAndEnabled) return;

        // deltaRate is elapsed time divided by this constant, e.g. 1 at that frame time and 2 at
        // double it, so the decay per second stays about the same across frame rates.
        var deltaRate = Time.deltaTime / 0.01656635f;
        agent.Move(ImpulseForce * deltaRate);
        if (State.IsStanned) {
            // A stunned crab's impulse loses 10% per reference frame. Otherwise it keeps
            // ImpulseForceKoef of itself, e.g. 0.9 keeps 90%.
            ImpulseForce.x *= 1 - ((0.1f) * deltaRate);
            ImpulseForce.z *= 1 - ((0.1f) * deltaRate);
            flipIf(ImpulseForce.x < 0);
        } else {
            ImpulseForce.x *= 1 - ((1 - ImpulseForceKoef) * deltaRate);
            ImpulseForce.z *= 1 - ((1 - ImpulseForceKoef) * deltaRate);
        }
        // Below 0.1 the kick counts as over.
        if (Math.Abs(ImpulseForce.magnitude) < 0.1f) {
            ifKicked = false;
        }

        UpdateAnimator();
    }

    public override void DoDeath() {
        if (isDead)
            return;
        if (Parameters.PartAfterDeath != null) {
            GameObject spawn = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
            spawn.transform.parent = transform.parent;
            spawn.GetComponent<EnemyPart>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }

        if (GameManager.Instance.ifCoopMode)
            GameManager.Instance.SetAch_achive_coopbosses_12();

        RemoveBufs();
        _EnemyMelee.resetAttackState();
        agent.ResetPath();
        // With the agent disabled, LateUpdate stops moving the crab.
        agent.enabled = false;
        isDead = true;
        State.isDead = true;
        GameManager.Instance.roomManager.RemoveEnemy(this);
        GUIManager.Instance.AddBossHpBar(false);
        SoundManager.Instance.PlaySoundByName("snd_crabDeath", transform.position);
        base.DoDeath();
    }

    public override void GetDemage() {
        // A hit during Attack drops the crab back to GoToAttack with the prepare wait flagged
        // again.
        if (State.AIStatus == "Attack") {
            State.AIStatus = "GoToAttack";
            State.IsWaitingToStart = true;
        }
        m_Animator.SetTrigger("IsGettingDemage");
        SoundManager.Instance.PlaySoundByName("snd_crabTakeHit", transform.position);
        GUIManager.Instance.UpdateBossHpBar(healthEnemy.CurrentHealth, healthEnemy.MaxHealth);
    }

    public override void Update() {
        if (isPaused) return;

        // A dead crab keeps forcing death states and the animator each frame and runs no AI.
        if (isDead) {
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }


        base.Update();
        // base.Update can kill the crab, so death is checked again.
        if (isDead) return;

        if (State.AIStatus == "IdleWait")
            return;

        NowState = State.AIStatus;
        _distanceX = (GameManager.Instance.Player.transform.position - transform.position).x;
        _distanceZ = (GameManager.Instance.Player.transform.position - transform.position).z;

        // fixing stucking on kick to wall/obstacle
        if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned) {
            agent.ResetPath();
            return;
        }

        var deltaRate = Time.deltaTime / 0.01656635f;
        // While a melee runs the crab stands still. This return also keeps the Attack branch below
        // from calling Melee again until MeleeAttacking is cleared.
        if (State.MeleeAttacking) {
            State.ifRun = false;
            agent.ResetPath();
            return;
        }

        // This block runs only while AfterJumpTimer is positive at frame start, so the < 0 checks
        // below are true only on the frame it crosses zero. SwitchStatus to GoToAttack or
        // BackFromPlayer zeroes the timer and ends the block.
        if (AfterJumpTimer > 0) {
            AfterJumpTimer -= Time.deltaTime;
            // Armed by DoBigHitSoon, this fires the attack when the timer runs out, wherever the
            // player is.
            if (doBigHitSoon && AfterJumpTimer < 0f) {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            } else if (State.AIStatus == "GoToAttack") {
                // Range is a square box, because both axis distances must be under
                // DistanceToAttack. For example, with 2, a player at offset (1.9, 1.9) is about
                // 2.7 away yet counts as in range.
                if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack) {
                    SwitchStatus("Attack");
                    State.IsWaitingToStart = true;
                    agent.ResetPath();
                    return;
                } else {
                    if (AfterJumpTimer < 0f) {
                        State.ifRun = true;
                        GoToPlayer();
                    }
                    return;
                }
            } else if (State.AIStatus == "BackFromPlayer") {
                if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack) {
                    SwitchStatus("Attack");
                    State.IsWaitingToStart = true;
                    agent.ResetPath();
                    return;
                } else {
                    if (AfterJumpTimer < 0f) {
                        State.ifRun = true;
                        GoToRandom();
                    }
                    return;
                }
            }
        }

        // StaminaRegen
        if (!(State.Dashing || State.MeleeAttacking)) {
            Stamina += Parameters.StaminaRegenSpeed * deltaRate;
            this.Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);

            // Only Stay reaches here among the states. Stamina above 60 with no jump timer starts
            // an approach, and the waiting flag routes it through the GoToAttack wait below.
            if (State.AIStatus != "Attack" & 
                State.AIStatus != "GoToAttack" & 
                State.AIStatus != "BackFromPlayer" & 
                AfterJumpTimer <= 0f &
                Stamina > 60) {
                State.IsWaitingToStart = true;
                SwitchStatus("GoToAttack");
            }
        }

        if (State.IsWaitingToStart) {
            WaitingToStartTimer += Time.deltaTime;
            if (State.AIStatus == "GoToAttack") {
                // The threshold is rolled again every frame, so the wait ends at a jittered time
                // near PrepareTo_Go_AttackTimer. There is no return, so the GoToAttack branch at
                // the bottom also runs this frame.
                if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f)) {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                    State.isAfterAttack = false;
                }
            } else if (State.AIStatus == "Attack") {
                // Returns on every waiting frame, so Melee starts on the first frame after
                // PrepareToAttackTimer has passed.
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer) {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                }
                return;
            } else if (State.AIStatus == "Stay") {
                // After the wait the crab wanders to a random point for GoAroundTimer seconds
                // before approaching again.
                if (WaitingToStartTimer > Parameters.WaitForStartTimer) {
                    SwitchStatus("BackFromPlayer");
                    GoToRandom();
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0f;
                    return;
                } else {
                    State.ifRun = false;
                    agent.ResetPath();
                    return;
                }
            }
        }

        // Stun and run flags are cleared on each frame that reaches here. The branches below set
        // running again.
        State.IsStanned = false;
        State.ifRun = false;
        if (State.AIStatus == "GoToAttack") {
            State.ifRun = true;
            return;
        } else if (State.AIStatus == "Attack") {
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();
        } else if (State.AIStatus == "IdleWait") {
            return;
        } else if (State.AIStatus == "BackFromPlayer") {
            // SwitchStatus zeroes BackFromPlayerTimer, so this wander lasts GoAroundTimer seconds.
            if (BackFromPlayerTimer > Parameters.GoAroundTimer) {
                SwitchStatus("GoToAttack");
                return;
            } else {
                State.ifRun = true;
                BackFromPlayerTimer += Time.deltaTime;
            }
        }
    }

    public override void AfterAttack () {
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
        // Stay continues from the current WaitingToStartTimer, normally zero after an attack, so
        // it waits the full WaitForStartTimer. StayFast presets 80%, e.g. 2 s versus 0.4 s.
        if (ifLongPauseAfterAttack) SwitchStatus("Stay");
        else SwitchStatus("StayFast");
    }

    public override void SwitchStatus(string someStat) {
        switch (someStat) {
            case "Stay":
                State.AIStatus = "Stay";
                State.IsWaitingToStart = true;
                break;
            case "StayFast":
                State.AIStatus = "Stay";
                WaitingToStartTimer = Parameters.WaitForStartTimer * 0.8f;
                State.IsWaitingToStart = true;
                break;
            case "GoToAttack":
                State.AIStatus = "GoToAttack";
                AfterJumpTimer = 0f;
                break;
            case "Attack":
                doBigHitSoon = false;
                // GetDirection runs before AIStatus changes, and any pending big hit is dropped.
                GetDirection();
                State.AIStatus = "Attack";
                break;
            case "BackFromPlayer":
                State.AIStatus = "BackFromPlayer";
                BackFromPlayerTimer = 0f;
                GoToRandom();
                AfterJumpTimer = 0f;
                break;
            default:
                break;
        }
    }

    public void GoToPlayer() {
        agent.SetDestination(GameManager.Instance.Player.transform.position);
    }

    /// <summary>
    /// If no point is found, the agent keeps its current destination.
    /// </summary>
    public void GoToRandom() {
        Vector3 point;
        if (RandomPoint(transform.position, 6.0f, out point)) { //pass in our centre point and radius of area
            agent.SetDestination(point);
        }
    }

    public override bool RandomPoint(Vector3 center, float range, out Vector3 result) {

        // Makes up to 16 tries, each at a random heading in 22-degree steps and exactly range
        // away.
        for (int i = 0; i < 16; i++) {
            int radomAngle = (int)(UnityEngine.Random.value * 16);
            Vector3 randomPoint = center + Quaternion.Euler(0, radomAngle * 22, 0) * Vector3.right * range;
            Vector3 realDelta = randomPoint - center;
            Vector3 wallInStep = CheckWallInStep(realDelta);
            // A zero vector from CheckWallInStep means no wall, so the full step is taken.
            if (wallInStep == Vector3.zero) {
                result = center + realDelta;
                return true;
            } else if ((wallInStep - center).magnitude > range) {
                result = wallInStep - realDelta.normalized * 2;
                return true;
            }
        }
        // After 16 failed tries the result is zero and false is returned.
        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Always grants the action. Stamina just drains, floored at 0.
    /// </summary>
    public override bool checkIfHasStamina(int some) {
        Stamina -= some;
        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        return true;
    }

    /// <summary>
    /// Empty override, so trigger contact does nothing for this crab.
    /// </summary>
    public override void OnTriggerStay(Collider collider) {
    }

    // Animation

    void UpdateAnimator() {
        // Called from LateUpdate and from the dead branch of Update, copying State flags into
        // Animator parameters.
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("IfFrost", State.IfFrost);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("onTerritory", State.onTerritory);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetInteger("ComboNum", State.ComboNum);
        m_Animator.SetBool("IsStanned", State.IsStanned);
        m_Animator.SetBool("Running", State.ifRun);
    }

    void OnEnable() {
        if (State.isDead) {
            // Advances the Animator by one second at once when a dead crab is re-enabled.
            m_Animator.Update(1f);
            return;
        }
    }

    public override void Reboot() {
        // The pool is emptied before the null check, so spawned helpers are removed even if State
        // is missing.
        EnemyControllerBase[] ForRemove = poolForEnemyes.GetComponentsInChildren<EnemyControllerBase>();
        foreach (var item in ForRemove) {
            Destroy(item.gameObject);
        }

        if (State == null) return;

        // base logic
        base.Reboot();
        State.ifInShield = true;
        _EnemyMelee.EnableLayerSort(true);

        // base controller
        agent.enabled = true;
        isDead = false;
        State.isDead = false;
        ImpulseForce = Vector3.zero;

        GUIManager.Instance.AddBossHpBar(false);
        agent.ResetPath();
        State.Initialize();
        State.ifInShield = true;
        shieldColor = 3;
        bodyColor = -1;

        agent.speed = Parameters.Speed;
        // The crab ends in IdleWait with a fresh post-jump timer, waiting for StartBoss.
        DoAfterJumpTimer();
        StartIdleWait();
        RemoveBufs();
    }

    public void DoAfterJumpTimer() {
        AfterJumpTimer = AfterJumpTime2;
        State.ifRun = false;
    }

    public override void EndOfJump() {
        DoAfterJumpTimer();
    }

    public override void spawnSomeOnJump() {
        GameManager.Instance.Camera.addCameraShake(2);
        // The agent is halted on landing before the ground-level effect and a bomb are spawned.
        agent.velocity = Vector3.zero;
        agent.ResetPath();
        Vector3 somePosition = transform.position;
        somePosition.y = 0;
        Instantiate(jumpSpawnObj, somePosition, new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_crabJump", transform.position);
        bigTreeWithBombs.SpawnBomb();
    }

    public override void ShieldRestore() {
        Vector3 somePosition = transform.position;
        somePosition.y = 0;
        // Parenting under poolForEnemyes lets Reboot find and destroy these spawns.
        Instantiate(ShieldUpSpawnObj, somePosition, new Quaternion(0, 0, 0, 0), poolForEnemyes.transform);
        SoundManager.Instance.PlaySoundByName("snd_crabShieldsOn", transform.position);
        GameManager.Instance.roomManager.AddEnemy();
    }

    public override void ShieldDown() {
        SoundManager.Instance.PlaySoundByName("snd_crabShieldsOff", transform.position);
    }

    public override bool CheckReactionOnHit() {
        return true;
    }

    /// <summary>
    /// The impulse hooks and the flips are empty overrides, so pushes through them do nothing here.
    /// Sprite flipping, including flipIf in LateUpdate, does nothing here either.
    /// </summary>
    public override void addImpulse(Vector3 someVec) {
    }

    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0f) {
    }

    public override void flipIf(bool some) {
    }

    public override void flip() {
    }

    public override IEnumerator ChangeDeathColor() {
        float time = 0f;
        while (2.2f > time) {
            time += Time.deltaTime;
            // Each frame moves the colour a deltaTime*2 share of the way to light grey, about 3%
            // at 60 fps, for roughly 2.2 seconds.
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(0.8f, 0.8f, 0.8f), Time.deltaTime * 2);
            yield return 0;
        }
    }

    public void DoSomeAnimaEvent(string someAnimaEvent) {
        if (someAnimaEvent == "BigHit") {
            GameManager.Instance.Camera.addCameraShake(3);
            // A big bomb in the blast means the next rest after the attack is the short StayFast
            // one.
            ifLongPauseAfterAttack = !bigTreeWithBombs.GetifWasBigBomb();
            bigTreeWithBombs.BoomBombs();
        }
    }

    public void DoBigHitSoon(bool someIfWasBigBomb) {
        // Takes effect only while AfterJumpTimer is still running, since Update checks this flag
        // inside that block.
        doBigHitSoon = true;
        ifLongPauseAfterAttack = !someIfWasBigBomb;
    }
}
