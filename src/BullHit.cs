/*
 * On trigger contact with a collider whose layer is in CollisionMask and that carries
 * HealthPlayer, it deals 80 damage and pushes the player with an impulse of 30 along world forward
 * (z).
 */
using UnityEngine;

public class BullHit : MonoBehaviour
{
    private float speedBase;
    public bool ifRun = false;

    public float speed = 3f;

    public float speedKoef = 0.9f;
    
    
    public LayerMask CollisionMask;

    public void OnTriggerEnter(Collider collider)
    {
        // This is a layer test against the mask bits. For example, a collider on layer 8 passes
        // only if bit 1<<8, which is 256, is set in CollisionMask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;
        
        // если не игрок
        HealthPlayer playerHealth = collider.gameObject.GetComponent<HealthPlayer>();
        if (playerHealth == null)
        {
            return;
        }

        playerHealth.TakeDamage(80, Random.value, 0.5f, -1, false);
        GameManager.Instance.Player.addImpulseFromEnemy(Vector3.forward*30f, Random.value);
    }
}
