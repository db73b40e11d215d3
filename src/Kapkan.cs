/*
 * A trap that expires after kapkanTime seconds unless a collider with the player's health
 * component triggers it. Then it calls ClueMe with clueTime, hides obj_off and places an ice
 * object on the player; once clueTime has run down, it spawns freeEffect and removes itself and
 * the ice.
 */
using UnityEngine;

public class Kapkan : BaseMagic
{

    public GameObject freeEffect;
    public GameObject obj_ICE;
    public GameObject obj_off;
    private GameObject iceObject;
    public float kapkanTime = 3;
    public float clueTime = 1;
    private bool ifUsed = false;


    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        // Yaw from +x, negated toward +z: velosity (0, 0, 1) gives -90, which turns the +x axis
        // onto +z.
        float _d = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        if (velosity.z > 0)
        {
            _d = -_d;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, _d, 0);
    }

    public override void Update()
    {
        if (ifUsed)
        {
            clueTime -= Time.deltaTime;
            if (clueTime < 0)
            {
                Instantiate(freeEffect, transform.position, transform.rotation);
                Destroy(iceObject);
                Destroy(gameObject, 0.03f);
                enabled = false;
            }
        }
        else
        {
            kapkanTime -= Time.deltaTime;
            if (kapkanTime < 0)
            {
                Destroy(gameObject);
            }
        }

    }

    public override void OnTriggerEnter(Collider collider)
    {
        if (ifUsed) { return; }
        // Only colliders on a layer included in CollisionMask are considered.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }
        HealthPlayer _targetHP = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (_targetHP != null)
        {
            // ClueMe receives the full clueTime, since Update only starts counting it down after
            // ifUsed is set.
            _targetHP.ClueMe(clueTime);
            ifUsed = true;
            obj_off.SetActive(false);
            iceObject = Instantiate(obj_ICE, _targetHP.transform.position, obj_ICE.transform.rotation);


        }

    }
}
