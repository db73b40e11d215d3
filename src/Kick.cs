/*
 * Short melee push that faces its direction and stays active for kickTime seconds. After that it
 * schedules its own destruction 0.3 s later and ignores further triggers. While active, enemies on
 * CollisionMask get an impulse along velosity scaled by kickPower, and so do MovingObjects.
 */
using UnityEngine;

/// <summary>
/// My abilite kick
/// </summary>
public class Kick : BaseMagic
{
    private float kickTime = 0.1f;

    private bool ifEnd = false;

    /// <summary>
    /// Сила удара
    /// </summary>
    public float kickPower = 2.2f;

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        float angle = Vector3.Angle(new Vector3(1, 0, 0), velosity);

        // Unlike the spells that turn around Y, this one tilts 90 around X and then turns around
        // Z, and its sign flips for negative z instead.
        if (velosity.z < 0) // реализация поворота
            angle = -angle;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(90, 0, angle);
    }

    public override void Update()
    {
        if (ifEnd == true)
            return;

        if (kickTime <= 0)
        {
            // ifEnd makes this run once; the delayed Destroy keeps the object visible 0.3 s while
            // OnTriggerEnter already refuses hits.
            Destroy(this.gameObject, 0.3f);
            ifEnd = true;
        }
        kickTime -= Time.deltaTime;
    }

    /// <summary>
    /// Applyes impulse
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        if (ifEnd == true)
            return;
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        HealthEnemy healthEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEn != null) // если это враг
        {
            EnemyControllerBase enemyContr = collider.gameObject.GetComponent<EnemyControllerBase>();
            // kickPower is passed both as the impulse scale and as the third argument.
            enemyContr.addImpulseFromEnemy(velosity * kickPower, RandomNum, kickPower);
        }

        // Checked even after an enemy was pushed, so an object with both components is pushed
        // twice.
        MovingObject movingObjec = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (movingObjec != null)
        {
            movingObjec.addImpulse(velosity * kickPower, RandomNum);
            return;
        }
    }
}
