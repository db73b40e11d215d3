/*
 * Enemy attack hitbox. RotateBullet sets its direction and yaw and rolls a random number per
 * swing. OnTriggerEnter damages a player by the fixed Damage and, when the hit lands, pushes them
 * along the swing direction. It also nudges any movable object with 2% of the knockback.
 */
using UnityEngine;

public class EnemyWeapon : MonoBehaviour
{
    public LayerMask CollisionMask;
    [Space(5)]
    [Header("уровн и затраты")]
    public int Damage = 0;
    public int attackNum = 0;
    [Space(10)]
    [Header("движение игрока при ударе")]
    public float RushFrontForce = 0.0f;
    public float SlashPower = 0.0f;
    [Space(10)]
    public GameObject SlashSpawnEffect;
    public GameObject SlashEffect;
    public GameObject PreAttackEffect;
    public GameObject HitEffect;
    public GameObject DustEffect;
    public GameObject Owner;
    float RandomNum;
    public float TargetAngle;

    public int StaminaCost = 15;

    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 10.0f;
    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;
    public Vector3 velosity = Vector3.zero;

    public void RotateBullet(Vector3 someVec)
    {
        velosity = someVec.normalized;
        // Same yaw rule as the player weapon: the unsigned angle from +X, negated for positive z.
        // For example, (1,0,-1) gives 45 degrees.
        TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), someVec);
        if (someVec.z > 0)
        {
            TargetAngle = -TargetAngle;
        }

        transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        transform.Rotate(0f, TargetAngle, 0f);

        SetRandomNum();
    }

    public void SetRandomNum()
    {
        RandomNum = Random.value;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0) {
            return;
        }

        // Hits on the owner's own collider are ignored.
        bool ifSelfDamage = (collider.gameObject == Owner);
        if (ifSelfDamage) return;

        HealthPlayer hPlayer = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (hPlayer != null)
        {
            float forwardDir = Mathf.Sign(gameObject.transform.parent.transform.localScale.x);
            PlayerCotroller playerController = collider.gameObject.GetComponent<PlayerCotroller>();

            // colorNum is passed as 0. The knockback uses velosity, so unless RotateBullet has run
            // the push is zero.
            if (hPlayer.TakeDamage(Damage, RandomNum, ShockTime, 0))
            {
                playerController.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum);
            }
        }

        // Checked even after a player hit, so an object with both components gets both effects.
        MovingObject move = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (move != null)
        {
            move.addImpulse(velosity * KnockBackForce * 0.02f, RandomNum);
            return;
        }
    }
}
