/*
 * Damage zone for masked layers. A player hit that TakeDamageBg accepts starts a 0.5 s cooldown.
 * When the cooldown ends, Update checks whether player one, and player two in coop mode, is still
 * inside the collider bounds, and hits again. Standing in the zone is therefore hit at 0.5 s
 * intervals. Enemies that take the hit get the optional buff. A CherWeapon with colorNum 1
 * switches the nav obstacle off for 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GroundGorelka : MonoBehaviour
{
    private bool ifOn;
    public LayerMask CollisionMask;
    public int Damage;
    Collider boxCollider;
    NavMeshObstacle navMeshObstacle;
    private float RandomNum;
    public GameObject HitEffect;
    public GameObject buff;

    /// <summary>
    /// While set, OnTriggerEnter skips players and Update runs fireTimer down.
    /// </summary>
    private bool ifCalldownAfterPlayerHit = false;
    public float ShockTime = 0.1f;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    public Vector3 velosity = Vector3.zero;

    private float fireTime = 0.5f;
    private float fireTimer = 0.5f;

    void Awake()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<Collider>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();
    }

    /// <summary>
    /// Switches the vent's collider and obstacle on or off.
    /// </summary>
    public void UseIt(bool someIfOn)
    {
        ifOn = someIfOn;
        boxCollider.enabled = ifOn;
        navMeshObstacle.enabled = ifOn;
    }

	private IEnumerator disableObtacleForTime()
	{
		navMeshObstacle.enabled = false;
		yield return new WaitForSeconds(0.5f);
		navMeshObstacle.enabled = true;
	}

    void Update()
    {
        if (ifCalldownAfterPlayerHit == true)
        {
            fireTimer -= Time.deltaTime;
            if (fireTimer < 0)
            {
                ifCalldownAfterPlayerHit = false;
                // Tests the player's pivot point against the axis-aligned bounds, so a player only
                // partly inside may not count.
                if (boxCollider.bounds.Contains(GameManager.Instance.Player.transform.position))
                {
                    // Each landed hit restarts the cooldown through DoFireToPlayer. If no player
                    // is inside, damage waits for a new OnTriggerEnter.
                    DoFireToPlayer(GameManager.Instance.Player._HealthPlayer);
                }
                if (GameManager.Instance.ifCoopMode == true)
                {
                    if (boxCollider.bounds.Contains(GameManager.Instance.Player_2.transform.position))
                    {
                        DoFireToPlayer(GameManager.Instance.Player_2._HealthPlayer);
                    }
                }
            }
        }
    }

    private void DoFireToPlayer(HealthPlayer takeDamagePlayer) //наносим урон игроку
    {
        if (takeDamagePlayer != null)
        {
            RandomNum = Random.value;
            // The cooldown starts only when TakeDamageBg returns true, so a rejected hit leaves
            // the zone ready for the next entry.
            if (takeDamagePlayer.TakeDamageBg(Damage, RandomNum, false))
            {
                fireTimer = fireTime;
                ifCalldownAfterPlayerHit = true;
            }
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        if (ifCalldownAfterPlayerHit == false)
        {
            // Non-players yield null, which DoFireToPlayer ignores, so enemies go on to the checks
            // below.
            DoFireToPlayer((HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer)));
        }
        
        HealthEnemy hData = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (hData != null)
        {
            RandomNum = Random.value;
            if (hData.TakeDamageBg(Damage, RandomNum, false))
            {
                if (buff != null)
                {
                    hData.AddBuff(buff);
                }
            }
            return;
        }

        CherWeapon chw = (CherWeapon)collider.gameObject.GetComponent(typeof(CherWeapon));
        if (chw != null)
        {
            if (chw.colorNum == 1)
            {
				Debug.Log("garpun");
				StartCoroutine (disableObtacleForTime ());
            }
        }
    }
}
