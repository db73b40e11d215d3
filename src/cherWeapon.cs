/*
 * Player weapon hitbox. RotateBullet aims it, optionally snapping to a nearby spawned enemy, and
 * rolls a per-swing random number. OnTriggerEnter then applies damage based on what it touched,
 * taking the amount from GameManager by colorNum. Enemies can take a critical hit and get
 * knockback plus a hit effect drawn above their sprite. Usable HitObjects, harpoon types included,
 * take damage. Other CanTakeDamage objects, walls and movable objects are handled in that order,
 * and successful hits add weapon experience.
 */
using UnityEngine;

public class CherWeapon : MonoBehaviour
{
    public LayerMask CollisionMask;
    [Space(5)]
    [Header("уровн и затраты")]
    public int Damage = 0;
    public int attackNum = 0;
    [Space(10)]
    [Header("движение игрока при ударе")]
    public float RushFrontForce = 0.0f;
    [Space(10)]
    public GameObject SlashEffect;
    public GameObject PreSlashEffect;
    public GameObject HitEffect;
    public GameObject HitEffect_Big;
    public GameObject SparcleEffect;
    public GameObject Owner;
    /// <summary>
    /// Passed with every hit and push from one swing; changes only when SetRandomNum runs, which
    /// RotateBullet calls.
    /// </summary>
    float RandomNum;
    public float TargetAngle;
    public bool ifAutoTarget;
    public bool ifProportionalKick = false;
    public int colorNum;

    public int StaminaCost = 15;

    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;
    public Vector3 velosity = Vector3.zero;

    public void doSlash()
    {

    }

    public void SetRandomNum()
    {
        RandomNum = Random.value;
    }

    public void RotateBullet(Vector3 someVec)
    {
        if (ifAutoTarget)
        {
            someVec = AutoTargetting(someVec);
        }

        velosity = someVec.normalized;
        // Yaw is the unsigned angle from +X, negated when z is positive, so it spans -180..180.
        // For example, (0,0,1) gives 90, then -90, and rotating by -90 about Y points the
        // transform's local X along the aim.
        TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), someVec);
        if (someVec.z > 0)
        {
            TargetAngle = -TargetAngle;
        }

        transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        transform.Rotate(0f, TargetAngle, 0f);

        SetRandomNum();
    }

    /// <summary>
    /// Walks the room's enemies in array order and returns the direction to the first spawned one
    /// within 20 degrees of the aim. With no match the aim is returned unchanged, and the result is
    /// unit length only when an enemy is picked.
    /// </summary>
    Vector3 AutoTargetting(Vector3 someVec)
    {
        EnemyControllerBase[] enemyes = GameManager.Instance.roomManager.enemyes;
        Vector3 checkVec = someVec.normalized;
        Vector3 enemyVec;
        float angleToEnemy;

        for (int i = 0; i < enemyes.Length; i++)
        {
            if (enemyes[i].State != null && enemyes[i].State.IsSpawned)
            {
                enemyVec = (enemyes[i].transform.position - transform.position);
                enemyVec = enemyVec.normalized;
                angleToEnemy = Vector3.Angle(enemyVec, checkVec);

                // Distance is not checked, so the first enemy inside the cone wins even if a
                // nearer one is also inside it.
                if (Mathf.Abs(angleToEnemy) < 20)
                {
                    someVec = enemyVec;
                    break;
                }
            }
        }

        return someVec;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }

        bool ifSelfDamage = (collider.gameObject == Owner);
        if (ifSelfDamage)
        {
            return;
        }

        int sendDamage = Damage;
        // The Damage field is overwritten here; the amount actually sent is the per-color damage
        // from GameManager.
        sendDamage = GameManager.Instance.GetWeaponDamage(colorNum);

        CanTakeDamage take = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (take != null)
        {
            if ((take as HealthEnemy))
            {
                float forwardDir = Mathf.Sign(gameObject.transform.parent.transform.localScale.x);
                EnemyControllerBase enemyControllerBase = collider.gameObject.GetComponent<EnemyControllerBase>();

                // Acts as both a multiplier and a flag: -1 marks a critical or god-mode hit, flips
                // the sign of the value passed to TakeDamage and selects HitEffect_Big below. For
                // example, base 10 with a critical sends -20.
                int startCalcDamge = 1;
                // About a 4% chance to double, never for colorNum 1. God mode then overrides this
                // with 200.
                if (Random.value < 0.04f && colorNum != 1)
                {
                    sendDamage *= 2;
                    startCalcDamge = -1;
                }

                if (GameManager.Instance.ifGodWeaponMode)
                {
                    sendDamage = 200;
                    startCalcDamge = -1;
                }

                // Experience, knockback and the hit effect apply only when TakeDamage reports
                // true.
                if (take.TakeDamage(sendDamage * startCalcDamge, RandomNum, ShockTime, colorNum))
                {
                    GameManager.Instance.AddWeaponExpa(colorNum, 1);

                    Vector3 velocsAddition = collider.gameObject.transform.position - transform.position;
                    float addKicBack = KnockBackForce;
                    // Knockback scales with the offset length divided by 4 units: a negative force
                    // grows with distance, a positive one shrinks. For example, KnockBackForce 0.5
                    // at 2 units gives (1 - 0.5) * 0.5 = 0.25; at 6 units it becomes -0.25.
                    if (ifProportionalKick)
                    {
                        if (KnockBackForce < 0)
                        {
                            addKicBack = (velocsAddition.magnitude / 4.0f) * KnockBackForce;
                        }
                        else if (KnockBackForce > 0)
                        {
                            addKicBack = (1.0f - (velocsAddition.magnitude / 4.0f)) * KnockBackForce;
                        }
                    }

                    // The push direction blends the swing direction with the offset from this
                    // hitbox to the enemy.
                    enemyControllerBase.addImpulseFromEnemy((velosity + velocsAddition).normalized * addKicBack, RandomNum);
                    GameObject particle;
                    if (startCalcDamge == -1)
                    {
                        particle = Instantiate(HitEffect_Big, collider.gameObject.transform.position + Vector3.up * 1.0f, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                    }
                    else
                    {
                        particle = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1.0f, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                    }

                    SortHitEff(collider, particle);
                }
                return;
            }
            else if ((take as HitObject))
            {
                // Harpoon hit objects are told which player struck them before taking damage.
                // Unusable HitObjects absorb the hit with no effect.
                if ((take as HitObject).ifUsable)
                {
                    if (take is MoveGarpunBase)
                    {
                        (take as MoveGarpunBase).SetIfSecondPlayer(Owner.GetComponent<PlayerCotroller>().ifSecondPlayer);
                    }                        
                    else
                        if (take is StoneGarpun)
                    {
                        (take as StoneGarpun).SetIfSecondPlayer(Owner.GetComponent<PlayerCotroller>().ifSecondPlayer);
                    }

                    if (take.TakeDamage(sendDamage, RandomNum, ShockTime, colorNum))
                    {
                        GameManager.Instance.AddWeaponExpa(colorNum, 1);

                        GameObject particle = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1.0f, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                    }
                }
                return;
            }
            else
            {
                // Any other CanTakeDamage is damaged without checking the result, then falls
                // through to the wall and movable checks on the same object.
                take.TakeDamage(sendDamage, RandomNum, ShockTime, colorNum);
            }
        }

        //broke smts
        WallHP wallHP = (WallHP)collider.gameObject.GetComponent(typeof(WallHP));
        if (wallHP != null)
        {
            if (wallHP.TakeDamage(sendDamage, RandomNum, ShockTime, colorNum))
            {
                GameManager.Instance.AddWeaponExpa(colorNum, 1);

                GameObject particle = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1.0f, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                SortHitEff(collider, particle);
            }
            return;
        }

        MovingObject move = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (move != null)
        {
            // Movable objects get the swing direction times KnockBackForce, with no damage.
            move.addImpulse(velosity * KnockBackForce, RandomNum);
            GameObject particle = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1.0f, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
            SortHitEff(collider, particle);
            return;
        }
    }

    /// <summary>
    /// Draws the hit sprite 40 sorting orders above the target. It reads sortingOrderNum from the
    /// target's first TestScript in its children and writes the sum to the SpriteRenderer on the
    /// particle's first TestScript object. A target without TestScript leaves the effect's order as
    /// it was.
    /// </summary>
    void SortHitEff(Collider collider, GameObject hitParticle)
    {
        TestScript[] testScripts = collider.gameObject.GetComponentsInChildren<TestScript>();
        if (testScripts.Length == 0)
        {
            return;
        }
        int objSort = testScripts[0].sortingOrderNum;
        testScripts = hitParticle.GetComponentsInChildren<TestScript>();
        testScripts[0].gameObject.GetComponent<SpriteRenderer>().sortingOrder = objSort + 40;
    }

    /// <summary>
    /// Casts from 0.2 above the owner toward the nearest point of the collider's bounds, limited to
    /// that distance. Returns true only if the first CollisionMask hit is neither that collider's
    /// object nor this weapon, meaning something lies between owner and target.
    /// </summary>
    public bool CheckIfTrue(Collider collider)
    {
        Vector3 directionshit = collider.bounds.ClosestPoint(Owner.transform.position) - Owner.transform.position;
        Debug.DrawLine(Owner.transform.position + Vector3.up * 0.2f, collider.bounds.ClosestPoint(Owner.transform.position) + Vector3.up * 0.2f);
        RaycastHit hitInfo;
        
        if (Physics.Raycast(Owner.transform.position + Vector3.up * 0.2f, directionshit, out hitInfo, directionshit.magnitude, CollisionMask))
        {

            if (hitInfo.collider.gameObject != collider.gameObject && hitInfo.collider.gameObject != gameObject)
            {
                return true;
            }
        }
        return false;
    }
}
