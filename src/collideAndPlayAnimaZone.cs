/*
 * The first collider on a CollisionMask layer sets inUse, which nothing here resets, and clears
 * the player's InDialogueZone flag. When ActionAnimaName is set, it also sets that animator bool
 * plus InDialog and passes this transform to Player.OnConversationStart.
 */
using UnityEngine;

public class CollideAndPlayAnimaZone : MonoBehaviour
{
    public LayerMask CollisionMask;

    public bool inUse = false;

    public string ActionAnimaName = string.Empty;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }

        if (inUse)
        {
            return;
        }

        GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
        inUse = true;

        if (ActionAnimaName != string.Empty)
        {
            GameManager.Instance.Player.m_Animator.SetBool(ActionAnimaName, true);
            GameManager.Instance.Player.m_Animator.SetBool("InDialog", true);
            GameManager.Instance.Player.OnConversationStart(transform);
        }
    }
}
