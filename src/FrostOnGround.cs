/*
 * Frost patch on the ground. It keeps Frost's fields but follows FireOnGround's flow: the collider
 * pulses off every 0.3 seconds with a fresh RandomNum. After EndTimer it stops its collider,
 * Update and particles, and it is removed 0.7 seconds later. Enemies get an optional one-time
 * direct hit with colorNum 2, then background damage and an optional buff. Usable HitObjects take
 * normal damage and show HitEffect if one is set.
 */
using UnityEngine;
using System.Collections;

public class FrostOnGround : Frost
{
    public bool ifDoFirstDamage;
    float rundomNumTimer = 0.3f;
    public override void Awake()
    {

    }
    override public void Start()
    {
        RandomNum = Random.value;
        // Takes any Collider and leaves it enabled, unlike Frost's Start, which asks for a
        // BoxCollider and disables it.
        boxCollider = GetComponent<Collider>();
        StartCoroutine(WaitForRemoveObj());
    }
    override public void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }
    override public void RotateBullet()
    {
        float angleBullet = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        if (velosity.z > 0)
        {
            angleBullet = -angleBullet;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angleBullet, 0);
    }
    /// <summary>
    /// Replaces Frost's one-time collision window, so CollideAfter and CollideEndAfter play no part
    /// here.
    /// </summary>
    override public void Update()
    {
        rundomNumTimer -= Time.deltaTime;
        if (rundomNumTimer < 0)
        {
            rundomNumTimer = 0.3f;
            RandomNum = Random.value;
            boxCollider.enabled = false;
        }
        else
        {
            boxCollider.enabled = true;
        }
    }
    /// <summary>
    /// Declared here, so Start runs this version, which fades particles instead of destroying the
    /// object at once.
    /// </summary>
    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        boxCollider.enabled = false;
        enabled = false;
        foreach (ParticleSystem particlesys in GetComponentsInChildren<ParticleSystem>())
        {
            ParticleSystem.EmissionModule curEmision = particlesys.emission;
            curEmision.enabled = false;
        }
        Destroy(gameObject, 0.7f);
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
            // Cleared after the first enemy takes a direct hit, provided Damage is above 0.
            if (ifDoFirstDamage)
            {
                if (Damage > 0)
                {
                    healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, 2);
                    ifDoFirstDamage = false;
                }
            }
            if (healthEnemyScript.TakeDamageBg(Damage, RandomNum))
            {
                if (buff != null)
                    healthEnemyScript.AddBuff(buff);
            }
            // Returning here means an object that has both HealthEnemy and HitObject is handled
            // only as an enemy.
            return;
        }

        HitObject healthObjectScript = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (healthObjectScript != null)
        {
            if (healthObjectScript.ifUsable)
            {
                if (healthObjectScript.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
                {
                    if (HitEffect != null)
                        Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up, new Quaternion(0, 1, 0, Random.Range(0f,3.14f)));
                }
                return;
            }
        }
    }
}
