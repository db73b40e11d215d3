/*
 * A saw hazard that moves back and forth between p1 and p2 and hurts players and enemies it
 * touches. Start caches the end positions, aims toward p2 and moves the saw wayPercent of the way
 * there. Update moves it a fixed step per frame and reverses within 0.5 of either end. Every 0.3 s
 * it re-rolls the attack id RandomNum and turns the collider off for that one frame, so contact
 * can register again with a new id.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class MoveSaw : MonoBehaviour
{
    public LayerMask CollisionMask;
    public bool noDemageToEnemy;
    public int Damage;
    public float ShockTime = 0.1f;
    Collider boxCollider;
    private float rundomNumTimer = 0.3f;
    private float RandomNum;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    public GameObject HitEffect;

    public Transform p1;
    public Transform p2;
    private Vector3 p1_pos;
    private Vector3 p2_pos;

    public Vector3 velosity = Vector3.zero;

    public float speed = 0.2f;
    private Vector3 moveVector;

    [Range(0, 0.98f)] 
    public float wayPercent;

    private int goFront = 1;

    void Start()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = this.GetComponent<Collider>();
        // The direction runs from the saw's own position toward p2, not from p1. The return trip
        // uses its negation.
        moveVector = (p2.position - this.transform.position).normalized;
        p1_pos = p1.position;
        p2_pos = p2.position;
        // For example, wayPercent 0.5 starts the saw halfway to p2. The range cap of 0.98 keeps it
        // short of p2.
        this.transform.position += (p2_pos - this.transform.position) * wayPercent;
    }

    void Update()
    {
        // The step is not scaled by deltaTime, so speed is in units per frame: 0.2 gives 12
        // units/s at 60 fps.
        this.transform.position += moveVector * speed * goFront;
        if (goFront == 1)
        {
            if ((p2_pos - this.transform.position).magnitude < 0.5f)
            {
                goFront = -1;
            }
        }
        else
        {
            if ((p1_pos - this.transform.position).magnitude < 0.5f)
            {
                goFront = 1;
            }
        }
        rundomNumTimer -= UnityEngine.Time.deltaTime;
        if (rundomNumTimer < 0.0f)
        {
            rundomNumTimer = 0.3f;
            RandomNum = UnityEngine.Random.value;
            boxCollider.enabled = false;
        }
        else
        {
            boxCollider.enabled = true;
        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }
        HealthPlayer transform_hpLogic = (HealthPlayer)(collider.gameObject.GetComponent(typeof(HealthPlayer)));
        if (transform_hpLogic != null)
        {
            PlayerCotroller transform_gsLogic = collider.gameObject.GetComponent<PlayerCotroller>();
            transform_hpLogic.TakeDamage(Damage, RandomNum, ShockTime,0);
            // The knockback runs from the saw's centre to the player, scaled by KnockBackForce,
            // and uses the same attack id.
            velosity = (transform_gsLogic.transform.position - transform.position).normalized;
            transform_gsLogic.addImpulseFromEnemy(
                    velosity * KnockBackForce, RandomNum);
        }

        HealthEnemy transform_hpLogic_en = (HealthEnemy)(collider.gameObject.GetComponent(typeof(HealthEnemy)));
        if (transform_hpLogic_en != null)
        {
            EnemyControllerBase transform_enLogic = collider.gameObject.GetComponent<EnemyControllerBase>();
            // With noDemageToEnemy set, enemies are left untouched.
            if(noDemageToEnemy)
            {
                return;
            }
            // HitEffect appears 1 unit above the enemy only when TakeDamage returns true.
            if (transform_hpLogic_en.TakeDamage(Damage, RandomNum, ShockTime, 0))
            {
                velosity = (transform_hpLogic_en.transform.position - transform.position).normalized;
                velosity.y = 0.0f;
                GameObject effectivehit = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up*1f, this.transform.rotation);
            }
        }
    }

}
