/*
 * An enemy that keeps going back to attacking, skips DestBackFromPlayer, resets its health every
 * frame and bounces its knockback off walls.
 */
using UnityEngine;


public class Second_Baby : EnemyController
{
    float soundMoveTimer;
    public float kickBackForce = 1;

    public override void Awake()
    {
        base.Awake();
        healthEnemy = GetComponent<HealthEnemy>();
    }
    public override void AfterAttack()
    {
        // After each attack it returns straight to GoToAttack and waits to start again.
        agent.ResetPath();
        WaitingToStartTimer = 0;
        SwitchStatus("GoToAttack");
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
    }

    public override void DestBackFromPlayer()
    {
        return;
    }
    public override void Update()
    {
        base.Update();
        
        if (isPaused)
        {
            return;
        }
        if (isDead)
        {
            return;
        }
        healthEnemy.CurrentHealth = 10000;//чтоб не умер от урона отбитого 

        // Probes 0.7 units along the impulse, and a wall hit reflects the impulse about the wall
        // normal, so knockback bounces.
        if (ImpulseForce.magnitude > 0.01f)
        {
            Vector3 normalOfWall = CheckWallInStep_normal(ImpulseForce.normalized * 0.7f);
            if (normalOfWall != Vector3.zero)
            {
                ImpulseForce = Vector3.Reflect(ImpulseForce, normalOfWall);
            }
        }
    }

    public override void GetDemage()
    {
        
        // A hit during Attack cancels it back to GoToAttack.
        if (State.AIStatus == "Attack")
        {
            
            State.AIStatus = "GoToAttack";
            State.IsWaitingToStart = true;
        }
        SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit", transform.position);
    }
}
