/*
 * Arena column that rises once its zone is active and drops when hit. Update raises it after
 * firstTime plus upTime, then again upTime after each drop. A hit lowers it, makes it passable
 * and, while the zone's doors are open, spawns EnemyToSpawn. LateUpdate copies upState to the
 * animator every frame.
 */
using UnityEngine;
using UnityEngine.AI;

public class ArenaColonna : MGHitObject, CanTakeDamage
{
	public float firstTime=2;
	public float upTime=2;

	private float upTimer;
	
	private CapsuleCollider capCollider;
	public GameObject EnemyToSpawn;
	
	private NavMeshObstacle navMesh;
	
	/// <summary>
	/// 0 means not yet risen, 1 means up and -1 means knocked down; Update raises the column
	/// whenever the state is below 1.
	/// </summary>
	private int upState=0;

	private int nowHitNum = 0;

	public int GetUpState() {
		return upState;
	}

	public ArenaZoneWithSpawn arenaZoneWithSpawn;
	
	private void Awake() {
		// The first rise waits firstTime plus upTime, 4 seconds with the defaults; later rises
		// wait upTime.
		upTimer = upTime + firstTime;
		capCollider = GetComponent<CapsuleCollider>();
		capCollider.isTrigger = true;
		navMesh = GetComponent<NavMeshObstacle>();
		navMesh.enabled = false;
	}

	private void Update() {
		if (upState < 1 && arenaZoneWithSpawn.ifZoneActivated) {
			upTimer-=Time.deltaTime;
			if (upTimer < 0) {
				upTimer = upTime;
				UpIt();
			}
		}
	}

	private void LateUpdate() {
		anima.SetInteger("stateUP", upState);
	}

	public void UpIt() {
		
		upState = 1;
		nowHitNum = 0;
		// While up, the column is solid and carves the nav mesh; a hit turns both back off.
		capCollider.isTrigger = false;
		navMesh.enabled = true;
	}
	
	public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false) {
		
		SoundManager.Instance.PlaySoundByName("snd_colonnaHit", transform.position);

		nowHitNum++;
		upState = -1;

		capCollider.isTrigger = true;
		navMesh.enabled = false;

		if (arenaZoneWithSpawn.DoorsOpened) {
			AddEnemyToZone();
		}

		return true;
	}

	public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false) {
		return false;
	}

	private void AddEnemyToZone() {
		arenaZoneWithSpawn.SpawnEnemyFromPrefab(EnemyToSpawn);
	}

	public void DoMove(int[] someInts, int someInt) {
		SoundManager.Instance.PlaySoundByName("snd_colonnaLight", transform.position);
		// The trigger name is the integer at someInts[someInt] written as text.
		anima.SetTrigger(someInts[someInt].ToString());
	}

	public void ResetAllStates() {
		
	}
}
