/*
 * Exit trigger. A collider on a masked layer points the player's conversation start at this door,
 * records nextAbbys as the next room type and starts the fading teleport. It has no latch, so each
 * entry repeats this.
 */
using UnityEngine;

public class ExitDoorAbbys : MonoBehaviour
{
    public NextAbbysEnum nextAbbys;
    
    
    public LayerMask CollisionMask;

    public void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        
        GameManager.Instance.Player.OnConversationStart(transform);
        AbbysManager.Instance.SetNextAbbys(nextAbbys);
        GameManager.Instance.TeleportWithFadeInOutAbbys();
    }
}
