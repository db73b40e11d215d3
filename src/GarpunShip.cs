/*
 * A harpoon projectile built on MoveGarpunBase. Before launch only the static sprite shows. Once
 * the base class sets ifMove and calls StartMove, it swaps to the moving sprite, leaves the
 * background sprite behind and turns the art toward TargetVector. While it flies, Update counts
 * down lifeTime and re-rolls the attack id, and FixedUpdate casts a ray ahead and destroys the
 * harpoon when it finds a wall. Trigger contacts on CollisionMask layers hit enemy health
 * components and spawn HitEffect when the damage call returns true.
 */
using UnityEngine;

public class GarpunShip : MoveGarpunBase
{
    public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;
    /// <summary>
    /// Countdown for re-rolling RandomNum. RandomNum is the attack id passed to TakeDamage, so each
    /// new value every 0.3 s gives later contacts a fresh id.
    /// </summary>
    private float rundomNumTimer = 0.3f;
    private float RandomNum;
    public float lifeTime = 2f;
    public GameObject HitEffect;

    [Space(10)]
    public int Damage = 10;
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;

    public SpriteRenderer artStat;
    public SpriteRenderer artMove;
    public SpriteRenderer bgArt;

    public void Awake()
    {
        RandomNum = UnityEngine.Random.value;
        // Only the static art is visible until StartMove swaps the two renderers.
        artMove.enabled = false;
    }

    public override void Update()
    {
        base.Update();

        // base.Update has already moved the harpoon. The timers below run only after launch, so a
        // harpoon that is never launched never expires.
        if (!ifMove)
        {
            return;
        }

        rundomNumTimer -= UnityEngine.Time.deltaTime;
        if (rundomNumTimer < 0.0f)
        {
            rundomNumTimer = 0.3f;
            RandomNum = UnityEngine.Random.value;
        }

        lifeTime -= UnityEngine.Time.deltaTime;
        if (lifeTime < 0.0f)
        {
            Destroy(this.gameObject);
            return;
        }
    }

    private void FixedUpdate()
    {
        if (ifMove)
        {
            // The step vector only gives the ray its direction. CheckWallInStep_normal always
            // casts 1 unit, so speed and frame time do not change the range.
            UnityEngine.Vector3 normWall = CheckWallInStep_normal(TargetVector * speed * UnityEngine.Time.deltaTime);
            if (normWall != UnityEngine.Vector3.zero)
            {
                DestroyMe();
            }
        }

    }

    public override void StartMove()
    {
        artMove.enabled = true;
        artStat.enabled = false;
        // Reparenting bgArt to this object's parent leaves the background where it is while the
        // harpoon flies off.
        bgArt.transform.SetParent(this.transform.parent);
        RotateBullet(artMove.gameObject);
    }

    public virtual UnityEngine.Vector3 CheckWallInStep_normal(UnityEngine.Vector3 someVec)
    {
        UnityEngine.RaycastHit WallRaycastHit;
        // The ray starts 0.2 above the pivot. A zero normal means no wall, and FixedUpdate relies
        // on that.
        if (UnityEngine.Physics.Raycast(transform.position + UnityEngine.Vector3.up * 0.2f, someVec, out WallRaycastHit, 1f, CollisionWallMask.value))
        {
            return WallRaycastHit.normal;
        }
        return UnityEngine.Vector3.zero;
    }

    public void OnTriggerEnter(Collider collider)
    {
        if(!ifMove)
        {
            return;
        }

        // This is a layer bit test. For example, layer 8 checks bit 1<<8 = 256 of the mask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }

        CanTakeDamage transform_hpLogic = (CanTakeDamage)(collider.gameObject.GetComponent(typeof(CanTakeDamage)));
        if (transform_hpLogic != null)
        {
            if(transform_hpLogic is HealthEnemy)
            {
                // The damage passed is the enemy's CurrentHealth minus one, not the Damage field,
                // with color argument 2.
                if (transform_hpLogic.TakeDamage(((HealthEnemy)transform_hpLogic).CurrentHealth - 1, RandomNum, ShockTime, 2))
                {
                    UnityEngine.GameObject effectivehit = UnityEngine.Object.Instantiate(HitEffect, this.transform.position, this.transform.rotation);
                }
            }
            else if (transform_hpLogic is BossHealth)
            {
                // Bosses take a hit only when ifTakeOnlyPikaDamage is set, with a damage value of
                // -100. Otherwise the contact does nothing.
                if(((BossHealth)transform_hpLogic).ifTakeOnlyPikaDamage)
                {
                    if (transform_hpLogic.TakeDamage(-100, RandomNum, ShockTime, 2))
                    {
                        UnityEngine.GameObject effectivehit = UnityEngine.Object.Instantiate(HitEffect, this.transform.position, this.transform.rotation);
                    }
                }
            }
        }
    }

    public override void DestroyMe()
    {
        Destroy(this.gameObject);
    }

}
