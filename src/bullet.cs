/*
 * Bullet is a BaseMagic that moves in a straight line each frame and then calls CheckWall. On a
 * trigger contact whose layer is in CollisionMask, it damages the first component it finds. It
 * checks HealthPlayer first, then HealthEnemy, then WallHP. The bullet is destroyed only when
 * TakeDamage returns true.
 */
using UnityEngine;

public class Bullet : BaseMagic{
    

    public override void Update() {
        
        // Each frame the bullet steps by velosity times speed. For example, velosity (1,0,0) with
        // speed 0.3 moves it 0.3 units along x.
        transform.position = transform.position + velosity * speed;
        CheckWall();
    }
    
    public override void OnTriggerEnter(Collider collider){
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0){
            return;
        }
        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        
        if (health != null){
            PlayerCotroller charBeh = collider.gameObject.GetComponent<PlayerCotroller>();
            bool ifDamaged = health.TakeDamage(Damage, RandomNum, ShockTime);
            // When TakeDamage returns false, the bullet is left intact and keeps flying.
            if (ifDamaged) {
                Destroy(gameObject);
            }
            // The early returns mean an object with several health components is damaged once, by
            // the first match.
            return;
        }
        HealthEnemy healthA = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthA != null){
            EnemyController charBeh = collider.gameObject.GetComponent<EnemyController>();
            if (healthA.TakeDamage(Damage, RandomNum, ShockTime)) {
                Destroy(gameObject);
            }
            return;
        }
        WallHP wallHealth = (WallHP)collider.gameObject.GetComponent(typeof(WallHP));

        if (wallHealth != null) {
            if (wallHealth.TakeDamage(Damage, RandomNum, ShockTime)) {
                Destroy(gameObject);
            }
            return;
        }
    }

    
}
