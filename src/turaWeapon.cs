/*
 * Damage zone that hurts players, optionally enemies, and also walls, movable objects and usable
 * HitObjects on contact. Unlike the aimed weapons, each push points horizontally from this object
 * to the target. The random number sent with hits is re-rolled every 0.3 seconds rather than once
 * per swing.
 */
using UnityEngine;

public class TuraWeapon : MonoBehaviour
{
    public LayerMask CollisionMask;
    public int Damage = 0;
    public bool noDemageToEnemy = false;
    public int DamageToWall = 0;
    float RandomNum;
    public GameObject HitEffect;
    [Space(5)]
    public GameObject objectAfterDestroy;

    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    public Vector3 velosity = Vector3.zero;
    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;

    /// <summary>
    /// Countdown to the next RandomNum; hits inside the same 0.3 s window share one value.
    /// </summary>
    float rundomNumTimer = 0.3f;

    private void Start()
    {
        RandomNum = Random.value;
    }

    private void Update()
    {
        rundomNumTimer -= Time.deltaTime;
        if (rundomNumTimer < 0)
        {
            rundomNumTimer = 0.3f;
            RandomNum = Random.value;
        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }

        HealthPlayer take = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (take != null)
        {
            PlayerCotroller playerController = collider.gameObject.GetComponent<PlayerCotroller>();
            // Player knockback is 50 times the enemy one. For a target level with this object,
            // KnockBackForce 0.5 gives a push of length 25; a height difference shortens it,
            // because y is zeroed after normalizing.
            if (take.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
                velosity = (playerController.transform.position - transform.position).normalized;
                velosity.y = 0;
                playerController.addImpulseFromEnemy(velosity * KnockBackForce * 50, RandomNum);
            }

        }
        if (!noDemageToEnemy)
        {
            HealthEnemy takeEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
            if (takeEnemy != null)
            {
                EnemyControllerBase enemyControllerBase = collider.gameObject.GetComponent<EnemyControllerBase>();
                if (takeEnemy.TakeDamage(noDemageToEnemy ? 0 : Damage, RandomNum, ShockTime, -1))
                {
                    velosity = (takeEnemy.transform.position - transform.position).normalized;
                    velosity.y = 0;
                    enemyControllerBase.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum);
                }
            }
        }

        //broke smts
        WallHP wallHP = (WallHP)collider.gameObject.GetComponent(typeof(WallHP));
        // Walls take DamageToWall rather than Damage and the result is ignored; checking then
        // continues to movable objects.
        if (wallHP != null)
        {
            wallHP.TakeDamage(DamageToWall, RandomNum, ShockTime, -1);
        }

        MovingObject move = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (move != null)
        {
            velosity = (move.transform.position - transform.position).normalized;
            velosity.y = 0;
            move.addImpulse(velosity * KnockBackForce, RandomNum);
            // Returning here means the HitObject check runs only for colliders without
            // MovingObject.
            return;
        }

        HitObject ho = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (ho != null)
        {
            if (ho.ifUsable)
            {
                // HitObjects get colorNum 0, while the other targets get -1.
                if (ho.TakeDamage(Damage, RandomNum, ShockTime, 0))
                {
                }
            }

            return;
        }
    }

    /// <summary>
    /// Asks the camera for the shake named redHit.
    /// </summary>
    void AddShakeEvent()
    {
        GameManager.Instance.Camera.addShake("redHit");
    }
}
