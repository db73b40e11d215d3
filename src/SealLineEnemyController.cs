/*
 * Variant that stands still while retreating and takes knockback as a bouncing slide. Each new hit
 * sets a horizontal impulse of fixed strength, and Update reflects it off walls and drops trail
 * objects more often the faster it moves. The inherited LateUpdate moves the enemy and decays the
 * impulse, and a movement sound plays every 2 s during GoToAttack.
 */
using UnityEngine;
public class SealLineEnemyController : EnemyController {
    private float soundMoveTimer;

    public float kickBackForce = 1f;
    public GameObject weaponTale;
    public float TaleTime = 1f;
    protected float TaleTimer;

    public override void AfterAttack()
    {
        agent.ResetPath();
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
            if (agent.isActiveAndEnabled) agent.ResetPath();
        }
    }

    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0)
    {
        // A repeated attackNum is ignored, so one attack pushes only once.
        if (LastHitNum != attackNum) LastHitNum = attackNum;
        else return;
        someVec.y = 0;
        // The push length is kickBackForce whatever the incoming size; someKickPower only decides
        // ifKicked.
        ImpulseForce = someVec.normalized * kickBackForce;
        ifKicked = someKickPower > 0;
    }

    public override void Update()
    {
        base.Update();
        if (isPaused) return;
        if (isDead) { return; }
        if (ImpulseForce.magnitude > 0.01f)
        {
            // Walls are probed 0.7 units ahead along the push; a hit reflects the impulse about
            // the wall normal so the enemy bounces.
            Vector3 wallNormal = CheckWallInStep_normal(ImpulseForce.normalized * 0.7f);
            if (wallNormal != Vector3.zero)
            {
                ImpulseForce = Vector3.Reflect(ImpulseForce, wallNormal);
            }

            if (weaponTale != null)
            {
                TaleTimer -= Time.deltaTime;
                if (TaleTimer < 0)
                {
                    // The interval shrinks with speed: TaleTime 1 at magnitude 2 gives one piece
                    // every 0.5 s.
                    TaleTimer = TaleTime / ImpulseForce.magnitude;
                    Vector3 spawnPoint = transform.position;
                    spawnPoint.y = 0;
                    GameObject tale = Instantiate(weaponTale, spawnPoint, new Quaternion(0, 0, 0, 0));
                }
            }
        }
        else
        {
            // Zeroed while still, so the next movement drops a trail at once.
            TaleTimer = 0f;
        }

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
            soundMoveTimer = 0f;
        }
    }
}
