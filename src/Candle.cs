using UnityEngine;

/// <summary>
/// A candle of the baby boss's room: the boss's scream lights it (BossCandles.BurnAll), a hit puts
/// it out.
/// </summary>
public class Candle : MonoBehaviour, CanTakeDamage
{
    public bool ifOn;

    public void TurnOn(bool someBool)
    {
        ifOn = someBool;
    }

    public bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        TurnOn(false);
        return true;
    }
}
