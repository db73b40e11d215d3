/*
 * Inspector data for one abyss room, read by AbbysRoomManager: the waves with their spawn
 * conditions, the trap counts, the number of absorb objects and whether to place a SvetoforBase
 * object.
 */
using UnityEngine;

public class AbysWawes : MonoBehaviour
{
	public AllAbbysWaves[] allAbbysWaves;
	public Traps[] abbysTraps;
	public int absorbNum;
	public bool ifSvetofor;
	
	[System.Serializable]
	public struct AllAbbysWaves {
		/// <summary>
		/// A value above 0 makes this wave spawn that many seconds after the previous wave spawned.
		/// </summary>
		public float spawnTimer;
		public bool ifSpawnAfterPrevWave;
		public int SpawnIfenemyLeftNum;
		public OneAbbysWave[] oneAbbysWave;
	}
	
	[System.Serializable]
	public struct OneAbbysWave {
		public EnemyesEnum enemyObj;
		public int count;
	}
	
	[System.Serializable]
	public struct Traps {
		public TrapEnum trapObj;
		public int count;
	}
	
	public void Awake() {

	}
}
