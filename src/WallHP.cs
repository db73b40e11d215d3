using UnityEngine;

/// <summary>
/// Breakable wall or obstacle: hits lower its health, at zero its ActionAfter components run
/// (e.g. DisableAfterDeath opens the way); Reboot restores it for a room restart.
/// </summary>
public class WallHP : MonoBehaviour
{
    public int MaxHealth = 50;
    public int CurrentHealth;
    public float LastHitObject;

    void Awake()
    {
        CurrentHealth = MaxHealth;
    }

    /// <summary>One attack number counts once; a broken wall takes no more hits.</summary>
    public bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor = -1, bool ifFrost = false)
    {
        if (CurrentHealth == 0) return false;
        if (LastHitObject != attackNum) LastHitObject = attackNum;
        else return false;

        CurrentHealth -= Mathf.Abs(damage);
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
            foreach (ActionAfter action in GetComponents<ActionAfter>())
            {
                action.DoIt();
            }
        }
        return true;
    }

    public void Reboot()
    {
        CurrentHealth = MaxHealth;
        foreach (ActionAfterDeath action in GetComponents<ActionAfterDeath>())
        {
            action.Reboot();
        }
    }
}
