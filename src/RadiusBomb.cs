/*
 * Throws a bomb toward the player's position taken at Start. It lands when within 0.2 units of
 * that point or when a wall is 0.5 units ahead, then shows radiusObj and waits boomTimer. When the
 * wait ends it enables the sphere trigger and fires the animator's ifBoom, then destroys itself
 * boomingTimer seconds later. Update checks the waiting flag first, then the blast flag, and only
 * moves the bomb when neither is set. During the blast it damages both enemies and the player on
 * CollisionMask layers.
 */
using System;
using UnityEngine;

/// <summary>
/// bomb
/// </summary>
public class RadiusBomb : BaseMagic
{
    public float boomTimer = 1f;
    public float boomingTimer = 0.5f;

    Vector3 endPos;

    private bool ifWaitForBoom = false;
    private bool ifBooming = false;

    SphereCollider SphColl;

    public GameObject radiusObj;


    void Start()
    {
        radiusObj.SetActive(false);//off radius until landing
        SphColl = GetComponent<SphereCollider>();
        SphColl.enabled = false;
        RandomNum = UnityEngine.Random.value;
        // Read once, so the bomb does not follow the player after launch.
        endPos = GameManager.Instance.Player.transform.position;
        velosity = (endPos - transform.position).normalized;
    }


    public override void Update()
    {
        //waiting before boom
        if (ifWaitForBoom == true)
        {
            boomTimer -= Time.deltaTime;
            if (boomTimer < 0)
            {
                ifWaitForBoom = false;
                ifBooming = true;
                SphColl.enabled = true;
                anima.GetComponent<Animator>().SetTrigger("ifBoom");
            }
            // Returning here keeps the bomb still while it waits.
            return;
        }

        //waiting bnefor end
        if (ifBooming == true)
        {
            boomingTimer -= Time.deltaTime;
            if (boomingTimer < 0)
            {
                ifBooming = false;
                Destroy(this.gameObject);
            }
            return;
        }
        // On the landing frame the move below still runs once; from the next frame the waiting
        // branch returns first.
        if ((endPos - transform.position).magnitude < 0.2f) //move bomb
        {
            ifWaitForBoom = true;
            radiusObj.SetActive(true);
        }
        // Step is speed times dt divided by this constant, e.g. dt equal to the constant moves
        // exactly speed units.
        float deltaTimePlus = Time.deltaTime / 0.01656635f;
        transform.position = transform.position + velosity * speed * deltaTimePlus;

        CheckWall();
    }

    public override void CheckWall()
    {
        Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up * 0.2f + velosity * 0.5f);
        RaycastHit hit;
        // The 0.5 reach is fixed, from 0.2 above the bomb; a hit lands the bomb where it is.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, velosity, out hit, 0.5f, CollisionWallMask.value))
        {
            ifWaitForBoom = true;
            radiusObj.SetActive(true);
        }
    }

    /// <summary>
    /// Applyes damage to enemy and player
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        // Damage only happens while the sphere is in its blast window.
        if (ifBooming == false)
            return;
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        int colorInt = -1;

        HealthEnemy healthEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEn != null) // если это враг
        {
            if (healthEn.TakeDamage(Damage, RandomNum, ShockTime, colorInt, false))
            {
                GameObject hitEffect = Instantiate(HitEffect, new Vector3(transform.position.x, anima.transform.position.y, transform.position.z), new Quaternion(0, 0, 0, 0));
            }
        }

        // Not exclusive with the enemy branch; the player's hit effect spawns at the player's
        // position instead of the bomb's.
        HealthPlayer healthPl = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (healthPl != null) // если это игрок
        {
            if (healthPl.TakeDamage(Damage, RandomNum, ShockTime, colorInt, false))
            {
                GameObject HitEffectS = Instantiate(HitEffect, collider.gameObject.transform.position, new Quaternion(0, 0, 0, 0));
            }
            return;
        }
    }
}
