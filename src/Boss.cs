/*
 * Drives a boss through a fixed attack cycle: fallen objects, spawned objects, both guns firing,
 * then cover bombing, and back to fallen. ChangeState ends the current state and starts the new
 * state's attack. It then copies that attack's stateTime into stateTimer and launches
 * WaitForNextState, which sleeps that long and calls ChangeState again with the stored nextState.
 * Only leaving the guns state needs cleanup, where both guns stop firing. The intro and idle
 * states start nothing and schedule no transition, so the cycle halts there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour
{
    public SpawnObjectsToPoints spawnObjectsToPoints;
    public SpawnFallenObj spawnFallenObj;
    public CoverBombing coverBombing;

    public BossGun bossGun_L, bossGun_R;

    /// <summary>
    /// Seconds the current state lasts. It is set from the active attack's stateTime just before
    /// WaitForNextState starts reading it.
    /// </summary>
    public float stateTimer;

    public enum Boss_1_states
    {
        intro,
        fallen,
        guns,
        spawn,
        coverBomb,
        idle,
    }

    public Boss_1_states nowState;
    public Boss_1_states nextState;

    /// <summary>
    /// Enters the cycle at fallen. EndState first runs cleanup for whatever nowState already holds,
    /// which is intro by default and does nothing.
    /// </summary>
    private void Start()
    {
        ChangeState(Boss_1_states.fallen);
    }

    /// <summary>
    /// Stops no coroutine, so a wait already running from an earlier call still fires and switches
    /// to whatever nextState holds when it ends.
    /// </summary>
    public void ChangeState(Boss_1_states someState)
    {
        // Cleanup reads the old nowState, so it must run before nowState is overwritten.
        EndState();

        nowState = someState;
        switch (nowState)
        {
            case Boss_1_states.intro:
                break;
            case Boss_1_states.fallen:
                StartFallen();
                stateTimer = spawnFallenObj.stateTime;
                nextState = Boss_1_states.spawn ;
                StartCoroutine(WaitForNextState());
                break;
            case Boss_1_states.guns:
                StartGuns();
                // Both guns share the left gun's duration, a fixed 10 seconds.
                stateTimer = bossGun_L.stateTime;
                nextState = Boss_1_states.coverBomb;
                StartCoroutine(WaitForNextState());
                break;
            case Boss_1_states.spawn:
                StartSpawn();
                stateTimer = spawnObjectsToPoints.stateTime;
                nextState = Boss_1_states.guns;
                StartCoroutine(WaitForNextState());
                break;
            case Boss_1_states.coverBomb:
                StartBombing();
                stateTimer = coverBombing.stateTime;
                nextState = Boss_1_states.fallen;
                StartCoroutine(WaitForNextState());
                break;
            default:
                break;
        }

    }

    void EndState()
    {
        switch (nowState)
        {
            case Boss_1_states.intro:
                break;
            case Boss_1_states.fallen:
                break;
            case Boss_1_states.guns:
                StopGuns();
                break;
            case Boss_1_states.spawn:
                break;
            case Boss_1_states.idle:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Example: in guns, stateTimer is 10 and nextState is coverBomb, so ten seconds later StopGuns
    /// runs and bombing starts.
    /// </summary>
    IEnumerator WaitForNextState()
    {
        yield return new WaitForSeconds(stateTimer);
        ChangeState(nextState);
    }

    void StartBombing()
    {
        coverBombing.Spawn();
    }

    void StartGuns()
    {
        bossGun_L.StartFire();
        bossGun_R.StartFire();
    }

    void StopGuns()
    {
        bossGun_L.StopFire();
        bossGun_R.StopFire();
    }

    void StartFallen()
    {
        spawnFallenObj.Spawn();
    }

    void StartSpawn()
    {
        spawnObjectsToPoints.Spawn();
    }
}
