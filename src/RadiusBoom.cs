/*
 * Places an instant explosion 1.5 units along GameManager's TargetVector plus 0.2 in +Z, with
 * RandomNum rolled in Start. Its trigger damages enemies on CollisionMask with knockback and a hit
 * effect, or, when no enemy is found, usable HitObjects.
 */
using System;
using UnityEngine;

/// <summary>
/// My abilite radius explosion
/// </summary>
public class RadiusBoom : BaseMagic
{
    void Awake()
    {
        // Awake runs during Instantiate, so the offset is applied before any setVelosity call from
        // the spawner.
        transform.position += GameManager.Instance.TargetVector * 1.5f;
        transform.position += Vector3.forward * 0.2f;
    }

    void Start()
    {
        RandomNum = UnityEngine.Random.value;
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        float angle = Vector3.Angle(new Vector3(1, 0, 0), velosity);

        if (velosity.z > 0)
            angle = -angle;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angle, 0);
    }

    /// <summary>
    /// Applyes damage to enemy
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        HealthEnemy healthEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        if (healthEn != null) // если это враг
        {
            EnemyControllerBase enemyContr = collider.gameObject.GetComponent<EnemyControllerBase>();
            if (healthEn.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
                Vector3 enemyDirection = collider.gameObject.transform.position - transform.position;
                float quitPower = KnockBackForce;
                // Push direction is travel plus offset to the enemy, normalized, e.g. velosity
                // (0,0,1) and offset (1,0,0) give (0.71,0,0.71) times KnockBackForce.
                enemyContr.addImpulseFromEnemy((velosity + enemyDirection).normalized * quitPower, RandomNum, 0);
                GameObject HitEffectS = Instantiate(HitEffect, collider.gameObject.transform.position, new Quaternion(0, 0, 0, 0));
            }
            // This return makes the enemy and HitObject branches exclusive.
            return;
        }

        HitObject hitObj = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (hitObj != null && hitObj.ifUsable == true)
        {
            if (hitObj.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
            }
            return;
        }
    }
}
