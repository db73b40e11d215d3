/*
 * Swaps scene objects when a conversation ends. Start hides every targetToEnable entry, and
 * OnConversationEnd shows them, hides targetToDisable, starts StanScript moving and releases the
 * player. Null arrays and null entries are skipped.
 */
using UnityEngine;

public class DialogEndStartStan_2Move : MonoBehaviour
{
    public GameObject[] targetToEnable;
    public GameObject[] targetToDisable;
    public StanBoss_2_mutate StanScript;

    void Start()
    {
        if (targetToEnable != null)
        {
            foreach (GameObject target in targetToEnable)
            {
                if (target != null)
                    target.SetActive(false);
            }
        }
    }

    public void OnConversationEnd()
    {
        if (targetToEnable != null)
        {
            foreach (GameObject target in targetToEnable)
            {
                if (target != null)
                    target.SetActive(true);
            }
        }
        if (targetToDisable != null)
        {
            foreach (GameObject target in targetToDisable)
            {
                if (target != null)
                    target.SetActive(false);
            }
        }
        // StanScript has no null check, unlike the arrays, so it has to be assigned.
        StanScript.StartMove();
        GameManager.Instance.Player.OnConversationEnd(null);
    }
}
