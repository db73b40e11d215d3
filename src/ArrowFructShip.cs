/*
 * Projectile that flies straight until CheckWall finds a wall, turning its anima and animaShadow
 * children rather than its own transform to face the flight direction.
 */
using UnityEngine;

public class ArrowFructShip : BaseMagic
{
    public GameObject animaShadow;
    override public void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }
    override public void RotateBullet()
    {
        // The angle is measured from -x and made negative when z is below 0, so (0,0,-1) gives -90
        // and (0,0,1) gives 90.
        float angleBullet = Vector3.Angle(new Vector3(-1, 0, 0), velosity);
        if (velosity.z < 0)
        {
            angleBullet = -angleBullet;
        }
        anima.transform.rotation = new Quaternion(0, 0, 0, 0);
        anima.transform.Rotate(90, angleBullet, 0);
        animaShadow.transform.rotation = new Quaternion(0, 0, 0, 0);
        animaShadow.transform.Rotate(90, angleBullet, 0);

    }

    override public void Update()
    {
        float Koef = Time.deltaTime / 0.01656635f;
        transform.position += velosity * speed * Koef;
        CheckWall();
    }
}
