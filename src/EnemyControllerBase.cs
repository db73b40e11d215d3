using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of every enemy and boss-piece controller. It holds the shared state (AI flags, agent,
/// animator, melee child, knock-back, colours) and the shared helpers; the subclasses run their
/// own state machines and do their own room bookkeeping on death (RemoveEnemy), so the base
/// DoDeath does not tell the room.
/// </summary>
public class EnemyControllerBase : MonoBehaviour
{
    /// <summary>Mirror of State.AIStatus for the inspector.</summary>
    public string NowState;

    public AIState State;
    public NavMeshAgent agent;
    /// <summary>The animator on the melee child; taken from the children when not set.</summary>
    public Animator m_Animator;
    /// <summary>The melee child (its animation events drive attacks); taken from the children when not set.</summary>
    public EnemyMeleeBase _EnemyMelee;
    public HealthEnemy healthEnemy;
    public SpriteRenderer spriteRenderer;
    public EnemyParameters Parameters = new EnemyParameters();

    [Space(10)]
    public Vector3 _direction;
    /// <summary>Knock-back or lunge applied per reference frame in LateUpdate, then decayed.</summary>
    public Vector3 ImpulseForce;
    /// <summary>Fraction of ImpulseForce kept per reference frame.</summary>
    public float ImpulseForceKoef = 0.9f;
    public bool ifKicked;
    public float LastHitNum;
    public LayerMask CollisionWallMask;

    [Space(10)]
    public bool isDead;
    public bool isPaused;
    public string deathSoundName;

    [Space(10)]
    /// <summary>Territory enemies guard basePos and are not counted by their room.</summary>
    public bool ifTerritoryEnemy;
    /// <summary>A player nearer than this wakes a territory enemy.</summary>
    public int distanceTar = 6;
    /// <summary>A player farther than this for followTimer seconds sends it home.</summary>
    public int distanceBase = 12;
    public Vector3 basePos;
    public float followTimer = 4f;
    public float agetDestTimer;

    [Space(10)]
    public float LootChance = 0.05f;
    public bool ifHasLootFromEnemy = true;

    [Space(10)]
    /// <summary>Colour a hit must have to count (-1 any); set by the room.</summary>
    public int bodyColor = -1;
    public bool ifShieldEnemy;
    /// <summary>Colour a hit must have while State.ifInShield.</summary>
    public int shieldColor;

    public float AfterJumpTimer;
    /// <summary>The spawner told when this unit dies.</summary>
    public EnemyControllerBase parentSpawner;
    public Transform target;

    /// <summary>Buff objects added by HealthEnemy.AddBuff, removed by RemoveBufs.</summary>
    [System.NonSerialized] public List<GameObject> bufs = new List<GameObject>();

    public virtual void Awake()
    {
        State = GetComponent<AIState>();
        agent = GetComponent<NavMeshAgent>();
        healthEnemy = GetComponent<HealthEnemy>();
        if (_EnemyMelee == null) _EnemyMelee = GetComponentInChildren<EnemyMeleeBase>();
        if (m_Animator == null) m_Animator = GetComponentInChildren<Animator>();
        if (spriteRenderer == null) spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public virtual void Start()
    {
        basePos = transform.position;
    }

    /// <summary>
    /// Shared per-frame part: a kick stuns until its push has died out (the getUp animation event
    /// may end it sooner), and an enemy whose health is gone dies here.
    /// </summary>
    public virtual void Update()
    {
        if (State.IsStanned && ImpulseForce.magnitude < 0.1f && !State.IfFrost) State.IsStanned = false;
        if (healthEnemy != null && healthEnemy.CurrentHealth <= 0) DoDeath();
    }

    public virtual void LateUpdate()
    {
    }

    public virtual void OnTriggerStay(Collider collider)
    {
    }

    #region Death and reboot

    /// <summary>
    /// Shared part of a death: the spawner is told and the sprite greys out. The room is told by
    /// the subclass.
    /// </summary>
    public virtual void DoDeath()
    {
        if (parentSpawner != null) parentSpawner.spawnedUnitDie();
        if (gameObject.activeInHierarchy) StartCoroutine(ChangeDeathColor());
    }

    public virtual void DoMomentalDeath()
    {
        if (parentSpawner != null) parentSpawner.spawnedUnitDie();
    }

    public virtual IEnumerator ChangeDeathColor()
    {
        if (spriteRenderer == null) yield break;
        float time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime;
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.gray, Time.deltaTime * 3);
            yield return null;
        }
    }

    /// <summary>
    /// Brings a dead enemy back for a room restart: full health, flags reset, agent and body
    /// collider on. Subclasses add their own parts after it.
    /// </summary>
    public virtual void Reboot()
    {
        StopAllCoroutines();
        isDead = false;
        if (State != null)
        {
            State.ToDefaultStates();
            State.isDead = false;
        }
        HealthEnemy health = GetComponent<HealthEnemy>();
        if (health != null) health.CurrentHealth = health.MaxHealth;
        ImpulseForce = Vector3.zero;
        ifKicked = false;
        if (agent != null) agent.enabled = true;
        CapsuleCollider body = GetComponent<CapsuleCollider>();
        if (body != null) body.enabled = true;
        if (m_Animator != null) m_Animator.speed = 1f;
        if (spriteRenderer != null) spriteRenderer.color = Color.white;
    }

    #endregion

    #region Hooks the subclasses fill

    public virtual void GetDemage()
    {
    }

    public virtual void NoDamageReaction()
    {
    }

    /// <summary>Whether a hit shocks this enemy (HealthEnemy asks).</summary>
    public virtual bool CheckReactionOnHit()
    {
        return false;
    }

    public virtual void SwitchStatus(string someStat)
    {
        State.AIStatus = someStat;
    }

    public virtual void AfterAttack()
    {
    }

    public virtual bool checkIfHasStamina(int some)
    {
        return true;
    }

    public virtual void DestBackFromPlayer()
    {
    }

    public virtual void DestOutOfPlayer()
    {
    }

    public virtual void SetCollider(bool someBool)
    {
    }

    public virtual void EndOfJump()
    {
    }

    public virtual void spawnSomeOnJump()
    {
    }

    public virtual void ShieldDown()
    {
    }

    public virtual void ShieldRestore()
    {
    }

    public virtual void spawnedUnitDie()
    {
    }

    #endregion

    #region Movement

    /// <summary>Lunge of an attack step.</summary>
    public virtual void addImpulse(Vector3 someVec)
    {
        ImpulseForce = someVec;
    }

    /// <summary>
    /// Knock-back from a hit, once per attack number; a kick (someKickPower above 0) also stuns.
    /// </summary>
    public virtual void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {
        if (LastHitNum != attackNum) LastHitNum = attackNum;
        else return;
        someVec.y = 0;
        ImpulseForce = someVec;
        ifKicked = someKickPower > 0;
        if (ifKicked) State.IsStanned = true;
    }

    public virtual bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + Random.insideUnitSphere * range;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    /// <summary>True when a wall lies between the player and the point someVec away from it.</summary>
    public bool CheckWall(Vector3 someVec)
    {
        return Physics.Raycast(GetPlayerTransform().position + Vector3.up * 0.2f, someVec, someVec.magnitude, CollisionWallMask);
    }

    /// <summary>The wall point hit by a step of someVec from here, or zero when the step is free.</summary>
    public virtual Vector3 CheckWallInStep(Vector3 someVec)
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, someVec.magnitude, CollisionWallMask))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    /// <summary>The normal of the wall hit by a step of someVec from here, or zero when the step is free.</summary>
    public Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, someVec.magnitude, CollisionWallMask))
        {
            return hit.normal;
        }
        return Vector3.zero;
    }

    /// <summary>Aims _direction at the nearest player, flat on the ground.</summary>
    public void GetDirection()
    {
        _direction = (GetPlayerTransform().position - transform.position).normalized;
        _direction.y = 0;
    }

    /// <summary>
    /// The art faces left at positive x scale, so the melee child is mirrored when moving right.
    /// </summary>
    public virtual void flip()
    {
        if (_direction.x > 0) flipIf(true);
        else if (_direction.x < 0) flipIf(false);
    }

    /// <summary>Faces right when some is true, left otherwise.</summary>
    public virtual void flipIf(bool some)
    {
        Vector3 scale = _EnemyMelee.transform.localScale;
        scale.x = some ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        _EnemyMelee.transform.localScale = scale;
    }

    /// <summary>The nearest player; in co-op the second player counts too.</summary>
    public Transform GetPlayerTransform()
    {
        Transform player = GameManager.Instance.Player.transform;
        PlayerCotroller second = GameManager.Instance.Player_2;
        if (GameManager.Instance.ifCoopMode && second != null
            && (second.transform.position - transform.position).sqrMagnitude < (player.position - transform.position).sqrMagnitude)
        {
            return second.transform;
        }
        return player;
    }

    #endregion

    #region Room, colour, buffs, loot

    /// <summary>The room colour: afterwards only hits of that colour (or colourless ones) count.</summary>
    public void SetHitColorFromRoom(int roomColor)
    {
        bodyColor = roomColor;
    }

    public void RemoveColor()
    {
        bodyColor = -1;
    }

    public void RemoveBufs()
    {
        foreach (GameObject buf in bufs)
        {
            if (buf != null) Destroy(buf);
        }
        bufs.Clear();
        if (healthEnemy != null) healthEnemy.RemoveFrost();
    }

    /// <summary>Runs on dead enemies every frame; nothing in the game's code gives it an effect.</summary>
    public void CheckVampirism()
    {
    }

    public void SetLootChance(float chance)
    {
        LootChance = chance;
    }

    public bool GetIfTerritoryEnemy()
    {
        return ifTerritoryEnemy;
    }

    /// <summary>Enemies the room does not count toward clearing a wave: the territory ones.</summary>
    public bool CheckIfNoEnemyCount()
    {
        return ifTerritoryEnemy;
    }

    #endregion
}
