/*
 * Drives a bull enemy through a string-keyed state machine: it waits, turns to face the player,
 * winds up, then charges mostly along the x axis, stopping to re-aim when the player drifts off
 * its line. Update runs the branch for State.AIStatus each frame, while SwitchStatus does each
 * state's entry work (sounds, velocity, flip, speed and stamina resets). Move steps along velocity
 * and accelerates; a wall found by CheckWallInMove ends the charge in WallStanned if fast,
 * otherwise in Waiting. Turns are asynchronous: flip starts a coroutine and several branches wait
 * for ifFlipEnds. Close attacks go to the melee component and return through AfterAttack.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class BullEnemyController : EnemyControllerBase
{
    /// <summary>
    /// Copy of State.AIStatus, refreshed each frame while the bull is alive.
    /// </summary>
    public string NowState;
    [Space(10)]
    public float Stamina;

    [Space(10)]
    public float _distanceX;
    public float _distanceZ;
    public float _distanceEnemy;


    /// <summary>
    /// Counts up while IsWaitingToStart holds the bull in Attack or Waiting, and goes back to 0
    /// once PrepareToAttackTimer is exceeded.
    /// </summary>
    private float WaitingToStartTimer;
    private float WaitingToStartTime;
    private float BackFromPlayerTimer;
    /// <summary>
    /// Seconds spent in WallStanned; after wallStanTime the bull returns to Waiting.
    /// </summary>
    private float wallStanTimer;
    public float wallStanTime = 3;


    /// <summary>
    /// Replaced by a random 2 to 4 second wind-up each time PrepareToRun is entered.
    /// </summary>
    private float prepareToRunTime = 1;
    private float prepareToRunTimer;

    /// <summary>
    /// Zigzags taken in the current charge leg; with a maximum of 1, Run re-aims at most once
    /// before StopFlipAndRun resets the count.
    /// </summary>
    private float zigzagsNowNum = 0;
    private float zigzagsMaxNum = 1;

    /// <summary>
    /// Unit direction of the charge on the ground plane (y forced to 0); Move scales it by
    /// bullSpeed.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Its half-size on x and z lengthens the wall rays so they reach the body's edge.
    /// </summary>
    private BoxCollider bodyCollider;
    /// <summary>
    /// Current run speed; it is reset to Parameters.Speed on entering "Run" or "StopFlipAndRun",
    /// grows 1% per moved 1/60 s and shrinks 10% per 1/60 s while stopping.
    /// </summary>
    private float bullSpeed;
    /// <summary>
    /// EnemyWeapon object switched on while running or stopping and off when a wall ends the
    /// charge.
    /// </summary>
    public GameObject RunCollider;


    private Vector3 velocityAfterStopping = Vector3.zero;

    public override void Awake()
    {
        SetBullBaseSpeed();
        // State is initialized here so later calls find it ready; the bull starts in Waiting, but
        // its Update does nothing until IsSpawned becomes true.
        bodyCollider = GetComponent<BoxCollider>();
        State = GetComponent<AIState>();
        State.Initialize();
        State.AIStatus = "Waiting";
        State.IsSpawned = false;
    }
    public override void Start()
    {
        _direction = Vector2.left;
        // The player's capsule and the bull's body box are excluded from colliding with each
        // other.
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<BoxCollider>());
    }

    private void SetBullBaseSpeed()
    {
        bullSpeed = Parameters.Speed;
    }

    public override void SetCollider(bool someBool)
    {

    }

    #region AI

    public override void LateUpdate()
    {
        UpdateAnimator();
    }
    public override void DoDeath()
    {
        if (Parameters.PartAfterDeath != null)
        {
            // The leftover part is parented next to the bull and pushed along the direction from
            // the player to the bull.
            GameObject temp_obj = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation);
            temp_obj.transform.parent = transform.parent;
            temp_obj.GetComponent<EnemyPart>().addForce((transform.position - GameManager.Instance.Player.transform.position).normalized);
        }

        _EnemyMelee.resetAttackState();

        isDead = true;
        State.isDead = true;

        GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<BoxCollider>().enabled = false;
        base.DoDeath();
    }
    public override void GetDemage()
    {

    }

    public override void Update()
    {
        // After death every frame keeps the attack state cleared, forces the death states and
        // refreshes the animator, skipping all AI.
        if (isDead)
        {
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }
        NowState = State.AIStatus;
        _distanceX = (GameManager.Instance.Player.transform.position - transform.position).x;
        _distanceZ = (GameManager.Instance.Player.transform.position - transform.position).z;
        // Cleared each frame and set again only by the Run branch once a turn has finished, so the
        // Running animator flag drops as soon as the bull leaves Run.
        State.ifRun = false;
        #region спавн закончился???
        // IsSpawned is set by the melee component's spawned method; until then nothing below runs,
        // including stamina regeneration.
        if (!State.IsSpawned) { return; }
        #endregion

        // Stamina is frozen during dashes and melee attacks; outside them it regenerates except
        // while charging or wall-stunned, and is clamped to 0..MaxStamina.
        if (!State.Dashing && !State.MeleeAttacking)
        {
            if ((State.AIStatus != "Run") && (State.AIStatus != "WallStanned"))
            {
                // Stamina regenerates StaminaRegenSpeed per 1/60 s.
                Stamina += Parameters.StaminaRegenSpeed * Time.deltaTime * 60f;
            }
            Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        }

        #region Держим несколько секунд перед тем как атаковать или броситься к игроку
        // IsWaitingToStart is set by the Attack entry and by AfterAttack; in Attack or Waiting it
        // freezes the AI for PrepareToAttackTimer seconds, so a strike starts only after that
        // delay and the bull pauses after each attack. In other states the flag does not block.
        if (State.IsWaitingToStart)
        {
            WaitingToStartTimer += Time.deltaTime;

            if (State.AIStatus == "Attack")
            {
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0.0f;
                }
                return;
            }

            if (State.AIStatus == "Waiting")
            {
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0.0f;
                }
                return;
            }
        }
        // Any stun flag is cleared on every frame that gets past the hold above.
        State.IsStanned = false;
        #endregion



        #region Waiting
        // Melee is called every frame in Attack; the melee component only begins an attack when
        // its combo count is 0, and its endOfCut handler calls AfterAttack to go back to Waiting.
        if (State.AIStatus == "Attack")
        {
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();
        }
        else if (State.AIStatus == "Waiting")
        {
            //Иначе, если он повернут в другую сторону, а игрок стоит близко, он не будет думать
            if (Math.Sign(_distanceX) == Mathf.Sign(_EnemyMelee.gameObject.transform.localScale.x))
            {
                // Signs match when the bull faces away: flip gives scale.x a negative value for
                // facing +x, so a player to the right (positive offset) with a positive scale.x
                // triggers a turn first. Otherwise a close player (x within DistanceToAttack, z
                // within half of it) and 80 stamina mean Attack, and anything else a charge
                // wind-up.
                SwitchStatus("PreRunFlip");
            }
            else if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack / 2 && Stamina >= 80)
            { SwitchStatus("Attack"); }
            else//иначе идет в режим бега
             SwitchStatus("PrepareToRun");
        }
        #endregion

        #region PreRunFlip
        else if (State.AIStatus == "PreRunFlip")
        {
            // The turn started on entering PreRunFlip has finished, so Waiting decides again with
            // the bull now facing the player.
            if (((AIStateBull)State).ifFlipEnds)
            {
                SwitchStatus("Waiting");
            }
        }
        #endregion

        #region PrepareToRun
        else if (State.AIStatus == "PrepareToRun")
        {
            State.ifRun = false;
            // After the random 2 to 4 seconds the zigzag count restarts and the charge begins.
            prepareToRunTimer += Time.deltaTime;
            if (prepareToRunTimer > prepareToRunTime)
            {
                prepareToRunTimer = 0;
                zigzagsNowNum = 0;
                SwitchStatus("Run");
            }

        }
        #endregion

        #region Run
        else if (State.AIStatus == "Run")
        {
            // Nothing moves until the turn started on entering Run completes, about 0.6 s when a
            // turn was needed.
            if (((AIStateBull)State).ifFlipEnds)
            {
                RunCollider.SetActive(true);
                State.ifRun = true;
                ((AIStateBull)State).ifStopping = false;
                // GetZigZagVelosityNext may switch to Stopping, and Move still runs this frame
                // with the old velocity.
                if (zigzagsNowNum < zigzagsMaxNum)
                { GetZigZagVelosityNext(); }
                Move();
            }
        }
        #endregion

        #region Stopping
        else if (State.AIStatus == "Stopping")
        {
            State.ifRun = false;
            ((AIStateBull)State).ifStopping = true;
            // Exponential slowdown: from speed 5, 0.9^n falls below 0.5 after 22 sixtieths of a
            // second.
            bullSpeed *= Mathf.Pow(0.9f, Time.deltaTime * 60f);
            // Move keeps running while braking, so a wall can still end the slide in WallStanned
            // or Waiting before the speed drops below 0.5.
            RunCollider.SetActive(true);
            Move();
            if (bullSpeed < 0.5f)
            {
                ((AIStateBull)State).ifStopping = false;
                SwitchStatus("StopFlipAndRun");
            }
        }
        #endregion

        #region
        else if (State.AIStatus == "StopFlipAndRun")
        {
            // Once turned, the bull aims a fresh charge at the player and resets the zigzag count
            // so the new leg may re-aim once.
            if (((AIStateBull)State).ifFlipEnds)
            {
                zigzagsNowNum = 0;
                GetZigZagVelosityFirst();
                SwitchStatus("Run");
            }
        }
        #endregion

        #region WallStanned
        else if (State.AIStatus == "WallStanned")
        {
            // Only in this state does BullHealthEnemy accept damage; the stun lasts wallStanTime
            // seconds, 3 by default.
            wallStanTimer += Time.deltaTime;
            if (wallStanTimer > wallStanTime)
            {
                wallStanTimer = 0.0f;
                State.isAfterAttack = false;
                SwitchStatus("Waiting");
            }
        }
        #endregion
    }

    bool CheckIfCanRun()
    {
        if (Mathf.Abs(_distanceX) > Parameters.DistanceToAttack * 4 && Mathf.Abs(_distanceZ) < Mathf.Abs(_distanceX) / 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirrors the melee child by the sign of _direction.x: positive x gives a negative scale.x,
    /// negative gives positive, zero keeps the scale. Only a real change plays the sound, clears
    /// ifFlipEnds and starts the delayed swap; if the bull already faces that way, ifFlipEnds is
    /// left as it was.
    /// </summary>
    public override void flip()
    {
        Vector3 _temp_scale = _EnemyMelee.gameObject.transform.localScale;
        if (_direction.x > 0)
            _temp_scale = new Vector3(-Mathf.Abs(_temp_scale.x), _temp_scale.y, _temp_scale.z);
        else if (_direction.x < 0)
            _temp_scale = new Vector3(Mathf.Abs(_temp_scale.x), _temp_scale.y, _temp_scale.z);
        if (_EnemyMelee.gameObject.transform.localScale.x != _temp_scale.x)
        {
            SoundManager.Instance.PlaySoundByName("snd_BullTurn", transform.position);
            ((AIStateBull)State).ifFlipEnds = false;
            m_Animator.SetTrigger("flip");
            StartCoroutine(WaitForChange(_temp_scale));
        }
    }
    private IEnumerator WaitForChange(Vector3 someVec)
    {
        // The scale is swapped halfway through the 0.6 s turn, and ifFlipEnds is set only at the
        // end, which releases the branches waiting on it.
        yield return new WaitForSeconds(0.3f);
        _EnemyMelee.gameObject.transform.localScale = someVec;
        yield return new WaitForSeconds(0.3f);
        ((AIStateBull)State).ifFlipEnds = true;
        yield return 0;
    }

    /// <summary>
    /// SwitchStatus("Waiting") clears IsWaitingToStart, so it has to be set again afterwards; this
    /// order makes the bull hold for PrepareToAttackTimer after every attack.
    /// </summary>
    public override void AfterAttack()
    {
        SwitchStatus("Waiting");
        State.IsWaitingToStart = true;
        WaitingToStartTime = 1;
    }

    /// <summary>
    /// Performs the entry actions of the requested state; an unknown name changes nothing except
    /// WaitingToStartTime.
    /// </summary>
    public override void SwitchStatus(string someStat)
    {
        WaitingToStartTime = 0;
        switch (someStat)
        {
            #region Waiting
            case ("Waiting"):
                ((AIStateBull)State).ifPrepareToRun = false;
                SoundManager.Instance.PlaySoundByName("snd_BullBrease", transform.position);
                State.AIStatus = "Waiting";
                velocity = Vector3.zero;

                State.isAfterAttack = false;
                State.IsWaitingToStart = false;
                break;
                #endregion

            #region PreRunFlip
            case ("PreRunFlip"):
                State.IsWaitingToStart = false;
                State.AIStatus = "PreRunFlip";
                // Facing comes from the flattened direction to the player; flip then starts the
                // turn PreRunFlip waits for.
                velocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;
                velocity.y = 0;
                _direction = velocity;
                flip();

                break;
            #endregion

            #region PrepareToRun
            case ("PrepareToRun"):
                State.IsWaitingToStart = false;
                State.AIStatus = "PrepareToRun";
                SoundManager.Instance.PlaySoundByName("snd_BullPrepareToRun", transform.position);

                velocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;
                velocity.y = 0;
                _direction = velocity;

                ((AIStateBull)State).ifPrepareToRun = true;
                m_Animator.SetTrigger("repareToRun");
                prepareToRunTime = UnityEngine.Random.Range(2.0f, 4.0f);
                break;
            #endregion

            #region Run
            case ("Run"):

                State.IsWaitingToStart = false;
                State.AIStatus = "Run";
                RunCollider.GetComponent<EnemyWeapon>().SetRandomNum();
                // Both callers reset zigzagsNowNum first, so entering Run aims a new charge at the
                // player.
                if (zigzagsNowNum == 0)
                    GetZigZagVelosityFirst();
                flip();
                // Every charge spends all stamina, so a bull that just charged cannot choose
                // Attack until it regains 80.
                Stamina = 0;
                SetBullBaseSpeed();

                break;
            #endregion

            #region StopFlipAndRun
            case ("StopFlipAndRun"):
                State.IsWaitingToStart = false;
                State.AIStatus = "StopFlipAndRun";
                // The facing is set from the old charge velocity and the speed reset for the next
                // leg; no flip starts here, so the branch goes on as soon as ifFlipEnds is true.
                _direction = velocity;
                SetBullBaseSpeed();

                break;
            #endregion

            #region WallStanned
            case ("WallStanned"):
                SoundManager.Instance.PlaySoundByName("snd_BullWallStan", transform.position);
                State.AIStatus = "WallStanned";
                // isAfterAttack is raised for the animator during the stun and cleared when the
                // stun ends.
                State.isAfterAttack = true;
                State.IsWaitingToStart = false;
                break;
            #endregion

            #region Attack
            case ("Attack"):
                State.AIStatus = "Attack";
                // Setting the hold flag delays the Melee call in Update by PrepareToAttackTimer
                // seconds.
                State.IsWaitingToStart = true;
                Stamina = 0;
                break;
            #endregion

            #region Stopping
            case ("Stopping"):
                SoundManager.Instance.PlaySoundByName("snd_BullStopping", transform.position);
                State.AIStatus = "Stopping";
                State.IsWaitingToStart = false;
                ((AIStateBull)State).ifStopping = true;
                break;
                #endregion
        }
    }



    private void Move()
    {
        // The step is 1/15 of bullSpeed per 1/60 s, scaled by deltaTime.
        Vector3 _temp_addedVec = velocity / 15f * bullSpeed * Time.deltaTime * 60f;
        //an attempt to plug the gaps
        Vector3 _distanceTo = CheckWallInMove(_temp_addedVec);
        // A wall hit returns before moving or accelerating: above 1.5 times Parameters.Speed the
        // bull is stunned, otherwise it just goes back to Waiting.
        if (_distanceTo != Vector3.zero)
        {
            ((AIStateBull)State).ifStopping = false;
            if (bullSpeed > Parameters.Speed * 1.5f)
            {
                SwitchStatus("WallStanned");
            }
            else
            { SwitchStatus("Waiting"); }
            RunCollider.SetActive(false);
            return;
        }
        // With a unit velocity, bullSpeed 5 and 1/60 s frames, each step is 5/15 ≈ 0.33 units, or
        // 20 units per second.
        transform.position += _temp_addedVec;
        // A 1% gain per 1/60 s means roughly 41 sixtieths of a second of unblocked running are
        // needed to pass the 1.5x stun threshold.
        bullSpeed *= Mathf.Pow(1.01f, Time.deltaTime * 60f);
    }

    /// <summary>
    /// Aims a charge at the player but keeps it within 45 degrees of the x axis. Example: player
    /// direction (0.6, 0, 0.8) is 53.13 degrees from Vector3.right with sign -1, is clamped to -45,
    /// and gives velocity (0.707, 0, 0.707).
    /// </summary>
    private void GetZigZagVelosityFirst()
    {
        velocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;
        velocity.y = 0;
        Vector3 _axisOfMovement = Vector3.right;
        if (velocity.x < 0)
        {
            _axisOfMovement = Vector3.left;
        }

        float _angle = GetAngleWithMinusBetweenTwoVec(velocity, _axisOfMovement);
        _angle = Mathf.Clamp(_angle, -45, 45);
        velocity = (Quaternion.Euler(0, _angle, 0) * (_axisOfMovement)).normalized;
        velocity.y = 0;
        _direction = velocity;

    }

    /// <summary>
    /// Re-aims only when the player lies within 40 degrees of the x axis and that new line differs
    /// from the current velocity by 45 degrees or more; then it counts a zigzag and starts
    /// Stopping. Example: charging along (0.707, 0, 0.707) with the player now 10 degrees on the
    /// other side of Vector3.right gives a 55 degree difference, so the bull brakes.
    /// </summary>
    private void GetZigZagVelosityNext()
    {
        Vector3 _nextVelocity = (GameManager.Instance.Player.transform.position - transform.position).normalized;
        _nextVelocity.y = 0;
        Vector3 _axisOfMovement = Vector3.right;
        if (_nextVelocity.x < 0)
        {
            _axisOfMovement = Vector3.left;
        }
        float _angle = GetAngleWithMinusBetweenTwoVec(_nextVelocity, _axisOfMovement);
        if (Mathf.Abs(_angle) > 40) { return; }
        _nextVelocity = (Quaternion.Euler(0, _angle, 0) * (_axisOfMovement)).normalized;
        if (Mathf.Abs(Vector3.Angle(_nextVelocity, velocity)) < 45) { return; }
        velocityAfterStopping = _nextVelocity;
        zigzagsNowNum++;
        SwitchStatus("Stopping");


    }

    /// <summary>
    /// Unsigned angle with a sign from the side of some2 that some1 lies on; directions toward +z
    /// from Vector3.right come out negative, matching the y rotation of Quaternion.Euler, so
    /// rotating some2 by the result points it along some1 on the ground plane.
    /// </summary>
    private float GetAngleWithMinusBetweenTwoVec(Vector3 some1, Vector3 some2)
    {
        float _angle = Vector3.Angle(some1, some2);
        Vector3 _axisOfRotation = Vector3.Cross(Vector3.up, some2);
        float _sign = Mathf.Sign(Vector3.Dot(some1, _axisOfRotation));
        _angle = _sign * _angle;
        return _angle;
    }

    /// <summary>
    /// Tries up to 30 random points in a sphere of the given radius and returns the first one
    /// within 1 unit of the nav mesh, snapped onto it; after 30 misses it reports false with
    /// Vector3.zero.
    /// </summary>
    public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range; //random point in a sphere
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas)) //documentation: https://docs.unity3d.com/ScriptReference/AI.NavMesh.SamplePosition.html
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;

    }
    #endregion

    /// <summary>
    /// Always returns true; the cost is deducted and clamped at 0, so low stamina never blocks an
    /// attack here.
    /// </summary>
    public override bool checkIfHasStamina(int some)
    {
        Stamina -= some;
        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        return true;
    }



    public override void OnTriggerStay(Collider collider)
    {
    }

    #region Animator

    /// <summary>
    /// Called from LateUpdate and from the death branch of Update, copying the state flags into the
    /// animator after the AI has changed them.
    /// </summary>
    private void UpdateAnimator()
    {
        m_Animator.SetBool("IsShocked", State.IsShocked);
        m_Animator.SetBool("IfFrost", State.IfFrost);
        m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
        m_Animator.SetBool("isDead", State.isDead);
        m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
        m_Animator.SetInteger("ComboNum", State.ComboNum);
        m_Animator.SetBool("IsStanned", State.IsStanned);
        m_Animator.SetBool("Running", State.ifRun);
        m_Animator.SetBool("ifPrepareToRun", ((AIStateBull)State).ifPrepareToRun);
        m_Animator.SetBool("ifStopping", ((AIStateBull)State).ifStopping);
    }
    /// <summary>
    /// When re-enabled after death, the animator runs at ten times speed.
    /// </summary>
    void OnEnable()
    {
        if (State.isDead)
        {
            m_Animator.speed = 10;
        }
    }


    #endregion


    /// <summary>
    /// Casts from 0.2 up and about 0.19 forward along someVec for its own length and returns the
    /// hit point, or Vector3.zero when nothing in CollisionWallMask is hit.
    /// </summary>
    public override Vector3 CheckWallInStep(Vector3 someVec)
    {
        Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up * 0.2f + someVec + Vector3.forward * 0.1886768f);
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f + Vector3.forward * 0.1886768f, someVec, out hit, someVec.magnitude, CollisionWallMask))
        {
            return hit.point;
        }

        return Vector3.zero;
    }
    /// <summary>
    /// Checks the x and z parts of the step separately, each lengthened by half the body box on
    /// that axis so the ray reaches past the body's edge; the x ray is tried first. Mathf.Sign
    /// returns 1 for 0, so a zero component still probes half the box toward +x or +z. Returns the
    /// first hit point or Vector3.zero.
    /// </summary>
    private Vector3 CheckWallInMove(Vector3 someVec)
    {
        RaycastHit hit;
        Vector3 velocityToCheck = Vector3.zero;
        velocityToCheck = new Vector3(someVec.x + Mathf.Sign(someVec.x) * bodyCollider.size.x / 2, 0, 0);
        Debug.DrawLine(transform.position + Vector3.up * 0.2f +
            Vector3.forward * 0.19f, transform.position + Vector3.up * 0.2f
            + Vector3.forward * 0.19f + velocityToCheck);
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f
            + Vector3.forward * 0.19f, velocityToCheck, out hit, velocityToCheck.magnitude,
            CollisionWallMask))
        {
            return hit.point;
        }

        velocityToCheck = new Vector3(0, 0, someVec.z + Mathf.Sign(someVec.z) * bodyCollider.size.z / 2);
        Debug.DrawLine(transform.position + Vector3.up * 0.2f +
            Vector3.forward * 0.19f, transform.position + Vector3.up * 0.2f
            + Vector3.forward * 0.19f + velocityToCheck);
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f
            + Vector3.forward * 0.19f, velocityToCheck, out hit, velocityToCheck.magnitude,
            CollisionWallMask))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Impulses from other enemies have no effect on the bull.
    /// </summary>
    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {

    }

    /// <summary>
    /// An unspawned bull is left as it is; otherwise the base reset runs and the death flags and
    /// body box are restored.
    /// </summary>
    public override void Reboot()
    {
        if (State == null) { return; };
        #region спавн закончился???
        if (!State.IsSpawned) { return; }
        #endregion
        base.Reboot();
        isDead = false;
        State.isDead = false;
        bodyCollider.enabled = true;
    }
}
