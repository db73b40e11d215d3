/*
 * Starts its room's fight the first time a player enters. A hit from a CollisionMask layer sends
 * StartAll to objectToMessage. A collider with PlayerCotroller starts the sibling DreamRoomManager
 * and ShahmatRules, then pulls the other player over.
 */
using UnityEngine;

public class EnterZoneTrigger : MonoBehaviour
{
    public LayerMask CollisionMask;

    bool ifUsed = false;

    private bool ifShahmat;

    public GameObject objectToMessage;

    ShahmatRules shahmatRules;
    DreamRoomManager dreamRoomManager;

    void Awake ()
    {
        shahmatRules = gameObject.GetComponent<ShahmatRules>();
        dreamRoomManager = gameObject.GetComponent<DreamRoomManager>();
        
        if (shahmatRules != null)
        {
            ifShahmat = true;
        }
    }

    public void OnTriggerEnter ( Collider collider )
    {
        // ifUsed is what blocks repeat entries, since Unity still sends trigger messages to
        // disabled components.
        if ( ifUsed )
        {
            return;
        }

        if ( ( CollisionMask.value & ( 1 << collider.gameObject.layer ) ) == 0 )
        {
            return;
        }
        PlayerCotroller pc = collider.transform.gameObject.GetComponent<PlayerCotroller> ();
        if(objectToMessage != null)
        {
            // Sent on every matching entry until a player uses the trigger, even for non-player
            // colliders.
            objectToMessage.SendMessage("StartAll");
        }

        if ( pc != null )
        {
            if (dreamRoomManager != null )
            {
                dreamRoomManager.StartZone();
            }
            if(ifShahmat)
            {
                shahmatRules.StartZone();
            }
            ifUsed = true;
            GameManager.Instance.TeleportAnotherPlayerToPlayer( pc.ifSecondPlayer );
            enabled = false;
        }
    }

    public void DisableTrigger()
    {
        ifUsed = true;
        enabled = false;
    }

    public void Reboot ()
    {
        ifUsed = false;
    }
}
