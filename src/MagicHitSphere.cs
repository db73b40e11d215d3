/// <summary>
/// Inhereated by every spell having hit
/// </summary>
using System;
using UnityEngine;


public class MagicHitSphere : MonoBehaviour
{
    public int Damage = 10;
    public LayerMask CollisionMask;
    public float ShockTime = 0.1f;

    public float RandomNum { get; set; }
    // Use this for initialization
    void Start() {
        // Rolled once per object, so every hit from this sphere passes the same RandomNum.
        RandomNum = UnityEngine.Random.value;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Hits from this class always pass -1 as the color argument.
        int colorInt = -1;
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        // Only a collider on a CollisionMask layer with HealthEnemy takes Damage and ShockTime;
        // anything else is ignored.
        HealthEnemy healthEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEn != null) // если это враг
        {
            EnemyControllerBase enemyContr = collider.gameObject.GetComponent<EnemyControllerBase>();
            if (healthEn.TakeDamage(Damage, RandomNum, ShockTime, colorInt, false) == true)
            {
            }
            return;
        }
    }

    void AddShakeEvent()
    {
    }
}
