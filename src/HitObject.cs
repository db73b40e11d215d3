using UnityEngine;

/// <summary>
/// Base of the objects that weapons can hit (switches, columns, boss parts, harpoon targets).
/// Hits count only while ifUsable. Each subclass decides what a hit does.
/// </summary>
public class HitObject : MonoBehaviour, CanTakeDamage
{
    public bool ifUsable = true;
    protected Animator anima;

    // The subclasses that animate define no OnEnable, so their animator is found here.
    void OnEnable()
    {
        anima = GetComponentInChildren<Animator>();
    }

    public virtual bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        return false;
    }

    public virtual bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }
}
