/*
 * Drives a navmesh enemy that teleports away from the player, walks back into attack range and
 * hands each attack to its melee child, with an optional territory leash. Update branches on the
 * string AIStatus in the shared State object, and SwitchStatus is where statuses change. Switching
 * to "OutOfPlayer" starts a teleport: the enemy becomes immortal, runs to a random nearby point at
 * teleportSpeed, then goes to "GoToAttack". LateUpdate applies and decays knock-back impulse
 * through agent.Move and copies State flags into the Animator. The melee component calls back
 * EndCombo, AfterAttack and StopCombo as its attack animations play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class BoomberController : EnemyControllerBase
{
    #region Public Variables

    /// <summary>
    /// Copied from State.AIStatus on each live Update and only written in this class.
    /// </summary>
    public string NowState;

    [Space(10)]
    public float Stamina;

    [Space(10)]
    private Vector3 distanceVec;

    public float _distanceX;
    public float _distanceZ;

    public float _distanceEnemy;

    /// <summary>
    /// TeleportTime is how long Update waits before StopTeleport. TeleportTimer counts it down and
    /// is parked at -1000 afterwards, so StopTeleport runs once per teleport.
    /// </summary>
    public float TeleportTime = 0.3f;
    private float TeleportTimer = 0.3f;
    public float teleportSpeed = 10;

    #endregion

    #region Private Variables

    /// <summary>
    /// Adds up seconds while State.IsWaitingToStart is set. Each status compares it with its own
    /// limit, and it goes back to 0 whenever a wait ends or a new one starts.
    /// </summary>
    private float WaitingToStartTimer;

    private float BackFromPlayerTimer;


    #endregion


    #region Base

    /// <summary>
    /// Sets the status to "OutOfPlayer" directly instead of calling SwitchStatus, so no teleport
    /// starts at spawn.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        agent = GetComponent<NavMeshAgent>();

        State.Initialize();
        State.AIStatus = "OutOfPlayer";

        agent.speed = Parameters.Speed;

        // Update does nothing until BoomberMelee's spawned animation event sets this.
        State.IsSpawned = false;

        Stamina = 100;
    }

    public override void Start()
    {
        base.Start();

        healthEnemy = GetComponent<HealthEnemy>();

        // The sign of the root's x scale sets the first facing: x scale 1 gives _direction.x -1,
        // so flip mirrors the melee child to the left. The root scale is then reset so only the
        // child carries the mirror.
        _direction = new Vector2(-transform.localScale.x, 0);
        transform.localScale = Vector3.one;
        flip();
    }


    public override void LateUpdate()
    {
        if (isPaused) return;

        if (!agent.enabled) return;



        // Divides frame time by a fixed constant so that the impulse step and its decay grow with
        // frame length: a frame of exactly that length gives 1, a frame twice as long gives 2.
        float koefMove = Time.deltaTime / 0.01656635f;

        // Impulse is applied before decay, so this frame moves by the full value, and the agent
        // keeps the push on the navmesh.
        agent.Move(ImpulseForce * koefMove);

        if (State.IsStanned)
        {

            // While stunned, the impulse loses 10% per unit of koefMove: x = 5 becomes 4.5 when
            // koefMove is 1.
            ImpulseForce.x *= 1 - 0.1f * koefMove;
            ImpulseForce.z *= 1 - 0.1f * koefMove;

            //распознаём куда смотрит враг
            flipIf(ImpulseForce.x < 0);
        }
        else
        {
            // Otherwise ImpulseForceKoef sets how much of the impulse survives: with 0.8 and
            // koefMove 1, x = 5 becomes 4.
            ImpulseForce.x *= 1 - (1 - ImpulseForceKoef) * koefMove;
            ImpulseForce.z *= 1 - (1 - ImpulseForceKoef) * koefMove;
        }

        // Once the impulse has nearly died out, the enemy no longer counts as kicked.
        if (Mathf.Abs(ImpulseForce.magnitude) < 0.1f)
        {
            ifKicked = false;
        }

        UpdateAnimator();

    }


    /// <summary>
    /// Instant death. It tears down the same way as DoDeath but plays no sound and keeps territory
    /// enemies registered with the room manager; the isDead guard makes repeat calls do nothing.
    /// </summary>
    public override void DoMomentalDeath()
    {
        if (isDead) return;

        // The optional corpse part spawns beside the enemy and is pushed along the direction from
        // the player to the enemy.
        if (Parameters.PartAfterDeath != null)
        {
            GameObject _helth = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation) as GameObject;

            _helth.transform.parent = transform.parent;

            _helth.GetComponent<EnemyPart>().addForce((transform.position - GetPlayerTransform().position).normalized);
        }

        // Attack state and path are cleared and the agent is disabled before isDead is set; the
        // disabled agent also makes LateUpdate return early.
        RemoveBufs();

        _EnemyMelee.resetAttackState();
        agent.ResetPath();

        agent.enabled = false;

        isDead = true;
        State.isDead = isDead;

        if (!ifTerritoryEnemy && GameManager.Instance.roomManager != null)
        {
            GameManager.Instance.roomManager.RemoveEnemy(this);
        }



        // The disabled collider stops the body from taking physics or trigger contacts.
        GetComponent<CapsuleCollider>().enabled = false;

        base.DoMomentalDeath();
        _EnemyMelee.EnableLayerSort(false);

    }



    /// <summary>
    /// Normal death. Unlike DoMomentalDeath, it removes the enemy from the room manager whatever
    /// ifTerritoryEnemy is, and it plays the death sound.
    /// </summary>
    public override void DoDeath()
    {
        if (isDead) return;


        if (Parameters.PartAfterDeath != null)
        {
            GameObject _helth = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation) as GameObject;

            _helth.transform.parent = transform.parent;

            _helth.GetComponent<EnemyPart>().addForce((transform.position - GetPlayerTransform().position).normalized);
        }

        RemoveBufs();

        _EnemyMelee.resetAttackState();
        agent.ResetPath();

        agent.enabled = false;

        isDead = true;
        State.isDead = isDead;

        if (GameManager.Instance.roomManager != null)
        {
            GameManager.Instance.roomManager.RemoveEnemy(this);
        }

        GetComponent<CapsuleCollider>().enabled = false;

        SoundManager.Instance.PlaySoundByName("snd_flying_enemy_death", transform.position);

        base.DoDeath();
        _EnemyMelee.EnableLayerSort(false);
    }

    public override void GetDemage()
    {
        // Sets HealthEnemy's CantThinkPowerTime to 2 on every hit.
        healthEnemy.CantThinkPowerTime = 2;

        // A hit during an attack sends the enemy away through SwitchStatus, which starts a
        // teleport.
        if (State.AIStatus == "Attack")
        {
            SwitchStatus("OutOfPlayer");
            State.IsWaitingToStart = true;
        }

        m_Animator.SetTrigger("IsGettingDemage");

        SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit", transform.position);

    }

    #endregion

    public override void Update()
    {

        if (isPaused) return;

        // A dead enemy still runs vampirism checks and animator syncing but skips base.Update and
        // all AI.
        if (isDead)
        {
            CheckVampirism();

            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();

            return;
        }


        base.Update();

        // Checked again because base.Update can kill the enemy.
        if (isDead) return;

        NowState = State.AIStatus;

        // Only x and z are used, so height differences never change range checks.
        _distanceX = (GetPlayerTransform().position - transform.position).x;
        _distanceZ = (GetPlayerTransform().position - transform.position).z;

        distanceVec = new Vector3(_distanceX, 0, _distanceZ);


        #region NO ACTIONS
       


        // While stunned, shocked, flinching, unspawned or attacking, the path is cleared and no AI
        // runs; during an attack the melee child's animation events drive progress.
        if (State.IsStanned 
            || State.IsShocked 
            || State.IsGettingDemage 
            || !State.IsSpawned 
            || State.MeleeAttacking ) 
        {
            agent.ResetPath();
            return;
        }

        if (State.MeleeAttacking)
        {
            State.ifRun = false;
            agent.ResetPath();
            return;
        }






        #endregion

        #region TELEPORT

        // During a teleport every frame cancels attacks, and nothing else runs until
        // StopTeleportAfterPause clears ifTeleportIn.
        if (State.ifTeleportIn)
        {
            _EnemyMelee.resetAttackState();
            _EnemyMelee.stopCombo();
            StopCombo();

            if (TeleportTimer != -1000) TeleportTimer -= Time.deltaTime;
            if (TeleportTimer < 0 && TeleportTimer!=-1000)
            {
                StopTeleport();

               
                
            }

            return;
        }

        #endregion

        #region TERRITORY MECH

        // Cleared on every frame and set again only while the enemy idles on its territory, so the
        // animator flag holds just for that case.
        State.onTerritory = false;

        // Idles until the player comes within distanceTar, then chases with all waits cleared.
        if (State.AIStatus == "OnTerritory")
        {

            float distToPlayer;
            distToPlayer = (GetPlayerTransform().position - transform.position).magnitude;

            if (distToPlayer < distanceTar)
            {
                SwitchStatus("GoToAttack");
                State.IsWaitingToStart = false;
                WaitingToStartTimer = 0;
                State.isAfterAttack = false;

            }
            else
            {
                State.onTerritory = true;
            }

            return;
        }


        // Walks back to basePos. If the player comes within distanceTar it teleports away, and
        // within 1 unit of basePos it stops and idles.
        if (State.AIStatus == "ToTerritory")
        {

            float distToPlayer;
            distToPlayer = (GetPlayerTransform().position - transform.position).magnitude;

            if (distToPlayer < distanceTar)
            {
                SwitchStatus("OutOfPlayer");

                return;
            }


            agent.SetDestination(basePos);
            State.ifRun = true;

            if ((basePos - transform.position).magnitude < 1)
            {
                SwitchStatus("OnTerritory");

                agent.ResetPath();
                return;
            }
            else
            {

                _direction = agent.velocity;

                flip();

                return;
            }
        }

        // While the player is farther than distanceBase, followTimer counts down. Once it drops
        // below 0 it is reset to 4 and the enemy heads home.
        if (ifTerritoryEnemy)
        {
            float distToPlayer;
            distToPlayer = (GetPlayerTransform().position - transform.position).magnitude;

                if (distToPlayer > distanceBase)
                {

                    if (followTimer < 0)
                    {
                        followTimer = 4;
                        SwitchStatus("ToTerritory");
                        return;
                    }
                    else
                    {
                        followTimer -= Time.deltaTime;
                    }



                }
        }
        #endregion



        // Within 3.3 units of the player, the attack is dropped and a teleport starts. The
        // teleport branch above returns first, so this cannot restart a teleport that is already
        // running.
        if (distanceVec.magnitude < 3.3f 
            && !State.ifTeleportIn)
        {
            _EnemyMelee.resetAttackState();
            _EnemyMelee.stopCombo();
            StopCombo();
            SwitchStatus("OutOfPlayer");
            return;
        }









        // GoToAttack does not return during its wait, so it keeps chasing below. Its limit is
        // PrepareTo_Go_AttackTimer scaled by a factor of 0.8–1.2 drawn on every frame: a 2 s
        // setting fires between 1.6 and 2.4 s.
        if (State.IsWaitingToStart)
        {
            WaitingToStartTimer += Time.deltaTime;

            if (State.AIStatus == "GoToAttack")
            {
                if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * Random.Range(0.8f,1.2f))
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                    SwitchStatus("GoToAttack");
                    State.isAfterAttack = false;
                }
            }
            else if (State.AIStatus == "Attack")
            {
                // Attack holds still here for PrepareToAttackTimer before Melee is first called.
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
            else if (State.AIStatus == "AfterAttack")
            {
                // AfterAttack waits GoAroundTimer, then chases again.
                if (WaitingToStartTimer > Parameters.GoAroundTimer)
                {
                    SwitchStatus("GoToAttack");
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                    State.isAfterAttack = false;
                }
                return;
            }
        }

        // Reaching this line means none of the no-action flags held. Running is cleared and set
        // again only by the branches that move.
        State.IsStanned = false;
        State.ifRun = false;

        //Если надо бежать
        if (State.AIStatus == "OutOfPlayer")
        {
            // The path to the random point was set by the teleport; this only keeps the sprite
            // facing the velocity.
            State.ifRun = true;
            State.MeleeAttacking = false;

            _direction = agent.velocity;

            flip();
        }
        else if (State.AIStatus == "GoToAttack")
        {
            // The destination is refreshed on every frame, so the chase follows a moving player.
            // Entering range starts the Attack wait above.
            agent.SetDestination(GetPlayerTransform().position);
            State.ifRun = true;
            if (distanceVec.magnitude < Parameters.DistanceToAttack)
            {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
            }
            else
            {
                _direction = agent.velocity;

                flip();
            }

        }
        else if (State.AIStatus == "Attack")
        {
            // Called on every frame, but BoomberMelee.Melee only starts a combo when none is
            // running.
            State.MeleeAttacking = true;

            _EnemyMelee.Melee();
        }
    }

    /// <summary>
    /// Starts an attack right away when the last measured distance is in range. It is ignored for
    /// territory enemies, before spawning and after death.
    /// </summary>
    public void DoManualAttack()
    {
        if (ifTerritoryEnemy) return;
        if (State == null) return;

        if (!State.IsSpawned) return;

        if (isDead) return;

        if (distanceVec.magnitude < Parameters.DistanceToAttack)
        {
            SwitchStatus("Attack");
            State.IsWaitingToStart = true;
            agent.ResetPath();
        }
    }

    #region ACTION EVENTS

    /// <summary>
    /// Clears the after-attack and waiting flags but leaves AIStatus as it is.
    /// </summary>
    public void StopCombo()
    {
        State.isAfterAttack = false;
        State.IsWaitingToStart = false;
    }



    /// <summary>
    /// Called by the melee child when a combo ends. If the player is beyond distanceTar the enemy
    /// goes home, otherwise it enters AfterAttack, which waits GoAroundTimer and plays the reload
    /// sound.
    /// </summary>
    public void EndCombo()
    {
        float distToPlayer;
        distToPlayer = (GetPlayerTransform().position - transform.position).magnitude;

        if (distToPlayer > distanceTar)
        {
            SwitchStatus("ToTerritory");
            State.IsWaitingToStart = false;
            WaitingToStartTimer = 0;
            State.isAfterAttack = false;
        }
        else
        {

            State.isAfterAttack = false;
            State.IsWaitingToStart = false;

            SwitchStatus("AfterAttack");

            
        }

    }


    /// <summary>
    /// Called from the melee child's endOfCut event. It makes the same distance choice as EndCombo
    /// but leaves the flags to SwitchStatus.
    /// </summary>
    public override void AfterAttack()
    {
        float distToPlayer;
        distToPlayer = (GetPlayerTransform().position - transform.position).magnitude;

        if (distToPlayer > distanceTar)
        {
            SwitchStatus("ToTerritory");
            State.IsWaitingToStart = false;
            WaitingToStartTimer = 0;
            State.isAfterAttack = false;
        }
        else
        {
            SwitchStatus("AfterAttack");
        }
    }

    #endregion


    #region AI

    public override void SwitchStatus(string someStat)
    {

        // Names with no case are ignored. "OutOfPlayer" starts a teleport on every call, and the
        // territory statuses reset State with ToDefaultStates first.
        switch (someStat)
        {
            case "AfterAttack":

                State.AIStatus = "AfterAttack";

                // Starts the GoAroundTimer wait from zero.
                State.IsWaitingToStart = true;
                WaitingToStartTimer = 0;
                State.isAfterAttack = true;


                SoundManager.Instance.PlaySoundByName("snd_flying_enemy_reload", transform.position);

                break;

            case "OutOfPlayer":

                State.AIStatus = "OutOfPlayer";

                StartTeleport();


                break;

            case "GoToAttack":

                State.AIStatus = "GoToAttack";
                break;

            case "Attack":
                // y is zeroed after normalizing, so only the x sign, used by flip, matters here.
                _direction = (GetPlayerTransform().position - transform.position).normalized;
                _direction.y = 0;
                State.AIStatus = "Attack";

                break;

                case "ToTerritory":

                State.ToDefaultStates();

                State.AIStatus = "ToTerritory";

                break;

            case "OnTerritory":

                State.ToDefaultStates();

                State.onTerritory = true;
                State.ifRun = false;

                State.AIStatus = "OnTerritory";


                break;

            default:

                break;
        }
    }


    #endregion


    #region METHODS

    /// <summary>
    /// Timeline with the defaults: StopTeleport fires at 0.3 s, GoToRandom starts the run at 0.5 s,
    /// and ifTeleportIn clears at 0.8 s, so the fast run lasts about 0.3 s.
    /// </summary>
    private void StartTeleport()
    {
        TeleportTimer = TeleportTime;

        State.MeleeAttacking = false;
        State.IsGettingDemage = false;
        State.IsShocked = false;
        State.IsStanned = false;

        State.ifTeleportIn = true;


        _EnemyMelee.resetAttackState();
        _EnemyMelee.stopCombo();
        StopCombo();

        // The enemy stays immortal until StopTeleportAfterPause clears this flag.
        State.ifImmortal = true;
        agent.ResetPath();
        StartCoroutine(TeleportAfterPause());
    }


    /// <summary>
    /// After half a second, speeds the agent up and sends it to a random point up to 6 units away.
    /// </summary>
    private IEnumerator TeleportAfterPause()
    {

        yield return new WaitForSeconds(0.5f);
        agent.speed = teleportSpeed;
        GoToRandom();

    }

    private void StopTeleport()
    {
        // The sentinel stops Update from counting down and calling this again.
        TeleportTimer = -1000;
        agent.ResetPath();

        StartCoroutine(StopTeleportAfterPause());
    }


    private IEnumerator StopTeleportAfterPause()
    {
        // Restores normal speed, sends the enemy back to chase, and makes it mortal again.
        yield return new WaitForSeconds(0.5f);
        State.ifTeleportIn = false;
        agent.speed = Parameters.Speed;

        SwitchStatus("GoToAttack");
        State.ifImmortal = false;

    }

    /// <summary>
    /// Always returns true. Starting an attack costs 100, so stamina drops to 0 and stays clamped
    /// there.
    /// </summary>
    public override bool checkIfHasStamina(int some)
    {
        Stamina -= some;

        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);

        return true;
    }

    public void GoToRandom()
    {
        Vector3 newPos;

        // If no point is found, the destination stays unset and the agent does not move during the
        // run.
        if (RandomPoint(transform.position, 6f, out newPos))
        {
            agent.SetDestination(newPos);
        }
    }

    /// <summary>
    /// Makes up to 16 tries. Each uses one of 16 headings about the vertical axis in 22° steps
    /// (newI 4 gives 88°) at distance range from center. A zero result from CheckWallInStep is
    /// taken as a clear step, and center plus the offset is used. Otherwise a returned point
    /// farther than range is accepted, pulled back 2 units along the heading. If every try fails,
    /// the result is the zero vector and false.
    /// </summary>
    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for (int i = 0; i < 16; i++)
        {
            int newI = (int)(Random.value * 16);
            Vector3 randomPoint = center + Quaternion.Euler(0, newI * 22, 0)* (Vector3.right * range);
            Vector3 _diff = randomPoint - center;

            Vector3 newVec = CheckWallInStep(_diff);

            if (newVec == Vector3.zero)
            {

                result = center + _diff;
                return true;
            }
            else
            {
                if ((newVec - center).magnitude > range)
                {
                    result = newVec - _diff.normalized*2;
                    return true;
                }
            }

        }
        result = Vector3.zero;
        return false;
    }


    /// <summary>
    /// The empty override keeps the base trigger handling from running.
    /// </summary>
    public override void OnTriggerStay(Collider collider)
    {

    }

    #endregion

    #region New Day Thing

    /// <summary>
    /// Runs from LateUpdate while alive and from Update after death.
    /// </summary>
    private void UpdateAnimator()
    {
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);

        m_Animator.SetBool("onTerritory", State.onTerritory);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetInteger("ComboNum", State.ComboNum);

        m_Animator.SetBool("IsStanned", State.IsStanned);

        m_Animator.SetBool("ifTeleportIn", State.ifTeleportIn);

        // An enemy with zero speed never plays the run animation.
        if (Parameters.Speed == 0)
        {
            m_Animator.SetBool("Running", false);
        }
        else
        {
            m_Animator.SetBool("Running", State.ifRun);
        }


        m_Animator.SetBool("IfFrost", State.IfFrost);

    }

    /// <summary>
    /// When a dead enemy is re-enabled, the Animator is advanced one second at once.
    /// </summary>
    private void OnEnable()
    {
        if (State.isDead)
        {
            m_Animator.Update(1.0f);
        }
    }


    #endregion

    #region RE-ON PART

    /// <summary>
    /// Undoes death for a spawned enemy: layer sorting, agent and collider come back on and buffs
    /// are cleared. AIStatus is left as it was.
    /// </summary>
    public override void Reboot()
    {
        if (State == null) return;

        if (!State.IsSpawned) return;


        base.Reboot();

        _EnemyMelee.EnableLayerSort(true);

        agent.enabled = true;

        isDead = false;
        State.isDead = isDead;



        GetComponent<CapsuleCollider>().enabled = true;

        RemoveBufs();
    }



    #endregion

    #region IRereactionOnHit

    public override bool CheckReactionOnHit()
    {
        // Every hit always gets a reaction.
        return true;
    }

    #endregion

    #region Direction

    /// <summary>
    /// Mirrors the melee child by the sign of _direction.x. When x is 0 the scale stays as it is,
    /// so the facing holds while the enemy stands still.
    /// </summary>
    public override void flip()
    {
        Vector3 _locScale = _EnemyMelee.gameObject.transform.localScale;

        if (_direction.x > 0)
        {
            _EnemyMelee.gameObject.transform.localScale = new Vector3(Mathf.Abs(_locScale.x), _locScale.y, _locScale.z);
        }
        else if (_direction.x < 0)
        {

            _EnemyMelee.gameObject.transform.localScale = new Vector3(-Mathf.Abs(_locScale.x), _locScale.y, _locScale.z);

        }
    }


    #endregion
}
