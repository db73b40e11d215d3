/// <summary>
/// Anything a hit can reach (the player, hit objects, enemies); found with
/// GetComponent(typeof(CanTakeDamage)).
/// </summary>
public interface CanTakeDamage
{
    bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false);
}
