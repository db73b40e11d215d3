/*
 * Declares a Steamworks callback for the game overlay, together with an overlay handler, an
 * achievement method and a short wait coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;


public class SteamScript : MonoBehaviour
{
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    private void OnEnable()
    {
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
    }

    public void UnlockAchievement(string someString)
    {
    }

    private IEnumerator WaitFrameAndStore()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so this wait lasts 0.1 s even while the
        // game is paused.
        yield return new WaitForSecondsRealtime(0.1f);
    }
}
