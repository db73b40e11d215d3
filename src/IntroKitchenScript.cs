/*
 * Sets character animator flags and plays a delayed sound when the kitchen conversation reaches
 * dialogue entries whose ids match the configured fields. When the conversation ends it hands
 * control to IntroController.GoToBoat. The id fields default to -1 and must be set to real entry
 * ids to react.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroKitchenScript : MonoBehaviour
{
    public Animator pamAnima;
    public Animator stanAnima;

    public IntroController introController;

    public int ActID_StanFall = -1;
    public int ActID_PamLook = -1;
    public int ActID_PamScare = -1;

    void Awake(){}

    public void OnConversationLine(Subtitle subtitle)
    {
        if (subtitle.dialogueEntry.id == ActID_StanFall)
        {
            stanAnima.SetBool("ifFall", true);
            StartCoroutine(Stan_fall());
        }
            
        else if (subtitle.dialogueEntry.id == ActID_PamLook)
            pamAnima.SetBool("ifLook", true);

        else if (subtitle.dialogueEntry.id == ActID_PamScare)
            pamAnima.SetBool("ifScare", true);
    }

    IEnumerator Stan_fall()
    {
        // The delay lets the fall animation play before its sound.
        yield return new WaitForSeconds(1.8f);

        SoundManager.Instance.PlaySoundByName("snd_Stan_fall", transform.position);
    }

    public void OnConversationEnd()
    {
        introController.GoToBoat();
    }
}
