/*
 * Spawns a timed attack that turns toward its direction and starts harmless. After CollideAfter
 * seconds it enables its box trigger for CollideEndAfter seconds, and EndTimer seconds after Start
 * it destroys itself. Start plays a sound, rolls RandomNum once and disables the collider. Update
 * counts down and opens the hit window, and a coroutine closes it again. While the trigger is on,
 * OnTriggerEnter damages and knocks back enemies on the collision mask and also damages usable
 * HitObjects.
 */
using System;
using UnityEngine;

/// <summary>
/// My abilite mezl
/// </summary>
public class FireLine : BaseMagic
{
    public float CollideAfter = 0f;
    public float frostPower = 2.2f;

    /// <summary>
    /// Stays true until the hit window closes, after which Update does nothing, so the collider is
    /// enabled at most once.
    /// </summary>
    private bool ifBoom = true;

    private BoxCollider boxCollider;

    public float CollideEndAfter = 1f;
    public float EndTimer = 1f;

    void Awake()
    {

    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;

        RotateBullet();
    }

    public override void RotateBullet()
    {
        // Vector3.Angle gives an unsigned 0..180 angle from +X; negating it for positive z makes
        // local +X face velosity, e.g. velosity (0,0,1) gives 90, becomes -90, and turning +X by
        // -90 around Y yields +Z.
        float angle = Vector3.Angle(new Vector3(1, 0, 0), velosity);

        if (velosity.z > 0)
            angle = -angle;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angle, 0);
    }

    private void Start()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", gameObject.transform.position);

        StartCoroutine(WaitForRemoveObj());
    }

    public override void Update()
    {
        if (ifBoom == true)
        {
            CollideAfter -= Time.deltaTime;
            if (CollideAfter < 0)
            {
                // Without this early return the stop coroutine would be started again on every
                // frame of the open window.
                if (boxCollider.enabled == true)
                    return;
                boxCollider.enabled = true;
                StartCoroutine(WaitForStopCollide());
            }
        }
    }


    private System.Collections.IEnumerator WaitForRemoveObj()
    {
        // Counted from Start, so the lifetime is EndTimer no matter where the hit window is.
        yield return new WaitForSeconds(EndTimer);
        Destroy(gameObject);
    }

    private System.Collections.IEnumerator WaitForStopCollide()
    {
        yield return new WaitForSeconds(CollideEndAfter);
        boxCollider.enabled = false;
        ifBoom = false;
    }

    /// <summary>
    /// Applyes damage to enemy
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        HealthEnemy healthEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
       
        if (healthEn != null) // если це враг
        {
            EnemyControllerBase enemyContr = collider.gameObject.GetComponent<EnemyControllerBase>();

            // Knockback and effect only follow an accepted hit; the push adds travel direction to
            // the offset toward the enemy, e.g. velosity (1,0,0) and offset (0,0,1) give
            // (0.71,0,0.71) times KnockBackForce.
            if (healthEn.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
                Vector3 enemyDirection = collider.gameObject.transform.position - transform.position;
                float quitPower = KnockBackForce;
                enemyContr.addImpulseFromEnemy((velosity + enemyDirection).normalized * quitPower, RandomNum,0);
                GameObject HitEffectS = Instantiate(HitEffect, new Vector3(transform.position.x, anima.transform.position.y, transform.position.z), transform.rotation);
            }
        }

        // Not skipped after the enemy branch, so a collider carrying both components receives both
        // TakeDamage calls.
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
