/*
 * Takes hit points off a pool, shows a floating number for each hit, and turns itself off at zero
 * until TurnON refills it.
 */
using UnityEngine;

public class BossBaby_health : HitObject,CanTakeDamage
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

    /// <summary>
    /// Background damage is never accepted.
    /// </summary>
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
		// A repeated attackNum is rejected, so one attack registers only once; for example, with
		// two calls in a row that both pass attackNum 3, the second returns false.
		if(LastHitObject != attackNum)
		{
			LastHitObject = attackNum;
		}else
		{
			return false;
		}
		nowHP -= damage;
		AddDamageNumbers(damage);

		if(nowHP <= 0)
		{
			ifUsable = false;
			nowHP = 0;
		}

		return true;
	}

	public void AddDamageNumbers(int damage)
	{
		if(damage == 0)
		{
			return;
		}
		GameObject thisObject =  (GameObject)Instantiate(DamageNumber,transform.position + new Vector3(0,0,0.5f), Quaternion.identity);
		thisObject.SendMessage("SetNumber",damage);

	}

	public void TurnON()
	{
		ifUsable = true;
		nowHP = maxHP;
	}
}
