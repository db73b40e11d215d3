using UnityEngine;

/// <summary>
/// Health of an enemy, on the same object as its EnemyControllerBase and AIState. A hit that
/// counts lowers the health, shows a number, shocks (for _stanTime) or freezes the enemy and calls
/// the controller's GetDemage; at zero it runs the ActionAfter components and the controller's
/// DoDeath. The weapon applies the knock-back itself when TakeDamage returns true.
/// </summary>
public class HealthEnemy : MonoBehaviour, CanTakeDamage
{
    public int MaxHealth = 100;
    public int CurrentHealth;
    /// <summary>Prefab that receives SendMessage("SetNumber", damage), e.g. a DamageNumber.</summary>
    public GameObject DamageNumber;
    /// <summary>Effect shown on the enemy while frozen.</summary>
    public GameObject frostEffect;
    public float frostTime = 3f;
    /// <summary>While above zero, hits do not shock the enemy.</summary>
    public float CantThinkPowerTime;

    public EnemyControllerBase _AIcontroller;
    public GameObject frostEffectOnMe;
    public float LastHitObject;

    float lastBgHit;
    float shockTimer;
    float frostTimer;

    void Awake()
    {
        _AIcontroller = GetComponent<EnemyControllerBase>();
        CurrentHealth = MaxHealth;
    }

    public virtual void Update()
    {
        if (CantThinkPowerTime > 0) CantThinkPowerTime -= Time.deltaTime;
        if (frostTimer > 0)
        {
            frostTimer -= Time.deltaTime;
            if (frostTimer <= 0) RemoveFrost();
        }
        if (shockTimer > 0)
        {
            shockTimer -= Time.deltaTime;
            if (shockTimer <= 0 && !_AIcontroller.State.IfFrost) _AIcontroller.State.IsShocked = false;
        }
    }

    /// <summary>
    /// A negative damage is a critical hit (sent negative by the player's weapon) and counts as
    /// its size; the number shown keeps the sign. One attack number counts once.
    /// </summary>
    public virtual bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor = -1, bool ifFrost = false)
    {
        AIState state = _AIcontroller.State;
        if (!state.IsSpawned) return false;
        if (CurrentHealth == 0) return false;
        if (LastHitObject != attackNum) LastHitObject = attackNum;
        else return false;
        if (state.ifImmortal || !CheckColor(someIntColor))
        {
            _AIcontroller.NoDamageReaction();
            return false;
        }

        CurrentHealth -= Mathf.Abs(damage);
        AddDamageNumbers(damage);
        if (CurrentHealth <= 0)
        {
            Die();
            return true;
        }
        if (ifFrost) Freeze();
        if (_stanTime > 0 && CantThinkPowerTime <= 0 && _AIcontroller.CheckReactionOnHit())
        {
            state.IsShocked = true;
            shockTimer = Mathf.Max(shockTimer, _stanTime);
        }
        _AIcontroller.GetDemage();
        return true;
    }

    /// <summary>
    /// Damage from burning or freezing ground: no colour rule, no reaction, a number only when
    /// asked. Returns whether it counted (the caller then adds its buff).
    /// </summary>
    public bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        if (!_AIcontroller.State.IsSpawned) return false;
        if (CurrentHealth == 0) return false;
        if (_AIcontroller.State.ifImmortal) return false;
        if (lastBgHit != attackNum) lastBgHit = attackNum;
        else return false;

        CurrentHealth -= damage;
        if (ifShowNumber) AddDamageNumbers(damage);
        if (CurrentHealth <= 0) Die();
        return true;
    }

    /// <summary>
    /// The room colour rule: a shielded enemy needs its shield colour, any other its body colour
    /// (-1 = any); colourless hits (-1: traps, bombs) always count.
    /// </summary>
    bool CheckColor(int someIntColor)
    {
        int needColor = _AIcontroller.bodyColor;
        if (_AIcontroller.ifShieldEnemy && _AIcontroller.State.ifInShield) needColor = _AIcontroller.shieldColor;
        return someIntColor == -1 || needColor == -1 || someIntColor == needColor;
    }

    void Die()
    {
        CurrentHealth = 0;
        RemoveFrost();
        ActionAfterDeath();
        _AIcontroller.DoDeath();
    }

    void Freeze()
    {
        _AIcontroller.State.IfFrost = true;
        _AIcontroller.State.IsShocked = true;
        frostTimer = frostTime;
        shockTimer = Mathf.Max(shockTimer, frostTime);
        if (frostEffect != null && frostEffectOnMe == null)
        {
            frostEffectOnMe = Instantiate(frostEffect, transform.position, transform.rotation, transform);
        }
    }

    public void RemoveFrost()
    {
        _AIcontroller.State.IfFrost = false;
        frostTimer = 0;
        if (frostEffectOnMe != null) Destroy(frostEffectOnMe);
        frostEffectOnMe = null;
    }

    /// <summary>Runs every ActionAfter on this object (loot, pieces, doors...).</summary>
    public void ActionAfterDeath()
    {
        foreach (ActionAfter action in GetComponents<ActionAfter>())
        {
            action.DoIt();
        }
    }

    /// <summary>Attaches a buff effect (burning...) to the enemy, one of each kind at a time.</summary>
    public void AddBuff(GameObject buff)
    {
        foreach (GameObject had in _AIcontroller.bufs)
        {
            if (had != null && had.name == buff.name + "(Clone)") return;
        }
        _AIcontroller.bufs.Add(Instantiate(buff, transform.position, transform.rotation, transform));
    }

    public void AddDamageNumbers(int damage)
    {
        if (DamageNumber == null) return;
        GameObject number = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), new Quaternion(0, 0, 0, 0));
        number.SendMessage("SetNumber", damage);
    }
}
