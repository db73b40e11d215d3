/*
 * Trap switched through UseIt, which GroundButton calls. UseIt(true) only sets the animator's
 * ifOpen flag; the collider and nav obstacle are enabled later, when an animation event calls
 * DoSomeAnimaEvent. While on, players entering on a masked layer take DamagePlayer with knockback
 * 50 times KnockBackForce. Enemies take Damage with knockback KnockBackForce and spawn HitEffect.
 */
using UnityEngine;
using UnityEngine.AI;

public class GroundPeak : MonoBehaviour
{
    public Animator anima;
    private bool ifOn;
    private float stayONTimer;
    public float timeToStayON = 1;
    public LayerMask CollisionMask;
    public int Damage;
    public int DamagePlayer;
    BoxCollider boxCollider;
    NavMeshObstacle navMeshObstacle;
    private float RandomNum;
    public GameObject HitEffect;

    public float ShockTime = 0.1f;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    public Vector3 velosity = Vector3.zero;

    public void UseIt(bool someIfOn)
    {
        ifOn = someIfOn;
        anima.SetBool("ifOpen", ifOn);
        // Only switching off is immediate. Between UseIt(true) and the animation event the trap is
        // flagged on, but its collider is disabled.
        if (ifOn == false)
        {
            boxCollider.enabled = ifOn;
            navMeshObstacle.enabled = ifOn;
        }
    }

    void Update()
    {
    }

    public void DoSomeAnimaEvent(string someStr)
    {
        boxCollider.enabled = true;
        navMeshObstacle.enabled = true;
    }

    void Awake()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();
        anima.Update(0.5f);
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (ifOn == false)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        HealthPlayer hdp = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (hdp != null)
        {
            PlayerCotroller pc = collider.gameObject.GetComponent<PlayerCotroller>();
            RandomNum = Random.value;
            if (hdp.TakeDamage(DamagePlayer, RandomNum, ShockTime, -1, false))
            {
                // With the player at offset (3,0,4), the direction is (0.6,0,0.8). Scaled by 0.5 ×
                // 50, that gives an impulse of (15,0,20).
                velosity = (pc.transform.position - transform.position).normalized;
                velosity.y = 0;
                pc.addImpulseFromEnemy(velosity * KnockBackForce * 50, RandomNum);
            }
        }
        // An object with both HealthPlayer and HealthEnemy takes both hits.
        HealthEnemy hData = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (hData != null)
        {
            EnemyControllerBase ec = collider.gameObject.GetComponent<EnemyControllerBase>();
            RandomNum = Random.value;
            if (hData.TakeDamage(Damage, RandomNum, ShockTime, -1, false))
            {
                velosity = (hData.transform.position - transform.position).normalized;
                velosity.y = 0;
                ec.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum, 0f);
                GameObject effShoot = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, transform.rotation);
            }
        }
    }
}
