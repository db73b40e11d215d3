/*
 * Drives one NavMesh melee enemy through a string-keyed state machine in State.AIStatus. Each
 * Update reads the offset to the player and moves between BackFromPlayer, GoToAttack, Attack,
 * OutOfPlayer and, for territory enemies, ToTerritory and OnTerritory. Attack hands the swing to
 * _EnemyMelee, and EnemyMelee reports back through AfterAttack, which returns the enemy to
 * BackFromPlayer. Stamina regenerates each frame, and a new approach needs more than 50.
 * LateUpdate applies knockback through agent.Move, separately from path following, and mirrors the
 * State flags into the Animator.
 */
using UnityEngine;
using System;
public class EnemyController : EnemyControllerBase {
    /// <summary>
    /// Copy of State.AIStatus, refreshed on each live Update.
    /// </summary>
    public string NowState;

    [Space(10)]
    public float Stamina;
    [Space(10)]
    public float _distanceX;
    public float _distanceZ;
    public float _distanceEnemy;
    /// <summary>
    /// Accumulates while State.IsWaitingToStart is set and is zeroed when a wait ends.
    /// </summary>
    protected float WaitingToStartTimer;
    /// <summary>
    /// Seconds spent in BackFromPlayer since the last switch into it; DestBackFromPlayer compares
    /// it with Parameters.GoAroundTimer and wraps it to 0.
    /// </summary>
    protected float BackFromPlayerTimer;

    public GameObject HeadAfterDeath;

    public override void Awake() {
        base.Awake();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        State.Initialize();
        State.AIStatus = "BackFromPlayer";
        // Randomizing before agent.speed is assigned makes the agent use the scaled speed.
        SetLittleRandomize();
        agent.speed = Parameters.Speed;
        // Until EnemyMelee.spawned sets IsSpawned, Update halts the agent and skips all AI.
        State.IsSpawned = false;
    }

    /// <summary>
    /// Scales parameters per instance so enemies from one prefab differ: Speed 4 becomes 4 to 4.6,
    /// and MaxStamina 50 becomes a whole number from 40 to 60. Starting Stamina uses the integer
    /// overload, so it lands between 20 and 99.
    /// </summary>
    protected virtual void SetLittleRandomize() {
        Parameters.Speed = Parameters.Speed * UnityEngine.Random.Range(1.0f, 1.15f);
        Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * UnityEngine.Random.Range(0.7f, 1.2f);
        Parameters.PrepareTo_Go_AttackTimer = Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f);
        Parameters.GoAroundTimer = Parameters.GoAroundTimer * UnityEngine.Random.Range(0.8f, 1.2f);
        Parameters.MaxStamina = Mathf.CeilToInt(Parameters.MaxStamina * UnityEngine.Random.Range(0.8f, 1.2f));
        Stamina = UnityEngine.Random.Range(20, 100);
    }

    public override void Start() {
        base.Start();
        // The prefab's x scale sets the initial facing: a scale.x of 1 gives _direction (-1, 0).
        // The scale is then reset to one and flip applies that facing.
        _direction = new Vector2(-transform.localScale.x, 0);
        transform.localScale = Vector3.one;
        flip();
    }

    public override void LateUpdate() {
        if (isPaused) return;
        if (!agent.enabled) {
            return;
        }

        // Frame-rate factor that equals 1 when deltaTime is 0.01656635 s, so the decay below is
        // expressed per reference frame; at 0.033 s the factor is about 2.
        float koef_for_fixed_time = Time.deltaTime / 0.01656635f;
        // Knockback moves the agent directly, independent of its path.
        agent.Move(ImpulseForce * koef_for_fixed_time);
        if (State.IsStanned) {
            // While stunned, the impulse loses 10% per reference frame and the facing follows its
            // x sign. Otherwise it keeps ImpulseForceKoef of itself per reference frame; 0.9 keeps
            // 90%.
            ImpulseForce.x *= (1f - 0.1f * koef_for_fixed_time);
            ImpulseForce.z *= (1f - 0.1f * koef_for_fixed_time);
            flipIf(ImpulseForce.x < 0f);
        }
        else {
            ImpulseForce.x *= (1f - (1f - ImpulseForceKoef) * koef_for_fixed_time);
            ImpulseForce.z *= (1f - (1f - ImpulseForceKoef) * koef_for_fixed_time);
        }
        if (Mathf.Abs(ImpulseForce.magnitude) < 0.1f) {
            ifKicked = false;
        }

        UpdateAnimator();
    }

    /// <summary>
    /// Death without the part, sound or loot of DoDeath. The isDead guard makes repeat calls do
    /// nothing, and the enemy leaves the room manager whenever one exists, whether or not it is a
    /// territory enemy.
    /// </summary>
    public override void DoMomentalDeath() {
        if (isDead) { return; }
        _EnemyMelee.resetAttackState();
        agent.ResetPath();
        RemoveBufs();
        // With the agent disabled, LateUpdate returns early; Reboot turns the agent back on.
        agent.enabled = false;
        isDead = true;
        State.isDead = true;
        if (GameManager.Instance.roomManager != null) GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider>().enabled = false;
        base.DoMomentalDeath();
        _EnemyMelee.EnableLayerSort(false);
    }

    public override void DoDeath() {
        if (isDead) { return; }
        // The part is parented like the enemy and pushed along the unit vector from the player to
        // the enemy, so it needs a MoveGarpunBase component.
        if (Parameters.PartAfterDeath != null) {
            GameObject go = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
            go.transform.parent = transform.parent;
            go.GetComponent<MoveGarpunBase>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }
        _EnemyMelee.resetAttackState();
        agent.ResetPath();
        RemoveBufs();
        agent.enabled = false;
        isDead = true;
        State.isDead = true;
        // Territory enemies stay registered with the room manager here.
        if (!ifTerritoryEnemy) GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider>().enabled = false;
        SoundManager.Instance.PlaySoundByName(deathSoundName, transform.position);
        base.DoDeath();
        _EnemyMelee.EnableLayerSort(false);

        // A head drops only with a prefab assigned, the loot flag set and a roll under LootChance;
        // 0.25 drops on about one death in four.
        if (HeadAfterDeath != null && UnityEngine.Random.value < LootChance && ifHasLootFromEnemy) {
            GameObject go = Instantiate(HeadAfterDeath, transform.position, transform.rotation);
            go.transform.parent = transform.parent;
        }
    }

    /// <summary>
    /// A hit during Attack cancels the swing back to a waiting GoToAttack, so the enemy must
    /// approach and wait again.
    /// </summary>
    public override void GetDemage() {
        if (State.AIStatus == "Attack") {
            State.AIStatus = "GoToAttack";
            State.IsWaitingToStart = true;
        }
        m_Animator.SetTrigger("IsGettingDemage");
        SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit", transform.position);
    }

    public override void Update() {
        if (isPaused) return;
        // A dead enemy keeps resetting its melee and death states and refreshing the Animator, but
        // runs no AI.
        if (isDead) {
            CheckVampirism();
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }

        base.Update();
        // base.Update can kill the enemy, so death is checked again before the AI runs.
        if (isDead) { return; }

        NowState = State.AIStatus;
        _distanceX = (GetPlayerTransform().position - transform.position).x;
        _distanceZ = (GetPlayerTransform().position - transform.position).z;

        // Stunned, shocked, hurt or unspawned enemies stand still, and the rest of the AI, stamina
        // regeneration included, is skipped for that frame.
        if (State.IsStanned || State.IsShocked
            || State.IsGettingDemage || !State.IsSpawned) {
            agent.ResetPath();
            return;
        }

        float koef_for_fixed_time = Time.deltaTime / 0.01656635f;

        float AI_decision;
        // Support enemies roll over 0 to 1.5, so the fixed thresholds below fire less often: under
        // 0.5 becomes one in three instead of one in two, and under 0.3 becomes one in five.
        if (Parameters.ifSupportEnemy) {
            AI_decision = UnityEngine.Random.value * 1.5f;
        }
        else {
            AI_decision = UnityEngine.Random.value;
        }

        if (State.MeleeAttacking) {
            State.ifRun = false;
            agent.ResetPath();
            return;
        }

        // onTerritory is cleared every frame and set again only while the enemy idles at home,
        // which the Animator reads.
        State.onTerritory = false;
        // An idle territory enemy wakes when the player comes within distanceTar, then approaches
        // or retreats according to AI_decision.
        if (State.AIStatus == "OnTerritory") {
            float dist = (GetPlayerTransform().position - transform.position).magnitude;
            if (dist < distanceTar) {
                if (AI_decision < 0.5f) {
                    SwitchStatus("GoToAttack");
                }
                else {
                    SwitchStatus("BackFromPlayer");
                }
                return;
            }
            State.onTerritory = true;
            return;
        }
        else if (State.AIStatus == "ToTerritory") {
            float dist = (GetPlayerTransform().position - transform.position).magnitude;
            if (dist < distanceTar) {
                if (AI_decision < 0.5f) {
                    SwitchStatus("GoToAttack");
                }
                else {
                    SwitchStatus("BackFromPlayer");
                }
                return;
            }
            else {
                agent.SetDestination(basePos);
                State.ifRun = true;
                if ((basePos - transform.position).magnitude < 0.5f) {
                    SwitchStatus("OnTerritory");
                    agent.ResetPath();
                }
                else {
                    _direction = agent.velocity;
                    flip();
                }
                return;
            }
        }
        // followTimer counts down only on frames when the player is beyond distanceBase and is not
        // restored when the player returns. Once it is negative, it is set back to 4 s and the
        // enemy heads home.
        if (ifTerritoryEnemy) {
            float dist = (GetPlayerTransform().position - transform.position).magnitude;
            if (dist > distanceBase) {
                if (followTimer < 0f) {
                    followTimer = 4f;
                    SwitchStatus("ToTerritory");
                    return;
                }
                else {
                    followTimer -= Time.deltaTime;
                }
            }
        }
        //restore Stamina
        if (!State.Dashing && !State.MeleeAttacking) {
            // Regeneration is scaled by the frame factor and clamped; a regen speed of 0.5 at
            // factor 1 adds 0.5 per frame.
            Stamina += Parameters.StaminaRegenSpeed * koef_for_fixed_time;
            Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);

            // Territory statuses have already returned, so mainly OutOfPlayer reaches here. With
            // more than 50 stamina, the enemy queues a wait and approaches on a roll under 0.3,
            // otherwise it retreats.
            if (State.AIStatus != "Attack" & State.AIStatus != "GoToAttack" &
                State.AIStatus != "BackFromPlayer" && Stamina > 50) {
                State.IsWaitingToStart = true;
                if (AI_decision < 0.3f) {
                    SwitchStatus("GoToAttack");
                }
                else {
                    SwitchStatus("BackFromPlayer");
                }
            }
        }

        //prepare for attack
        if (State.IsWaitingToStart) {
            WaitingToStartTimer += Time.deltaTime;
            // In GoToAttack the wait does not block movement, and the threshold is re-rolled each
            // frame between 0.8 and 1.2 times PrepareTo_Go_AttackTimer.
            if (State.AIStatus == "GoToAttack") {
                if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f)) {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                    if (Stamina > 50f && !State.IsWaitingToStart) {
                        SwitchStatus("GoToAttack");
                    }
                    State.isAfterAttack = false;
                }
            }
            else if (State.AIStatus == "Attack") {
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer) {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer") {
                State.isAfterAttack = true;
                if (WaitingToStartTimer > 0.4f) {
                    State.isAfterAttack = false;
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                    SwitchStatus("BackFromPlayer");
                }
                return;
            }
        }
        // Movement flags are cleared here and set again only by the branch that moves this frame.
        State.IsStanned = false;
        State.ifRun = false;
        if (State.AIStatus == "OutOfPlayer") {
            float reminDist = agent.remainingDistance;
            // A new escape point is chosen only once a complete path is almost walked; an Infinity
            // remaining distance is excluded.
            if (reminDist != Mathf.Infinity && agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete && reminDist < 0.1f) {
                DestOutOfPlayer();
            }
            State.ifRun = true;
            _direction = agent.velocity;
            flip();
        }
        else if (State.AIStatus == "GoToAttack") {
            // The target sits 0.3 units from the player on the enemy's own side along x. A
            // positive _distanceX puts the enemy at smaller x, so it aims at the player's left.
            Vector3 newVec = new Vector3(0.3f, 0, 0);
            if (_distanceX > 0f) {
                newVec = new Vector3(-0.3f, 0, 0);
            }
            agent.SetDestination(GetPlayerTransform().position + newVec);
            State.ifRun = true;
            // The attack box is DistanceToAttack on x and half that on z; a value of 1 needs |dx|
            // < 1 and |dz| < 0.5.
            if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f) {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
            }
            else {
                _direction = agent.velocity;
                flip();
            }
        }
        else if (State.AIStatus == "Attack") {
            // Once MeleeAttacking is set, following frames take the early halt above.
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();
        }
        else if (State.AIStatus == "BackFromPlayer") {
            // A rested retreater may turn to attack in two ways. From half of GoAroundTimer on,
            // non-support enemies have a 10% roll each frame, and any enemy attacks directly when
            // the player is already inside the attack box.
            if (Stamina > 50) {
                if (UnityEngine.Random.value < 0.1f & BackFromPlayerTimer > Parameters.GoAroundTimer * 0.5f & !Parameters.ifSupportEnemy) {
                    SwitchStatus("GoToAttack");
                    return;
                }
                else if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack & Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f) {
                    // Each such counterattack rescales StaminaRegenSpeed by another 0.7 to 1.2, so
                    // the factor compounds.
                    Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * UnityEngine.Random.Range(0.7f, 1.2f);
                    SwitchStatus("Attack");
                    State.IsWaitingToStart = true;
                    agent.ResetPath();
                    return;
                }
            }
            State.ifRun = true;
            float reminDist = agent.remainingDistance;
            // Called every frame; DestBackFromPlayer throttles new circling points with
            // agetDestTimer, which is counted down here.
            DestBackFromPlayer();
            agetDestTimer -= Time.deltaTime;
            BackFromPlayerTimer += Time.deltaTime;
            // With canMoveBack, the enemy keeps facing the player's side while it retreats.
            if (Parameters.canMoveBack) {
                flipIf(_distanceX > 0f);
            }
            else {
                _direction = agent.velocity;
                flip();
            }
        }
    }

    /// <summary>
    /// Called by EnemyMelee when a swing ends; the wait flag makes the next frames run the 0.4 s
    /// after-attack pause.
    /// </summary>
    public override void AfterAttack() {
        SwitchStatus("BackFromPlayer");
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
    }

    /// <summary>
    /// Unknown status strings leave AIStatus unchanged.
    /// </summary>
    public override void SwitchStatus(string someStat) {
        switch (someStat) {
            case "OutOfPlayer":
                State.AIStatus = "OutOfPlayer";
                break;
            case "GoToAttack":
                State.AIStatus = "GoToAttack";
                break;
            case "Attack":
                GetDirection();
                State.AIStatus = "Attack";
                break;
            case "BackFromPlayer":
                State.AIStatus = "BackFromPlayer";
                // Picks a new circling side, restarts the circling timer and sets a destination at
                // once.
                State.RandomSide();
                BackFromPlayerTimer = 0;
                DestBackFromPlayer();
                break;
            case "ToTerritory":
                State.AIStatus = "ToTerritory";
                break;
            case "OnTerritory":
                State.ToDefaultStates();
                State.onTerritory = true;
                State.ifRun = false;
                State.AIStatus = "OnTerritory";
                // Advancing the Animator by a random 0 to 1 s keeps enemies that arrive together
                // out of step.
                m_Animator.Update(UnityEngine.Random.value);
                break;
        }
    }

    /// <summary>
    /// Needs at least one escape point, because element 0 is read first. The first point 3 to 6
    /// units from the player wins, and if none fits, the last point is used. The destination is a
    /// random NavMesh point within 3 of it; if sampling fails, the old destination stays.
    /// </summary>
    public override void DestOutOfPlayer() {
        Vector3 mostAvailablePoint = GameManager.Instance.roomManager.AI_escapePoints[0].position;
        float mostAvailablePointDist = 0;
        for (int i = 0; i < GameManager.Instance.roomManager.AI_escapePoints.Length; i++) {
            mostAvailablePoint = GameManager.Instance.roomManager.AI_escapePoints[i].position;
            mostAvailablePointDist = Vector3.Distance(GetPlayerTransform().position, mostAvailablePoint);
            if (mostAvailablePointDist > 3 && mostAvailablePointDist < 6) {
                break;
            }
        }
        Vector3 result;
        if (RandomPoint(mostAvailablePoint, 3, out result)) {
            agent.SetDestination(result);
        }
    }

    public override void DestBackFromPlayer() {
        // Both vectors point from the player to the enemy with separately rolled lengths;
        // DistanceForFollow 3 gives 2.4 to 3.6. The unrotated second vector is used when no
        // circling step is taken.
        Vector3 directionToGo = (-GetPlayerTransform().position + transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
        Vector3 directionToGoNew = (-GetPlayerTransform().position + transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
        directionToGo.y = 0;

        // While circling, at most every 0.5 s roll a support attack, then rotate the away vector
        // by 20 to 45 degrees toward GoAroundSide.
        if (BackFromPlayerTimer < Parameters.GoAroundTimer) {
            if (Parameters.supportAttackChance > 0 && agetDestTimer <= 0f && UnityEngine.Random.value < Parameters.supportAttackChance) {
                // A successful roll commits to a waited Attack and stops the agent.
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            }

            // Between throttled steps, the previous destination is kept.
            if (agetDestTimer > 0f) {
                return;
            }
            agetDestTimer = 0.5f;
            directionToGoNew = Quaternion.Euler(0, (UnityEngine.Random.value * 25f + 20f) * State.GoAroundSide, 0) * directionToGo;
            // A blocked rotation gets one re-roll, which is used whether or not it is also
            // blocked.
            if (CheckWall(directionToGoNew)) {
                directionToGoNew = Quaternion.Euler(0, (UnityEngine.Random.value * 25f + 20f) * State.GoAroundSide, 0) * directionToGo;
            }
            Vector3 wallPoint = CheckWallInStep(directionToGoNew);
            if (wallPoint != Vector3.zero && agent.enabled) {
                // A wall in the step sends the agent one unit back from the hit point along the step
                // direction.
                agent.SetDestination(wallPoint - directionToGoNew.normalized);
                return;
            }
        }
        else if (BackFromPlayerTimer > Parameters.GoAroundTimer) {
            BackFromPlayerTimer = 0;
        }
        Vector3 directionToGo_res = GetPlayerTransform().position + directionToGoNew;
        if (agent.enabled) agent.SetDestination(directionToGo_res);
    }

    /// <summary>
    /// Tries 30 random points in a sphere of the given radius and snaps each to the NavMesh within
    /// 1 unit; the first hit wins. After 30 misses it gives Vector3.zero and false.
    /// </summary>
    public override bool RandomPoint(Vector3 center, float range, out Vector3 result) {
        for (int i = 0; i < 30; i++) {
            Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
            UnityEngine.AI.NavMeshHit hit;
            if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas)) {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Deducts the cost and clamps at 0. It returns true in every case, so low stamina never blocks
    /// a swing; it only holds back the next approach.
    /// </summary>
    public override bool checkIfHasStamina(int some) {
        Stamina -= some;
        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        return true;
    }

    public override void OnTriggerStay(Collider collider) {
    }

    /// <summary>
    /// Called from LateUpdate while alive and from Update while dead.
    /// </summary>
    void UpdateAnimator() {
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

    protected virtual void OnEnable() {
        if (State.isDead) m_Animator.Update(1f);
    }

    public override void Reboot()
    {
        // Only enemies that finished spawning are revived; this reverses the agent, collider,
        // layer-sort and dead flags set by the death methods.
        if (State == null) return;
        if (!State.IsSpawned) return;

        base.Reboot();
        _EnemyMelee.EnableLayerSort(true);
        agent.enabled = true;
        isDead = false;
        State.isDead = false;
        GetComponent<CapsuleCollider>().enabled = true;
        RemoveBufs();
    }

    public override bool CheckReactionOnHit()
    {
        // Every hit triggers a reaction for this enemy.
        return true;
    }
}
