/*
 * Gravity zone that plays a sound on Start and lives for EndTimer. It then turns its collider off
 * and is removed 0.3 seconds later. Its Update, setVelosity and RotateBullet do nothing. Each
 * enemy it damages is pushed along the flat direction from the zone centre to the enemy.
 */
using UnityEngine;
using System.Collections;

public class GraviOnGround : BaseMagic
{
    public bool ifBig;
    public float EndTimer = 1f;
    public float CollideAfter = 0f;
    public float CollideEndAfter = 1f;
    float rundomNumTimer = 0.1f;
    bool ifBoom = true;
    public Collider boxCollider { get; set; }
    // Use this for initialization
    virtual public void Start()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<Collider>();
        SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", transform.position);
        StartCoroutine(WaitForRemoveObj());
    }
    override public void Update()
    {
    }

    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        boxCollider.enabled = false;
        Destroy(gameObject, 0.3f);
    }
    IEnumerator WaitForStopCollide()
    {
        yield return new WaitForSeconds(CollideEndAfter);
        boxCollider.enabled = false;
        ifBoom = false;
    }
    override public void setVelosity(Vector3 someVec)
    {
    }
    public override void RotateBullet()
    {

    }
    override public void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthEnemy healthEnemyScript = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEnemyScript != null)
        {
            if (healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
                velosity = (collider.transform.position - transform.position).normalized;
                // Y is zeroed so the push stays horizontal; the vector is normalized again at the
                // addImpulseFromEnemy call.
                velosity = new Vector3(velosity.x, 0, velosity.z);
                EnemyControllerBase enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();
                // Without ifBig, the full KnockBackForce applies at any distance.
                float myForce = KnockBackForce;
                if (ifBig)
                {
                    Vector3 normalforEnemyKnock = collider.gameObject.transform.position - transform.position;
                    if (KnockBackForce < 0)
                    {
                        // A negative force pulls harder the farther out the enemy is; for example,
                        // zone width 4, distance 2 and force -1 give -0.5.
                        myForce = (normalforEnemyKnock.magnitude / boxCollider.bounds.size.x) * KnockBackForce;
                    }
                    if (KnockBackForce > 0)
                    {
                        // A positive force weakens toward the edge; for example, width 4, distance
                        // 1 and force 2 give (1 - 0.25) × 2 = 1.5.
                        myForce = (1f - normalforEnemyKnock.magnitude / boxCollider.bounds.size.x) * KnockBackForce;
                    }
                }
                enemyController.addImpulseFromEnemy(velosity.normalized * myForce, RandomNum);
            }
        }
    }
}
