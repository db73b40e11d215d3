/*
 * Fireball that flies for lifeTime seconds and bounces off walls: it raycasts each frame's step
 * and turns away from the hit normal with a small random spread. On trigger it damages enemies and
 * usable HitObjects but does not destroy itself on contact, so it can hit several targets during
 * its life. RandomNum is redrawn every 0.3 seconds.
 */
using UnityEngine;

public class FireBall : BaseMagic
{
    public float lifeTime = 1;
    float rundomNumTimer = 0.3f;
    /// <summary>
    /// Nudges the spawn point 0.2 along GameManager's TargetVector; Awake runs before any
    /// setVelosity call.
    /// </summary>
    void Awake()
    {
        //маленький костыль
        transform.position += GameManager.Instance.TargetVector * 0.2f;
    }
    override public void setVelosity(Vector3 someVec)
    {
        // Unlike the base version, no RotateBullet call is made, so the transform is not turned
        // here.
        velosity = someVec.normalized;
    }
    override public void Update()
    {
        
        rundomNumTimer -= Time.deltaTime;
        if (rundomNumTimer < 0)
        {
            rundomNumTimer = 0.3f;
            RandomNum = Random.value;
        }
        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            Destroy(gameObject);
        }
        else
        {
            Vector3 wallNormal = CheckWallInStep_normal(velosity * speed * Time.deltaTime);
            if (wallNormal != Vector3.zero)
            {
                // Adding the normal twice pushes the direction away from the wall; for example, a
                // head-on hit with velosity (1,0,0) and normal (-1,0,0) gives (-1,0,0) before the
                // random turn.
                Vector3 wallDirection = (velosity + wallNormal + wallNormal).normalized;
                // With integer arguments Random.Range returns -20 to 19, so the spread is in whole
                // degrees.
                velosity = (Quaternion.Euler(0, Random.Range(-20,20), 0) * wallDirection).normalized;
            }
            transform.position += velosity * speed * Time.deltaTime;
        }
    }
    public virtual Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        RaycastHit hit;
        // The ray is as long as this frame's step, so only walls reached this frame count.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, someVec.magnitude, CollisionWallMask.value))
        {
            return hit.normal;
        }
        return Vector3.zero;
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
            if (healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
            {

            }
        }


        HitObject healthObjectScript = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (healthObjectScript != null)
        {
            if (healthObjectScript.ifUsable)
            {
                if (healthObjectScript.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
                {

                }
                return;
            }
        }
    }
}
