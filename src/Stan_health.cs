/*
 * Takes hits for a boss and forwards each accepted one as a single point to bossBase.GetDamage. It
 * also spawns a damage number showing the raw damage. A hit counts only while ifUsable is set,
 * nowHP is above zero and attackNum differs from the last accepted one. After maxHP such hits it
 * disables itself until TurnON refills it.
 */
using UnityEngine;

public class Stan_health : HitObject, CanTakeDamage
{
    public GameObject DamageNumber;

    public int maxHP = 5;
    int nowHP;

    public BossControllerBase bossBase;

    public float LastHitObject { get; set; }

    void Start()
    {
        nowHP = maxHP;
    }

    /// <summary>
    /// Background hits never count.
    /// </summary>
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!ifUsable)
            return false;

        if (nowHP == 0)
            return false;

        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        nowHP -= 1;
        AddDamageNumbers(damage);

        bossBase.GetDamage(1);

        if (nowHP <= 0)
        {
            ifUsable = false;
            nowHP = 0;
        }

        return true;
    }

    public void AddDamageNumbers(int damage)
    {
        // A zero amount spawns no number, although the hit still counts against nowHP.
        if (damage == 0)
        {
            return;
        }
        GameObject dn = Instantiate(this.DamageNumber, transform.position + new Vector3(0, 0, 0.5f), new Quaternion(0, 0, 0, 0));
        dn.SendMessage("SetNumber", damage);
    }

    public void TurnON()
    {
        ifUsable = true;
        nowHP = maxHP;
    }
}
