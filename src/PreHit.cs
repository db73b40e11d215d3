/*
 * Creates a short-lived hit zone placed 2 units ahead along its direction and turned to face it,
 * destroyed when lifeTime runs out. Any collider on CollisionMask gets Damage passed to its
 * HealthEnemy and, if usable, to its HitObject.
 */
using UnityEngine;

/// <summary>
/// My abilite stp
/// </summary>
public class PreHit : BaseMagic
{
    public float lifeTime = 0.5f;

    void Awake()
    {
    }


    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;

        // The offset is applied on each call, so two calls would move the zone 4 units.
        transform.position += velosity * 2f;

        RotateBullet();
    }

    public override void RotateBullet()
    {
        // Negating the unsigned angle for positive z makes local +X point along velosity.
        float angle = Vector3.Angle(new Vector3(1, 0, 0), velosity);

        if (velosity.z > 0)
            angle = -angle;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angle, 0);
    }

    public override void Update()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            Destroy(this.gameObject);
        }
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
            if (healthEn.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
            }
        }

        // Not exclusive with the enemy branch, so a collider with both components is damaged
        // twice.
        HitObject hitObj = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (hitObj != null && hitObj.ifUsable == true)
        {
            if (hitObj.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
            }
        }
    }
}
