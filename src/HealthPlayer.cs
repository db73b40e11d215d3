using UnityEngine;

/// <summary>
/// The player's side of damage and healing; the health itself is GameManager.healthNow (shared by
/// both players in co-op). Normal mode (not ifHardMode) halves every damage.
/// </summary>
public class HealthPlayer : MonoBehaviour, CanTakeDamage
{
    PlayerCotroller _controller;
    // The attack that hit last: one attack (one attackNum) hurts only once.
    float lastAttackNum = -1;
    float demageTimer;

    void Awake()
    {
        _controller = GetComponent<PlayerCotroller>();
    }

    void Update()
    {
        if (demageTimer > 0)
        {
            demageTimer -= Time.deltaTime;
            _controller.BehaviorState.IsGettingDemage = demageTimer > 0;
        }
    }

    /// <summary>
    /// A hit: refused while dead, dashing, still getting damage from the last hit, or for the
    /// same attack again. An accepted hit stuns for _stanTime.
    /// </summary>
    public bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor = 0, bool ifFrost = false)
    {
        CharacterBehaviorState state = _controller.BehaviorState;
        if (state.IsDead || state.Dashing || state.IsGettingDemage || attackNum == lastAttackNum)
        {
            return false;
        }
        lastAttackNum = attackNum;

        state.IsGettingDemage = true;
        demageTimer = _controller.BehaviorParameters.GettingDemageTimer;
        _controller.Stan(_stanTime);
        _controller.m_Animator.SetTrigger("Hit");
        MinusHP(damage);
        return true;
    }

    /// <summary>
    /// Background damage (fire, lava): no stun; refused while dead, dashing, or for the same
    /// attack again.
    /// </summary>
    public bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        CharacterBehaviorState state = _controller.BehaviorState;
        if (state.IsDead || state.Dashing || attackNum == lastAttackNum)
        {
            return false;
        }
        lastAttackNum = attackNum;
        MinusHP(damage);
        return true;
    }

    public void TakeDamageBgAnyway(int damage, float attackNum)
    {
        if (_controller.BehaviorState.IsDead)
        {
            return;
        }
        lastAttackNum = attackNum;
        MinusHP(damage);
    }

    void MinusHP(int damage)
    {
        if (!GameManager.Instance.ifHardMode)
        {
            damage /= 2;
        }
        GameManager.Instance.healthNow -= damage;
        if (GameManager.Instance.healthNow <= 0)
        {
            GameManager.Instance.healthNow = 0;
            _controller.BehaviorState.IsDead = true;
            _controller.m_Animator.SetBool("Dead", true);
            GameManager.Instance.DoDeath();
        }
    }

    /// <summary>
    /// Caught in a trap: no walking for clueTime, attacks still allowed.
    /// </summary>
    public void ClueMe(float clueTime)
    {
        _controller.BehaviorState.IsClue = true;
        _controller.BehaviorState.clueTimer = clueTime;
        _controller.BehaviorState.CanMoveFreely = false;
        _controller.Move(Vector3.zero);
    }

    public void AddHP(int hp)
    {
        GameManager.Instance.healthNow += hp;
        UpdateHp();
    }

    public void AddAllHP()
    {
        GameManager.Instance.healthNow = GameManager.Instance.GetMaxHeath();
    }

    /// <summary>
    /// Keeps health within the maximum (which upgrades change).
    /// </summary>
    public void UpdateHp()
    {
        GameManager.Instance.healthNow = Mathf.Min(GameManager.Instance.healthNow, GameManager.Instance.GetMaxHeath());
    }

    /// <summary>
    /// Both players share GameManager's health, so a co-op game starts with it full.
    /// </summary>
    public void StartCoopHP(bool someBool)
    {
        if (someBool)
        {
            AddAllHP();
        }
    }
}
