/*
 * Variant that stays put while retreating. DestBackFromPlayer only stops the agent until
 * GoAroundTimer passes and then queues a waited approach, and Update adds a movement sound every 2
 * s during GoToAttack.
 */
using UnityEngine;
public class SealEnemyController : EnemyController {
    private float soundMoveTimer;

    public override void AfterAttack()
    {
        agent.ResetPath();
        // Clearing the wait timer makes the after-attack pause start fresh.
        WaitingToStartTimer = 0f;
        SwitchStatus("BackFromPlayer");
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
    }

    public override void DestBackFromPlayer()
    {
        if (BackFromPlayerTimer < Parameters.GoAroundTimer)
        {
            agent.ResetPath();
        }
        else
        {
            SwitchStatus("GoToAttack");
            State.IsWaitingToStart = true;
            agent.ResetPath();
        }
    }

    public override void Update()
    {
        base.Update();
        if (isPaused) return;
        if (isDead) { return; }
        if (State.AIStatus == "GoToAttack")
        {
            soundMoveTimer -= Time.deltaTime;
            if (soundMoveTimer < 0)
            {
                soundMoveTimer = 2f;
                SoundManager.Instance.PlaySoundByName("snd_worm_move", transform.position);
            }
        }
        else
        {
            // Resetting to 0 lets the sound play on the first frame of the next approach.
            soundMoveTimer = 0f;
        }
    }
}
