/*
 * Frost blast. setVelosity pushes it 1.8 forward along the raw vector and faces it that way. Start
 * turns the box collider off and schedules removal after EndTimer. Once CollideAfter has passed,
 * Update enables the collider a single time and WaitForStopCollide shuts it off CollideEndAfter
 * seconds later. Enemies are hit only in that window, with the extra TakeDamage flag set.
 */
using UnityEngine;
using System.Collections;

public class Frost : BaseMagic
{
    public float EndTimer = 1f;
    public float CollideAfter = 0f;
    public float CollideEndAfter = 1f;
    public float frostPower = 2.2f;
    bool ifBoom = true;
    public Collider boxCollider { get; set; }
    // Use this for initialization
    virtual public void Awake()
    {


    }
    override public void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        // The offset uses someVec before normalization, so a longer vector moves the blast
        // farther.
        transform.position += someVec * 1.8f;
        RotateBullet();

    }
    virtual public void Start()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.enabled = false;
        StartCoroutine(WaitForRemoveObj());
    }

    override public void Update()
    {
        if (ifBoom)
        {
            CollideAfter -= Time.deltaTime;
            if (CollideAfter < 0)
            {
                // Keeps the stop coroutine from starting twice while the collider is on; once it
                // ends, ifBoom set to false stops these checks.
                if (boxCollider.enabled)
                {
                    return;
                }
                boxCollider.enabled = true;
                StartCoroutine(WaitForStopCollide());

            }
            else
            {
            }
        }
    }

    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        Destroy(gameObject);
    }
    IEnumerator WaitForStopCollide()
    {
        yield return new WaitForSeconds(CollideEndAfter);
        boxCollider.enabled = false;
        ifBoom = false;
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
            }
        }
    }
}
