/*
 * Acts as the hit-point pool for one chain of the gold boss. It filters hits by attack id, and
 * when the chain breaks the boss takes 50 damage through BreakOneChain.
 */
using UnityEngine;

public class ChainHealth : HitObject,CanTakeDamage
{
	int nowHP;
	public int maxHP = 100;
	public GameObject DamageNumber; 
	public BossControllerBase bossBase;

	public float LastHitObject{ get; set;}
	// Use this for initialization
	void Start () {
		nowHP = maxHP;
	}

    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber= false)
    {
        return false;
    }

	public override bool TakeDamage(int damage, float attackNum,float _stanTime, int someIntColor,bool ifFrost = false)
	{
		if(!ifUsable)
		{
			return false;
		}

		if(nowHP == 0)
		{
			return false;
		}
		// A repeated attackNum is rejected, so a single attack cannot hit the chain twice.
		if(LastHitObject != attackNum)
		{
			LastHitObject = attackNum;
		}else
		{
			return false;
		}
		nowHP -= damage;
		AddDamageNumbers(damage);

		// At zero the chain becomes unusable and reports the break to bossBase, which must be a
		// GoldTronController or the cast throws.
		if(nowHP <= 0)
		{
			ifUsable = false;
			nowHP = 0;
			((GoldTronController)bossBase).BreakOneChain();
		}

		return true;
	}

	public void AddDamageNumbers(int damage)
	{
		if(damage == 0)
		{
			return;
		}
		GameObject thisObject =  (GameObject)Instantiate(DamageNumber,transform.position + new Vector3(0,0,0.5f), new Quaternion(0,0,0,0));
		thisObject.SendMessage("SetNumber",damage);
	}

	public void TurnON()
	{
		ifUsable = true;
		nowHP = maxHP;
	}
}
