/*
 * A single-use trigger: when an object on a CollisionMask layer that has a CanTakeDamage component
 * enters it, it flips the player left or right according to ifLeft, then destroys itself.
 */
using UnityEngine;

public class TurnPlayerToSomeone : MonoBehaviour {
    public LayerMask CollisionMask;
    public bool ifLeft = true;

    public virtual void OnTriggerEnter(Collider collider) {
        // For example, layer 8 tests mask bit 1 << 8, which is 256.
        if ((CollisionMask.value & (1 << (collider.gameObject.layer))) == 0) {
            return;
        }
        CanTakeDamage canTakeDamageObject = (CanTakeDamage) collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (canTakeDamageObject == null) {
            return;
        }

        if (ifLeft) {
            GameManager.Instance.Player.FlipToSide(-1);
        }
        else {
            GameManager.Instance.Player.FlipToSide(1);
        }

        Destroy(gameObject);
    }
}
