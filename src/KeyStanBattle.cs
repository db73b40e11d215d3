/*
 * When an object on a CollisionMask layer that has a PlayerCotroller enters the trigger, it calls
 * DestroyStone on every StoneStanArena in targets. It then destroys itself, so this fires at most
 * once.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class KeyStanBattle : MonoBehaviour
{
    public StoneStanArena[] targets;
    public LayerMask CollisionMask;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }

        PlayerCotroller playerCotroller = (PlayerCotroller)collider.gameObject.GetComponent(typeof(PlayerCotroller));
        if (playerCotroller != null)
        {
            foreach (StoneStanArena target in targets)
            {
                target.DestroyStone();
            }
            Destroy(this.gameObject);
        }
    }
}
