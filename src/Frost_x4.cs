/*
 * Frost variant with a SphereCollider. It plays a frost sound on Start, faces its direction by
 * turning about y, and damages enemies with the extra TakeDamage flag, adding buff when a hit
 * lands. After EndTimer it turns off the collider and emission and destroys itself shortly after.
 */
using UnityEngine;
using System.Collections;

public class Frost_x4 : Frost
{


    public override void Awake()
    {

    }
    override public void Start()
    {
        RandomNum = Random.value;
        // boxCollider holds a SphereCollider here, which the property's Collider type allows.
        boxCollider = GetComponent<SphereCollider>();
        SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", transform.position);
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
    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        boxCollider.enabled = false;
        foreach (ParticleSystem particlesys in GetComponentsInChildren<ParticleSystem>())
        {
            ParticleSystem.EmissionModule curEmision = particlesys.emission;
            curEmision.enabled = false;
        }
        // The delay equals the current frame's deltaTime, so removal follows almost at once and
        // the particles are not left to fade.
        Destroy(gameObject, Time.deltaTime);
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
            if (healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, -1, true))
            {

                if (buff != null)
                    healthEnemyScript.AddBuff(buff);
            }
        }
    }
}
