/*
 * Makes the bull damageable only while it is stunned against a wall, and only once per attack id;
 * its per-frame Update does nothing.
 */
using UnityEngine;

public class BullHealthEnemy : HealthEnemy
{
    public override void Update()
    {
    }


    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!_AIcontroller.State.IsSpawned) { return false; }
        if (CurrentHealth == 0) { return false; }
        if (_AIcontroller.State.ifImmortal) { return false; }
        // The attack id is stored before the stun check, so a hit that lands outside WallStanned
        // still uses up that id.
        if (LastHitObject != attackNum)
        {
            LastHitObject = attackNum;
        }
        else
        {
            return false;
        }
        if (_AIcontroller.State.AIStatus != "WallStanned") { return false; }

        // The absolute value is taken, so negative damage values also reduce health.
        CurrentHealth -= Mathf.Abs(damage);
        if (CurrentHealth <= 0)
        {
            if (frostEffectOnMe != null) Destroy(frostEffectOnMe);
            CurrentHealth = 0;
            RemoveFrost();
            ActionAfterDeath();
            _AIcontroller.DoDeath();
            return true;
        }
        else
        { _AIcontroller.GetDemage(); }
        return true;
    }



}
