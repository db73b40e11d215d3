/*
 * Moves a gun back and forth along z between bounds taken from its own box collider and, while
 * firing, spawns a bullet every shotTimer seconds. Awake records the collider's z extent, disables
 * the collider and places the gun at a random z inside it. StartFire and StopFire toggle the flag
 * that Update checks before doing anything, so the gun neither moves nor shoots until fired.
 */
using UnityEngine;

public class BossGun : MonoBehaviour
{
    public GameObject Bullet;
    public float shotTimer = 1f;
    private float gunTimer = 0;

    public float speedZ = 2f;
    Vector3 speed = new Vector3(0, 0, 0);
    /// <summary>
    /// The bounds are captured once in world space, then compared with the world position in Update.
    /// </summary>
    float zMin, zMax;

    BoxCollider _collider;

    bool ifFire = false;

    public float stateTime
    {
        get {
            return 10f;
        }
    }


    private void Awake()
    {
        speed = new Vector3(0, 0, speedZ);

        _collider = GetComponent<BoxCollider>();
        // Read before the collider is disabled below, because a disabled collider reports empty
        // bounds.
        zMin = _collider.bounds.min.z;
        zMax = _collider.bounds.max.z;


        _collider.enabled = false;
        RadomPos();
    }

    void RadomPos()
    {
        transform.position = new Vector3(
           transform.position.x,
           transform.position.y,
            Random.Range(zMin, zMax));
    }

    public void StartFire()
    {
        ifFire = true;

    }

    public void StopFire()
    {
        ifFire = false;
    }

    void Update()
    {
        if (!ifFire) return;

        gunTimer += Time.deltaTime;
        // The timer resets to zero, dropping the overshoot. Example: shotTimer 1 with 0.3 s frames
        // gives 0.3, 0.6, 0.9, 1.2, so a bullet spawns on the fourth frame.
        if (gunTimer > shotTimer)
        {
            gunTimer = 0;
            addBullet();
        }

        // The offset is applied once per frame and is not scaled by deltaTime.
        transform.position += speed;

        // Direction flips only after the position passes a bound, so the gun can go past it by up
        // to one step before turning back.
        if (transform.position.z > zMax)
        {
            speed = new Vector3(0, 0, -speedZ);
        }
        if (transform.position.z < zMin)
        {
            speed = new Vector3(0, 0, speedZ);
        }
    }

    void addBullet()
    {
        GameObject b = Instantiate(Bullet, transform.position, transform.rotation);
        // The bullet travels along world x scaled by the gun's x scale, so a gun mirrored with a
        // negative x scale fires the other way.
        b.GetComponent<BaseMagic>().setVelosity(Vector3.right * transform.localScale.x);
    }
}
