/*
 * Ground fire patch that lives for EndTimer. After that it stops its collider, its Update and its
 * particle emission, and it is removed 0.7 seconds later so the particles can fade. While it is
 * alive, the collider switches off for one frame every 0.3 seconds and RandomNum is redrawn, which
 * makes OnTriggerEnter fire again for targets already inside. Enemies get an optional one-time
 * direct hit, then background damage and an optional buff. Usable HitObjects get normal damage and
 * a hit effect.
 */
using UnityEngine;
using System.Collections;

public class FireOnGround : BaseMagic
{
    public bool ifDoFirstDamage;
    public float EndTimer = 1f;
    float rundomNumTimer = 0.3f;
    bool ifBoom = true;
    public Collider boxCollider { get; set; }
    // Use this for initialization
    virtual public void Start()
    {
        // BaseMagic's private Start is replaced by this one, so RandomNum must be drawn here as
        // well.
        RandomNum = Random.value;
        boxCollider = GetComponent<Collider>();
        StartCoroutine(WaitForRemoveObj());
    }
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
    override public void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }
    override public void RotateBullet()
    {
        float angleBullet = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        // The sign flips when z is above 0 here, the opposite of BaseMagic, because the turn is
        // about the y axis: velosity (0,0,1) gives -90.
        if (velosity.z > 0)
        {
            angleBullet = -angleBullet;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angleBullet, 0);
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
            // ifDoFirstDamage acts once: the first enemy touched while Damage is above 0 takes the
            // direct hit with colorNum 0, then the flag clears for every later enemy.
            if (ifDoFirstDamage)
            {
                if (Damage > 0)
                {
                    healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, 0);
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
                    // HitEffect is spawned one unit above the object, with a w component drawn
                    // between 0 and 3.14.
                    GameObject hit = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up, new Quaternion(0, 1, 0, Random.Range(0f,3.14f)));
                }
                return;
            }
        }
    }
}
