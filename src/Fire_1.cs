/*
 * Physics-driven fire shot. setVelosity scales the direction by speed, adds a small upward part,
 * lifts the object by 0.5 and hands the result to the Rigidbody as an instant velocity change.
 * Each frame it rotates and tracks distance. It explodes with boomEffect when it reaches a wall or
 * damages an enemy.
 */
using UnityEngine;

public class Fire_1 : BaseMagic
{
    override public void Update()
    {
        // Only accumulates distance; maxWay is never checked here.
        way = way + (velosity * speed).magnitude;
        RotateBullet();
        CheckWall();
    }

	float way = 0;
	public float maxWay = 3;
    public GameObject boomEffect;
    Rigidbody rigidBody;
    
    public override void setVelosity(Vector3 someVec)
    {
        velosity = (someVec) * speed;
        // The upward part is a tenth of speed; for example, speed 0.1 gives 0.01.
        velosity.y = speed * 0.1f;
        transform.position += Vector3.up * 0.5f;
        // CheckWall reads rigidBody, so setVelosity must run before the first Update.
        rigidBody = GetComponent<Rigidbody>();
        rigidBody.AddForce(velosity, ForceMode.VelocityChange);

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
            EnemyControllerBase enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();

            if (healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
                Destroy(gameObject);
                // Destroy is deferred to the end of the frame, so transform.position can still be
                // read for the effect.
                Instantiate(boomEffect, transform.position, transform.rotation);
                return;
            }
        }
    }

    public override void CheckWall()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, rigidBody.velocity, out hit, 0.3f, CollisionWallMask.value))
        {
            Destroy(gameObject);
            Instantiate(boomEffect, transform.position, transform.rotation);
        }
    }
}
