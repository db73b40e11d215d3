/*
 * When a collider on a layer in CollisionMask enters the trigger, it passes this object's parent
 * to GUIManager.AddRemoveShop, so this object needs a parent.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;


public class Npc_Trader : MonoBehaviour
{
    public LayerMask CollisionMask;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;
        GUIManager.Instance.AddRemoveShop(this.gameObject.transform.parent.gameObject);
    }
}
