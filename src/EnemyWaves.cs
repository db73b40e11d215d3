/*
 * Holds one wave's setup for DreamRoomManager: its enemies, a start timer and an early-start
 * threshold.
 */
using UnityEngine;

public class EnemyWaves : MonoBehaviour {

    public float spawnTimer;
    public int SpawnIfenemyLeftNum;

    [Space ( 10 )]
    public bool ifSpawnAfterPrevWave = true;

    public EnemyControllerBase[] enemyes;

    void Start () {
    
    }
    
     void Update () {
    
    }
}
