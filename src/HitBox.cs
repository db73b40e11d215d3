/*
 * Deals damage through trigger contacts only between StartHit and EndHit, to colliders on a
 * CollisionMask layer that carry HealthPlayer or HealthEnemy, each with its own damage value.
 * StartHit rolls one random number per swing and passes it to every TakeDamage and impulse call
 * until the next StartHit. When TakeDamage returns true, the target is pushed with x forced to the
 * toRight direction, y zeroed and z bent away from the hit box.
 */
using UnityEngine;
using System;

public class HitBox : MonoBehaviour
{
    public int toRight { get; set; }
    public LayerMask CollisionMask;
    public BoxCollider boxCollider;
    private float RandomNum;
    public int Damage;
    public int DamageToEnemy;
    private bool ifEnable;
    public GameObject HitEffect;
    public float ShockTime = 0.1f;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    public Vector3 velosity = Vector3.zero;

    [Space(5f)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;




    public void StartHit()
    {
        RandomNum = UnityEngine.Random.value;
        ifEnable = true;
    }
    public void EndHit()
    {
        ifEnable = false;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (!ifEnable)
        {
            return;
        }

        // Tests the collider's layer bit against the mask: an object on layer 8 passes only if bit
        // 1 << 8 is set.
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }

        HealthPlayer target = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (target != null)
        {
            PlayerCotroller targetHero = collider.gameObject.GetComponent<PlayerCotroller>();

            if (target.TakeDamage(Damage, RandomNum, ShockTime))
            {
                velosity = (targetHero.transform.position - this.transform.position).normalized;
                // Example with toRight 1: direction (-0.6, 0, 0.8) plus (0, 0, 0.6) gives (-0.6,
                // 0, 1.4), which normalizes to about (-0.39, 0, 0.92). The next line then makes x
                // +0.39.
                velosity = (velosity + new Vector3(0, 0, 0.6f * Mathf.Sign(velosity.z))).normalized;
                velosity.x = Mathf.Abs(velosity.x) * toRight;
                velosity.y = 0;
                // The player's impulse gets an extra factor of 50 that the enemy branch below does
                // not apply.
                targetHero.addImpulseFromEnemy(velosity * KnockBackForce * 50f, RandomNum);
            }
        }

        HealthEnemy targetEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (targetEn != null)
        {
            EnemyControllerBase targetHeroEn = collider.gameObject.GetComponent<EnemyControllerBase>();

            if (targetEn.TakeDamage(DamageToEnemy, RandomNum, ShockTime))
            {
                velosity = (targetEn.transform.position - this.transform.position).normalized;
                velosity = (velosity + new Vector3(0, 0, 0.6f * Mathf.Sign(velosity.z))).normalized;
                velosity.x = Mathf.Abs(velosity.x) * toRight;
                velosity.y = 0;
                targetHeroEn.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum);
            }
        }
    }
}
