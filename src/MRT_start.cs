/*
 * Starts a conversation three seconds after the first collider on a CollisionMask layer enters
 * this trigger, once only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class MRT_start : MonoBehaviour
{
    public LayerMask CollisionMask;
    public ConversationTrigger mindTrigger;
    bool ifUsed;
    public GameObject StanObj;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }
        // A collider on layer 8 passes only if bit 1<<8 (256) is set in the mask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        // Set before the wait, so further entries during the 3 s delay cannot start a second
        // coroutine.
        ifUsed = true;
        StartCoroutine(StartDialoge());
    }

    private IEnumerator StartDialoge()
    {
        yield return new WaitForSeconds(3);
        mindTrigger.OnUse();
    }
}
