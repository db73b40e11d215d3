/*
 * A short-lived damage area that destroys itself EndTimer seconds after Start. Every 0.5 s (first
 * after 0.3 s) its box collider goes off for one frame with a fresh RandomNum, so objects staying
 * inside can register a new OnTriggerEnter. Each entry damages the player, as background or
 * regular damage per ifBgDamageToPlayer. It also damages enemies, unless noDemageToEnemy sends 0.
 */
using UnityEngine;
using System.Collections;

public class LavaZone : MonoBehaviour {
    public bool ifEnableHitZone { get; set; }
    public LayerMask CollisionMask;

    private BoxCollider boxCollider;

    bool ifBoom = false;
    bool ifEnd = false;
    public int Damage = 0;

    public bool noDemageToEnemy = false;

    float RandomNum;

    public GameObject HitEffect;

    public float ShockTime = 0.1f;


    public bool ifBgDamageToPlayer = true;
    public float EndTimer = 1;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;

    public Vector3 velosity = Vector3.zero;


    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;

    private float rundomNumTimer = 0.3f;
    void Awake() {
        ifEnableHitZone = true;
    }

    void Start() {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
    
        StartCoroutine(WaitForRemoveObj());
    }

    void Update() {

        if (!ifEnableHitZone)
            return;

        rundomNumTimer -=Time.deltaTime;

        if (rundomNumTimer < 0) {
            // Returning right after disabling keeps the collider off for this frame, and the next
            // frame turns it back on.
            rundomNumTimer = 0.5f;
            RandomNum = Random.value;
            boxCollider.enabled = false;
            return;
        }else{
            boxCollider.enabled = true;
        }

    }

    IEnumerator WaitForRemoveObj () {
         yield return new WaitForSeconds (EndTimer);
         Destroy(gameObject);
     }

    public virtual void OnTriggerEnter(Collider collider) {
		
        if (!ifEnableHitZone)
            return;
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;



        //for hero take demage
        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (health != null) {
			    // Touching the player pushes the next pulse out to a full second.
			    rundomNumTimer = 1;
            PlayerCotroller pl = collider.gameObject.GetComponent<PlayerCotroller>();
            if (ifBgDamageToPlayer) {health.TakeDamageBg(Damage, RandomNum, false);
            }
            else
                health.TakeDamage(Damage, RandomNum, ShockTime, 0, false);
           
        }
        HealthEnemy healthEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEnemy != null) {
            EnemyControllerBase enContr = collider.gameObject.GetComponent<EnemyControllerBase>();
            // On a successful enemy hit, velosity becomes the flat direction from the zone to that
            // enemy and the hit effect is spawned.
            if (healthEnemy.TakeDamage(noDemageToEnemy?0:Damage, RandomNum, ShockTime, 0, false)) {
                velosity = (healthEnemy.transform.position - transform.position).normalized;
                velosity.y = 0;
                if (HitEffect != null) {
                    GameObject SomeEffect = Instantiate(HitEffect, collider.gameObject.transform.position + (Vector3.up * 1), transform.rotation) as GameObject;
                }
            }
            
        }

        return;
    }
}
