/*
 * Drops a bomb straight down with the same slowly accelerating fall as a falling block. While it
 * falls, its box collider is disabled, so nothing can be hit in mid-air. When it passes below y =
 * 0, it is snapped to 0 and its collider is enabled. It is then destroyed one second later. During
 * that window, each trigger contact on CollisionMask damages a HealthPlayer, a HealthEnemy and a
 * WallHP on the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallenBomb : MonoBehaviour {
    public LayerMask CollisionMask;
    public int Damage;
    public int DamageToWall;
    public float speedY = 0.2f;
    private float RandomNum;
    private BoxCollider boxCollider;
    private Vector3 speed = new Vector3(0f, 0f, 0f);

    
    private bool ifFall = true;
    public float ShockTime = 0.1f;

    void Start(){
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        // Disabling the collider in Start means no trigger events happen during the fall.
        boxCollider.enabled = false;
        speed = new Vector3(0, speedY, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (ifFall){
            transform.position -= speed;
            speedY *= 1.001f;
            speed.y = speedY;
            if (transform.position.y < 0){
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                ifFall = false;
                // Enabling the collider only on landing makes the damage window start at ground
                // level.
                boxCollider.enabled = true;
                StartCoroutine(WaitForRemoveObj());
            }
        }
        
    }
    IEnumerator WaitForRemoveObj()
    {
        // The bomb stays for 1 second after landing, and any object entering during that time is
        // hit.
        yield return new WaitForSeconds(1f);

        Destroy(gameObject);
        
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Only layers set in CollisionMask pass. There is no ifFall check, because the collider is
        // active only after landing anyway.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0){
            return;
        }
        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        
        if (health != null){
            PlayerCotroller charBeh = collider.gameObject.GetComponent<PlayerCotroller>();
            bool ifDamaged = health.TakeDamage(Damage, RandomNum, ShockTime);
            
            
        }
        HealthEnemy healthA = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthA != null){
            EnemyController charBeh = collider.gameObject.GetComponent<EnemyController>();
            healthA.TakeDamage(Damage, RandomNum, ShockTime);
            
        }

        // Walls take DamageToWall instead of Damage. All three checks run without early returns,
        // so one object can take damage from each of them.
        WallHP wallHealth = (WallHP)collider.gameObject.GetComponent(typeof(WallHP));

        if (wallHealth != null) {
            wallHealth.TakeDamage(DamageToWall, RandomNum, ShockTime);
            
        }
    }
}
