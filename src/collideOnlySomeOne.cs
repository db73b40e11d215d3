/*
 * On contact with an object whose layer is outside CollisionMask, collision between that collider
 * and this object's BoxCollider is switched off.
 */
using UnityEngine;

public class CollideOnlySomeOne : MonoBehaviour
{
    public LayerMask CollisionMask;

    public GameObject Owner;

    private void OnCollisionEnter(Collision collision)
    {
        if ((CollisionMask.value & 1 << collision.gameObject.layer) == 0)
        {
            Physics.IgnoreCollision(collision.collider, GetComponent<BoxCollider>());
            return;
        }

    }
}
