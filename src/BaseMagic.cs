/*
 * Shared base for spells. It holds tuning fields set in the inspector and turns a direction into a
 * normalized velosity plus a facing rotation. On trigger contact with a layer in CollisionMask it
 * damages enemies or the player. Subclasses override Update for movement and lifetime, and call
 * CheckWall to remove themselves on walls in CollisionWallMask. A hit removes the object only when
 * TakeDamage reports true.
 */
using UnityEngine;

public class BaseMagic : MonoBehaviour
{
    //слои полетов
    [Space(10)]
    public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;
    public GameObject HitEffect;
    public GameObject Owner;
    public Vector3 velosity = Vector3.zero;
    public float castTime = 0.2f;
    public float speed = 0.1f;
    public int fireCount = 1;
    [Space(10)]
    [Header("движение игрока при ударе")]
    //движение игрока при ударе
    public float RushFrontForce;
    //уровн и затраты
    [Space(5)]
    [Header("уровн и затраты")]
    public int Damage = 10;
    public int StaminaCost = 10;
    //щокирует врага на время
    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;
    //отталкивание врага ударом
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    [Space(10)]
    public GameObject anima;
    public GameObject buff;

    /// <summary>
    /// Counted down by subclasses such as Arrow before they start moving, and set through
    /// SetTimerBeforeMove.
    /// </summary>
    protected float timerBeforeMove = 0;
    public int colorNum = -1;
    /// <summary>
    /// Drawn from Random.value (0 to 1) at Start and passed with every damage call; several
    /// subclasses redraw it on a timer.
    /// </summary>
    public float RandomNum { set; get; }
    public void SetTimerBeforeMove(float someTime)
    {
        timerBeforeMove = someTime;
    }

    public virtual void DoStep(Vector3 someVec)
    {
        // Moves 1.8 units per unit of someVec length, unlike setVelosity, which normalizes.
        transform.position += someVec * 1.8f;
    }
    public virtual void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }
    public virtual void RotateBullet()
    {
        // Vector3.Angle is unsigned (0 to 180), so flipping it when z is below 0 gives a signed
        // turn; for example, velosity (0,0,-1) yields -90.
        float angleBullet = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        if (velosity.z < 0)
        {
            angleBullet = -angleBullet;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(90, 0, angleBullet);
    }
    void Start()
    {

        RandomNum = Random.value;

    }

    // Update is called once per frame
    virtual public void Update()
    {

    }

    virtual public void OnTriggerEnter(Collider collider)
    {
        // Skips colliders whose layer bit is not set in CollisionMask; for example, layer 8 tests
        // the bit with value 256.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthEnemy healthEnemyScript = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEnemyScript != null)
        {
            EnemyControllerBase enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();

            if (healthEnemyScript.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
            {
                // The knock direction mixes the flight direction with the offset from projectile
                // to enemy, then is normalized and scaled by KnockBackForce.
                Vector3 normalforEnemyKnock = collider.gameObject.transform.position - transform.position;

                float myForce = KnockBackForce;
                enemyController.addImpulseFromEnemy((velosity + normalforEnemyKnock).normalized * myForce, RandomNum);
                if (HitEffect != null)
                {
                    // The effect takes the projectile's x and z but the anima child's height.
                    Instantiate(HitEffect, new Vector3(transform.position.x, anima.transform.position.y, transform.position.z), new Quaternion(0,0,0,0));
                }
                Destroy(gameObject);
            }
        }
        HealthPlayer healthPlayerScript = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (healthPlayerScript != null)
        {
            if (healthPlayerScript.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
            {
                if (HitEffect != null)
                {
                    GameObject hit = Instantiate(HitEffect, collider.gameObject.transform.position, new Quaternion(0,0,0,0));
                }
                Destroy(gameObject);
            }
        }
    }
    public virtual void CheckWall()
    {
        RaycastHit hit;
        // Casts 0.5 units ahead along velosity, starting 0.2 above the pivot so the ray clears the
        // ground.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, velosity,out hit, 0.5f, CollisionWallMask.value))
        {
            Destroy(gameObject);
        }
    }
}
