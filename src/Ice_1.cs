/*
 * Fires a projectile that faces its direction, speeds up every frame and destroys itself when
 * lifeTime runs out, checking for walls after each step.
 */
using UnityEngine;

/// <summary>
/// My abilite ice 1
/// </summary>
public class Ice_1 : BaseMagic
{
    public float lifeTime = 1f;

    public void SetVelosityAndRotate(Vector3 someVec, float someAngle)
    {
        Vector3 velosity;

        // Built from GameManager's TargetVector turned by someAngle around Y; someVec is not read,
        // and the 3.5 scale is dropped when setVelosity normalizes.
        velosity = Quaternion.Euler(0, someAngle, 0) * GameManager.Instance.TargetVector * 3.5f;

        setVelosity(velosity);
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

        transform.rotation = Quaternion.identity;
        transform.Rotate(0, angle, 0);
    }

    public override void Update()
    {
        // Speed is multiplied by 1 + 15·dt each frame, e.g. at dt 0.02 it grows 30% per frame.
        speed *= 1 + Time.deltaTime * 15;
        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            Destroy(this.gameObject);
            return;
        }
        transform.position = transform.position + velosity * speed * Time.deltaTime;
        CheckWall();
    }
}
