/*
 * Reports its triggerNum to a ThreeTriggersForDoor the first time a collider enters that is on a
 * CollisionMask layer and carries a HealthPlayer component.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class OneTriggerDoor : MonoBehaviour
{

    public int triggerNum;
    public LayerMask CollisionMask;
    public bool ifUsed;
    public ThreeTriggersForDoor threeTriggersForDoor;

    public void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        // The layer test alone is not enough; a collider on a matching layer without HealthPlayer
        // is ignored and does not use up the trigger.
        if (collider.gameObject.GetComponent(typeof(HealthPlayer)) == null)
        {
            return;
        }
        // triggerNum must be 0, 1 or 2, the indexes of the receiver's array.
        threeTriggersForDoor.SetOneTriggerOn(triggerNum);
        ifUsed = true;

    }
}
