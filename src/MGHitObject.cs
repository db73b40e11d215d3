/*
 * The base for minigame hit targets. It carries the owning zone and the index the zone assigned,
 * and by default it ignores both kinds of damage.
 */
using UnityEngine;

public class MGHitObject : HitObject, CanTakeDamage
{
    /// <summary>
    /// Set by the owning zone in its Start. MGColonna calls HitFromObject on it, passing
    /// mgObjectNum.
    /// </summary>
    public MGZoneBase mgZone { get; set; }
	public int mgObjectNum {get; set; }
	
    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        return false;
    }
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }
}
