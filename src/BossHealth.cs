/*
 * Filters hits on a boss part and forwards the damage that gets through to bossBase.GetDamage,
 * with a popup. TakeDamage drops hits while unusable and repeat hits with the same attackNum. In
 * only-pika mode it drops every value except -100, which becomes pikaDamage.
 */
using UnityEngine;


public class BossHealth : HitObject, CanTakeDamage
{
    #region VARIABLES

    public GameObject DamageNumber;


    public BossControllerBase bossBase;

    public bool ifTakeOnlyPikaDamage;
    public int pikaDamage;
    

    #region QUICK TIE

    /// <summary>
    /// Holds the attackNum of the last accepted hit. Only the latest is kept, so hits A, B, A all
    /// count.
    /// </summary>
    public float LastHitObject { get; set; }

    #endregion

    #endregion

    /// <summary>
    /// Background damage is always refused.
    /// </summary>
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }


    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false) 
    {
         if (!ifUsable) return false;


        if (ifTakeOnlyPikaDamage)
        {
            // In this mode only the damage value -100 is accepted, and it is replaced with
            // pikaDamage.
            if (damage == -100)
            {
                damage = pikaDamage;
            }
            else
            {
                return false;
            }
        }

        #region quick tie

        if (LastHitObject != attackNum)
        {
            LastHitObject = attackNum;
        }
        else
        {
            return false;
        }

        #endregion



      


        AddDamageNumbers(damage);

        bossBase.GetDamage(damage);

        return true;
        
    }

    #region Popups

    public void AddDamageNumbers(int damage)
    {
        if (damage == 0) return;

        // The popup spawns 0.5 units along z from the part and receives the amount through
        // SendMessage.
        GameObject _cn = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), Quaternion.identity) as GameObject;

        _cn.SendMessage("SetNumber", damage);
    }

    #endregion
}
