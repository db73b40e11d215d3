using UnityEngine;

/// <summary>
/// The player on the XZ plane (y up). Facing is the sign of localScale.x. Walking moves the
/// transform by the stick each frame; hits, rushes and dashes add to one impulse (units per
/// second) that moves the player and fades by 10% each 1/60 s. The fighter (CharacterMelee with
/// the Animator) is a direct child.
/// </summary>
public class PlayerCotroller : MonoBehaviour
{
    public CharacterBehaviorParameters BehaviorParameters = new CharacterBehaviorParameters();
    public bool ifSecondPlayer;
    public GameObject longLight;

    public CharacterBehaviorState BehaviorState { get; set; }
    public HealthPlayer _HealthPlayer;
    public CharacterMelee _melee;
    public Animator m_Animator;

    Vector3 impulse;
    Vector3 dashDirection;
    float dashTimer;
    float dashCooldownTimer;
    float stanTimer;

    void Awake()
    {
        BehaviorState = GetComponent<CharacterBehaviorState>();
        BehaviorState.Initialize();
        _HealthPlayer = GetComponent<HealthPlayer>();
        _melee = GetComponentInChildren<CharacterMelee>();
        m_Animator = _melee.GetComponent<Animator>();

        // The second player's prefab is flagged in the inspector, as GameManager.StartCoopMode
        // sets Player_2 itself only after this has run.
        if (ifSecondPlayer)
        {
            GameManager.Instance.Player_2 = this;
        }
        else
        {
            GameManager.Instance.Player = this;
        }
    }

    void Update()
    {
        if (stanTimer > 0)
        {
            stanTimer -= Time.deltaTime;
            if (stanTimer <= 0)
            {
                BehaviorState.IsShocked = false;
                BehaviorState.CanMoveFreely = !BehaviorState.IsClue;
            }
        }

        if (BehaviorState.IsClue)
        {
            BehaviorState.clueTimer -= Time.deltaTime;
            if (BehaviorState.clueTimer <= 0)
            {
                BehaviorState.IsClue = false;
                BehaviorState.CanMoveFreely = true;
            }
        }

        if (!BehaviorState.CanDash)
        {
            dashCooldownTimer -= Time.deltaTime;
            BehaviorState.CanDash = dashCooldownTimer <= 0;
        }

        // A dash pushes along its direction with DashForce for DashDuration.
        if (BehaviorState.Dashing)
        {
            impulse += dashDirection * BehaviorParameters.DashForce * Time.deltaTime;
            dashTimer -= Time.deltaTime;
            BehaviorState.Dashing = dashTimer > 0;
        }

        transform.position += impulse * Time.deltaTime;
        impulse *= Mathf.Pow(0.9f, Time.deltaTime * 60f);
    }

    bool CanWalk()
    {
        return !BehaviorState.IsDead && BehaviorState.CanMoveFreely && !BehaviorState.stayNoMove && !BehaviorState.InDoor
            && !BehaviorState.Dashing && !BehaviorState.MeleeAttacking && !BehaviorState.MagicAttacking
            && !BehaviorState.Kicking && !BehaviorState.IsQteAttack;
    }

    /// <summary>
    /// One frame of walking along direction (the stick, or a unit step); zero stops.
    /// </summary>
    public void Move(Vector3 direction)
    {
        direction.y = 0;
        BehaviorState.Running = direction != Vector3.zero && CanWalk();
        m_Animator.SetBool("Run", BehaviorState.Running);
        if (!BehaviorState.Running)
        {
            return;
        }

        if (direction.x != 0)
        {
            FlipToSide((int)Mathf.Sign(direction.x));
        }
        transform.position += Step(direction);
    }

    /// <summary>
    /// How far one frame of walking along direction goes; fly mode moves PlayerFly by it too.
    /// </summary>
    public Vector3 Step(Vector3 direction)
    {
        direction = Vector3.ClampMagnitude(direction, 1f);
        direction.z *= BehaviorParameters.vertSpeedKoef;
        return direction * BehaviorParameters.MovementSpeed * Time.deltaTime;
    }

    /// <summary>
    /// The dash button: cancels the attack and dashes, then waits DashCooldown.
    /// </summary>
    public void Dash(Vector3 direction)
    {
        if (BehaviorState.IsDead || !BehaviorState.CanDash || !BehaviorState.CanMoveFreely || BehaviorState.stayNoMove
            || BehaviorState.InDoor || BehaviorState.Dashing)
        {
            return;
        }

        if (direction == Vector3.zero)
        {
            direction = new Vector3(Mathf.Sign(transform.localScale.x), 0, 0);
        }
        _melee.resetAttackState();
        BehaviorState.CanDash = false;
        dashCooldownTimer = BehaviorParameters.DashCooldown;
        DashInCombo(direction);
    }

    public void DashInCombo(Vector3 direction)
    {
        direction.y = 0;
        dashDirection = direction.normalized;
        dashTimer = BehaviorParameters.DashDuration;
        BehaviorState.Dashing = true;
        m_Animator.SetTrigger("Dash");
    }

    /// <summary>
    /// Rush forward along the aim, from attack steps.
    /// </summary>
    public void addImpulse(float someNum)
    {
        Vector3 aim = ifSecondPlayer ? GameManager.Instance.TargetVector_2 : GameManager.Instance.TargetVector;
        impulse += aim.normalized * someNum;
    }

    public void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {
        someVec.y = 0;
        impulse += someVec;
    }

    /// <summary>
    /// Stops the player's actions for time seconds (the stun of a hit, a shock).
    /// </summary>
    public void Stan(float time)
    {
        _melee.resetAttackState();
        BehaviorState.CanMoveFreely = false;
        // Even a zero stun runs out in the next Update, which frees the player.
        stanTimer = Mathf.Max(time, Mathf.Epsilon);
        Move(Vector3.zero);
    }

    public void addShock(float time)
    {
        // A shock lasts at least the getting-damage time.
        Stan(Mathf.Max(time, BehaviorParameters.GettingDemageTimer));
        BehaviorState.IsShocked = true;
        m_Animator.SetTrigger("Shock");
    }

    public void FlipToSide(int side)
    {
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.Abs(scale.x) * side, scale.y, scale.z);
    }

    public void TurnLongLight(bool someBool)
    {
        longLight.SetActive(someBool);
    }

    /// <summary>
    /// Dream world (true) or real world; ifHospital picks the hospital look of the real world.
    /// </summary>
    public void ChangeSkin(bool someBool, bool ifHospital)
    {
        m_Animator.SetBool("DreamWorld", someBool);
        m_Animator.SetBool("Hospital", ifHospital);
    }

    /// <summary>
    /// ifHolding: holding at a weapon shrine (the player stands still); ifReceived: the weapon was
    /// received.
    /// </summary>
    public void StartUpgradeGetAnima(bool ifHolding, bool ifReceived)
    {
        BehaviorState.stayNoMove = ifHolding;
        Move(Vector3.zero);
        m_Animator.SetBool("GetUpgrade", ifHolding);
        if (ifReceived)
        {
            m_Animator.SetTrigger("GetUpgradeEnd");
        }
    }

    /// <summary>
    /// A conversation or scripted action holds the player, facing the actor when one is given.
    /// </summary>
    public void OnConversationStart(Transform actor)
    {
        _melee.resetAttackState();
        Move(Vector3.zero);
        BehaviorState.CanMoveFreely = false;
        if (actor != null && actor.position.x != transform.position.x)
        {
            FlipToSide((int)Mathf.Sign(actor.position.x - transform.position.x));
        }
    }

    public void OnConversationEnd(Transform actor)
    {
        BehaviorState.CanMoveFreely = true;
    }
}
