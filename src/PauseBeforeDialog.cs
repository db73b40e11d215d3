/*
 * When the first collider on a CollisionMask layer enters, optionally locks the player through
 * OnConversationStart at once, then starts the conversation after pauseTime seconds; later entries
 * are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class PauseBeforeDialog : MonoBehaviour
{
    public LayerMask CollisionMask;
    bool ifUsed;
    public ConversationTrigger mindTrigger;
    public float pauseTime = 2f;
    public bool ifBlockPlayerMovement=true;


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
        // Set before the delay, so repeat entries during pauseTime cannot start a second
        // conversation.
        ifUsed = true;

        if (ifBlockPlayerMovement)
        {
            // Only the start is called here, with this transform passed in; nothing in this class
            // releases the player again.
            GameManager.Instance.Player.OnConversationStart(transform);
        }
        StartCoroutine(StartDialoge());
    }

    private IEnumerator StartDialoge()
    {
        yield return new WaitForSeconds(pauseTime);
        mindTrigger.OnUse();
    }
}
