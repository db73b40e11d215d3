/*
 * Drops a block straight down, speeding up slightly each frame, until it falls below y = 0. Then
 * it is snapped to 0, stops and gets a solid box collider. While it is still falling, any trigger
 * contact with an object whose layer is in CollisionMask damages that object's HealthPlayer and
 * HealthEnemy. The call passes Damage, ShockTime and one random value drawn in Start.
 */
using UnityEngine;

public class FallenBlock : MonoBehaviour {
    public LayerMask CollisionMask;
    public int Damage;
    /// <summary>
    /// Downward distance per frame. It grows by 0.1 % each frame and is copied into speed.
    /// </summary>
    public float speedY = 0.2f;
    private float RandomNum;
    private Vector3 speed = new Vector3(0f, 0f, 0f);

    
    private bool ifFall = true;
    public float ShockTime = 0.1f;

    void Start(){
        RandomNum = Random.value;
        speed = new Vector3(0, speedY, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (ifFall){
            // Traced with speedY 0.2, the block moves down 0.2, then 0.2002, then 0.2004 or so.
            transform.position -= speed;
            speedY *= 1.001f;
            speed.y = speedY;
            if (transform.position.y < 0){
                // Snapping y to 0 undoes the last frame's overshoot below the ground.
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                ifFall = false;
                MakeItUnmove();
            }
        }
        
    }

    void MakeItUnmove(){
        // Turning off isTrigger makes the landed block act as a solid obstacle instead of a damage
        // trigger.
        GetComponent<BoxCollider>().isTrigger = false;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Landed blocks deal no damage, even if a trigger contact still arrives.
        if (!ifFall){
            return;
        }
        // This is a bit test on the layer: layer 8 passes only if bit 1 << 8 (value 256) is set in
        // the mask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0){
            return;
        }
        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        
        if (health != null){
            PlayerCotroller charBeh = collider.gameObject.GetComponent<PlayerCotroller>();
            bool ifDamaged = health.TakeDamage(Damage, RandomNum, ShockTime);
            
            
        }
        // Both health types are checked on their own, so an object with both components is damaged
        // twice.
        HealthEnemy healthA = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthA != null){
            EnemyController charBeh = collider.gameObject.GetComponent<EnemyController>();
            healthA.TakeDamage(Damage, RandomNum, ShockTime);
            
        }
    }
}
