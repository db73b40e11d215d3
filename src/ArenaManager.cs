/*
 * Tracks the arena's level and the enemy budget for it. AddOneEnemy sets ifNoMoreEnemy once the
 * counter reaches enemyTotal. StartNextLevel resets the counter, moves to the next zone and its
 * VFX, and relocates the helper.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaManager : MonoBehaviour
{
	public int[] enemyesInWawes;
	private int enemyCounter = 0;
	private int nowWave = 0;
	private int nowLevel = 0;

	public GameObject[] particles_VFX;
	
	public ArenaZoneWithSpawn[] arenaZoneWithSpawn;
	
	
	public int enemyTotal { get; set; }
	public bool ifNoMoreEnemy { get; set; }
	public ArenaZoneWithSpawn nowArenaZoneWithSpawn { get; set; }

	public ArenaCrockHelper arenaHelper;

	public Text LeaderBoard;

	private void Awake() {
		// Level 0's zone is chosen in Awake, before other objects' Start can read it.
		nowArenaZoneWithSpawn = arenaZoneWithSpawn[nowLevel];
		EnableVFX();
	}

	private void EnableVFX() {
		foreach (GameObject vfx in particles_VFX) {
			vfx.SetActive(false);
		}
		
		// Shows only the current level's VFX, so particles_VFX needs one entry per level.
		particles_VFX[nowLevel].SetActive(true);
	}

	public void StartNextLevel() {
		nowWave = 0;
		enemyCounter = 0;
		nowLevel ++;
		ifNoMoreEnemy = false;
		// nowWave is never raised here, so enemyTotal always comes from enemyesInWawes[0].
		enemyTotal = enemyesInWawes[nowWave];
		nowArenaZoneWithSpawn = arenaZoneWithSpawn[nowLevel];
		EnableVFX();
		arenaHelper.RefreshHelperRoom();
	}
	
	void Start () {
		
		ifNoMoreEnemy = false;
		enemyTotal = enemyesInWawes[nowWave];
		CleanLeaders();
	}
	
	public void AddOneEnemy(){
		enemyCounter++;
		
		// For example, with enemyTotal 10 the tenth call sets ifNoMoreEnemy.
		if (enemyCounter >= enemyTotal) {
			ifNoMoreEnemy = true;
		}
		else {
			ifNoMoreEnemy = false;
		}
	}

	public void CleanLeaders() {
		LeaderBoard.text = string.Empty;
	}
}
