/*
 * Starts a boss fight once: the first collider on a CollisionMask layer that carries a
 * PlayerCotroller switches to boss music track bossMusNum, starts bossController and asks
 * GameManager to bring the other player over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossFinalZone : MonoBehaviour
{
    public LayerMask CollisionMask;

    bool ifUsed = false;

    public BossControllerBase bossController;
    public int bossMusNum;

    private void Awake()
    {

    }

    private void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }

        if (ifUsed)
        {
            return;
        }

        PlayerCotroller pt = collider.gameObject.GetComponent<PlayerCotroller>();
        if (pt != null)
        {
            // Set before the calls below, so any later entry, even by the other player, is
            // ignored.
            ifUsed = true;
            SoundManager.Instance.PlayBossMus(bossMusNum);
            bossController.StartBoss();

            GameManager.Instance.TeleportAnotherPlayerToPlayer(pt.ifSecondPlayer);
        }
    }
    IEnumerator WaitForEndGame()
    {
        yield return new WaitForSeconds(4.0f);
        SoundManager.Instance.StopBackgroundMusic();
        SoundManager.Instance.PlaySoundByName("snd_wordsChange", transform.position);
    }
}
