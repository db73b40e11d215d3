/*
 * Runs one generated abyss battle room. Start scatters absorb objects, an optional moving ship and
 * bomb, traps and an optional SvetoforBase over the room's marker points, so SetAbbysRoom must be
 * called before Start. StartZone closes the doors and spawns the current wave. AddEnemy and
 * RemoveEnemy keep EnemyesNum as the live count, and RemoveEnemy, or the Update timer, moves
 * nowWaveNum to the next wave. After the last wave is cleared, or after KillAllAndOpenRoom, the
 * doors open and GoToParentZone hands GameManager.roomManager back to the parent DreamRoomManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class AbbysRoomManager : RoomManager {
	 
	/// <summary>
	/// Holds the delayed-activation coroutines started by SetActiveZoneEnemyes, so
	/// KillAllAndOpenRoom can stop the ones still pending.
	/// </summary>
	private ArrayList coroutines = new ArrayList();
	[Space(10)]
	private int nowWaveNum;
	/// <summary>
	/// Passed to every enemy through SetHitColorFromRoom; -1 until ChangeRoomColor sets it.
	/// </summary>
	public int roomColor = -1;
	private List<LaserCasterController> laserCasterControllers = new List<LaserCasterController>();

	/// <summary>
	/// Counts down while ifSpawnAfterTimer is set. While that flag is on, RemoveEnemy does not
	/// advance the wave, so the timer alone decides when the next wave appears.
	/// </summary>
	private float spawnTimer;
	private bool ifSpawnAfterTimer;
	public SvetoforBase svetofor;

	/// <summary>
	/// Once set by KillAllAndOpenRoom, Update, RemoveEnemy and pending activations do nothing; no
	/// code here clears it again.
	/// </summary>
	private bool ifKillThemAll;
	
	protected bool ifWasInUse;
	
	private AbysWawes abbysWawes;
	private AbbysRoomSpawnPoints abbysRoomSpawnPoints;

	public float lasersAtTime=5;

	private float lasersAtTimer;
	
	/// <summary>
	/// When true, Update revives one dead enemy every rebornTime seconds.
	/// </summary>
	public bool ifInfifinyWave;
	private float rebornTimer;
	public float rebornTime = 2;

	private List<AbsorbObject> absorbObjects = new List<AbsorbObject>();
	public bool ifHasAbsorbObjects;

	/// <summary>
	/// enemyes starts empty so AddItemToArray can grow it one enemy at a time.
	/// </summary>
	public override void Awake() {
		abbysWawes = GetComponent<AbysWawes>();
		enemyes = new EnemyControllerBase[0];
	}

	public override void Start() {
		rebornTimer = rebornTime;
		
		// Reads the spawn-point holder, so it fails unless SetAbbysRoom ran first.
		Doors = abbysRoomSpawnPoints.doors;
		
		AbsorbPoint[] absorbPoints = abbysRoomSpawnPoints.absorbPoints;
		int absorbLength = absorbPoints.Length;
		
		// Clamps the request to the points that exist; for example, absorbNum 5 with 3 points
		// becomes 3, so the loop below stays inside the array.
		if (abbysWawes.absorbNum > absorbLength) {
			abbysWawes.absorbNum = absorbLength;
		}

		// Shuffles the points with random sort keys; the first absorbNum of them receive objects.
		absorbPoints = absorbPoints.OrderBy(x => Random.Range(0, 100)).ToArray();
		

		for (int i = 0; i < abbysWawes.absorbNum; i++) {
			// Set inside the loop, so the flag is true only if at least one absorb object was
			// created.
			ifHasAbsorbObjects = true;

			absorbObjects.Add(Instantiate(AbbysManager.Instance.GetAbsorbObj(), absorbPoints[i].transform.position, new Quaternion(0, 0, 0, 0), transform).GetComponent<AbsorbObject>());
		}

		// The moving ship and, further down, the bomb each get an independent 35% chance, at a
		// random marker point.
		if (Random.value < 0.35f) {
			if (abbysRoomSpawnPoints.moveShipPoints.Length > 0) {
				MoveShipP moveShip = abbysRoomSpawnPoints.moveShipPoints[Random.Range(0, abbysRoomSpawnPoints.moveShipPoints.Length)];
				Instantiate(AbbysManager.Instance.GetMoveShip(), moveShip.transform.position, new Quaternion(0, 0, 0, 0), transform);
			}
		}
		
		
		
		TrapPoint[] trapPoints = abbysRoomSpawnPoints.trapPoints;
		trapPoints = trapPoints.OrderBy(x => Random.Range(0, 100)).ToArray();

		if (Random.value < 0.35f) {
			if (abbysRoomSpawnPoints.bombPoints.Length > 0) {
				BombPoint bombPoint = abbysRoomSpawnPoints.bombPoints[Random.Range(0, abbysRoomSpawnPoints.bombPoints.Length)];
				Instantiate(AbbysManager.Instance.GetBomb(), bombPoint.transform.position, new Quaternion(0, 0, 0, 0), transform);
			}
		}
		
		
		// Hands out shuffled trap points from the end, one distinct point per trap. For example,
		// with 4 points and trap counts 3 and 2, the traps use points 3, 2 and 1, then 0, and the
		// fifth trap is skipped. Once the counter reaches 0, break leaves only the inner loop, but
		// every later entry breaks at once.
		int trapCounter = trapPoints.Length;
		for (int i = 0; i < abbysWawes.abbysTraps.Length; i++) {
			for (int j = 0; j < abbysWawes.abbysTraps[i].count; j++) {
				if (trapCounter == 0) {
					break;
				}
				--trapCounter;
				Instantiate(AbbysManager.Instance.GetTrapObj(abbysWawes.abbysTraps[i].trapObj), trapPoints[trapCounter].transform.position, new Quaternion(0, 0, 0, 0), transform);
			}
		}


		// The SvetoforBase object takes a random marker position and keeps the prefab's own local
		// rotation.
		if (abbysWawes.ifSvetofor & abbysRoomSpawnPoints.svetoforPoints.Length > 0) {
			var position = abbysRoomSpawnPoints.svetoforPoints[Random.Range(0, abbysRoomSpawnPoints.svetoforPoints.Length)].transform.position;
			var someObj = AbbysManager.Instance.svetofors[Random.Range(0, AbbysManager.Instance.svetofors.Length)];
			svetofor = Instantiate(someObj, position, someObj.transform.localRotation, transform).GetComponent<SvetoforBase>();
		}
	}


	/// <summary>
	/// Passes the flag straight to the base OpenDoors; callers here pass true when the battle
	/// starts and false when it ends.
	/// </summary>
	public void CloseDoors(bool someBool) {
		OpenDoors(someBool);
	}

	/// <summary>
	/// Spawns the current wave before the room becomes GameManager.roomManager and closes. Then it
	/// starts the battle music, the player's long light, the SvetoforBase object and the absorb
	/// objects.
	/// </summary>
	public virtual void StartZone() {
		ifWasInUse = true;
		
		SetActiveZoneEnemyes();

		GameManager.Instance.roomManager = this;
		CloseDoors(true);
		
		SoundManager.Instance.PlaySoundByName("snd_closeRoom", transform.position);
		
		SoundManager.Instance.PlayBgMusicBattle();

		GameManager.Instance.Player.TurnLongLight(true);

		if (svetofor != null) {
			svetofor.StartZone();
		}
		
		if (ifHasAbsorbObjects) {
			foreach (var absorbObject in absorbObjects) {
				absorbObject.Activate();
			}
		}
	}

	/// <summary>
	/// Spawns count copies of each entry of the current wave at random enemy spawn points and adds
	/// each to enemyes. Enemies whose CheckIfNoEnemyCount is true are not counted. Only the wave's
	/// very first enemy is active at once; the rest wait in coroutines.
	/// </summary>
	private void SetActiveZoneEnemyes() {

		for (int i = 0; i < abbysWawes.allAbbysWaves[nowWaveNum].oneAbbysWave.Length; i++) {

			GameObject enemyObj = AbbysManager.Instance.GetEnemyObj(abbysWawes.allAbbysWaves[nowWaveNum].oneAbbysWave[i].enemyObj);
			for (int j = 0; j < abbysWawes.allAbbysWaves[nowWaveNum].oneAbbysWave[i].count; j++) {
				EnemyControllerBase anEnemy = Instantiate(enemyObj, GetAbbysPoint(), new Quaternion(0, 0, 0, 0), transform).GetComponent<EnemyControllerBase>();
				enemyes = AddItemToArray(enemyes, anEnemy);
				
				if (anEnemy is LaserCasterController) {
					AddLaserCaster((LaserCasterController)anEnemy);
				}
				
				// The first enemy of the wave is live immediately, so it gets the room color now;
				// the others get it when they activate.
				if (i == 0 & j == 0) {
					anEnemy.SetHitColorFromRoom(roomColor);

					if (!anEnemy.CheckIfNoEnemyCount()) {
						AddEnemy();
					}
				}
				else {
					// Counted at spawn, so killing the first enemy cannot end the wave while these wait.
					if (!anEnemy.CheckIfNoEnemyCount()) {
						AddEnemy();
					}
					anEnemy.gameObject.SetActive(false);
					IEnumerator coroutine = ActivateEnemyWithRandomTime(anEnemy);
					coroutines.Add(coroutine);
					StartCoroutine(coroutine);
				}
			}
		}

		// Arms the timer for the following wave. For example, if wave 1 has spawnTimer 4 while
		// wave 0 is spawning, wave 1 appears 4 seconds later whatever the kill count. A spawnTimer
		// of 0 or less leaves the next wave to RemoveEnemy.
		if (nowWaveNum + 1 < abbysWawes.allAbbysWaves.Length) {
			float time = abbysWawes.allAbbysWaves[nowWaveNum + 1].spawnTimer;
			if (time > 0) {
				ifSpawnAfterTimer = true;
				spawnTimer = time;
			}
		}
	}

	protected virtual void Update() {
		if (ifKillThemAll) {
			return;
		}
		
		if (ifSpawnAfterTimer) {
			spawnTimer -= Time.deltaTime;
			// Advancing here calls SetActiveZoneEnemyes, which may re-arm the timer for the wave
			// after this one.
			if (spawnTimer < 0) {
				ifSpawnAfterTimer = false;
				spawnTimer = 0;
				
				nowWaveNum++;
				SetActiveZoneEnemyes();
			}
		}
		

		// The reset sits inside the loop, so it happens only when at least one laser caster
		// exists.
		lasersAtTimer+=Time.deltaTime;
		if (lasersAtTimer > lasersAtTime) {
			foreach (var laserCasterController in laserCasterControllers) {
				laserCasterController.DoManualAttack();
				lasersAtTimer = 0;
			}
		}

		if (ifInfifinyWave) {
			rebornTimer-=Time.deltaTime;
			if (rebornTimer<0) {
				rebornTimer = rebornTime;
				RebornOneEnemy();
			}
		}
	}

	/// <summary>
	/// Picks a random dead enemy that is not a ShahmatController, reboots it and counts it again.
	/// It does nothing if none qualify.
	/// </summary>
	private void RebornOneEnemy() {
		
		List<EnemyControllerBase> availableEnemys = new List<EnemyControllerBase>();
		
		foreach (var enemyControllerBase in enemyes) {
			if (enemyControllerBase.isDead & !(enemyControllerBase is ShahmatController )) {
				availableEnemys.Add(enemyControllerBase);
			}
		}
		
		if (availableEnemys.Count==0) {
			return;
		}
		
		EnemyControllerBase oneEnemy = availableEnemys[Random.Range(0, availableEnemys.Count)];

		// The enemy is activated so Reboot runs on a live object. It is then switched off and on
		// again, which reruns its OnDisable and OnEnable.
		oneEnemy.gameObject.SetActive(true);
		oneEnemy.Reboot();
		oneEnemy.gameObject.SetActive(false);
		oneEnemy.gameObject.SetActive(true);

		Vector3 rebornPoint = GetAbbysPoint();
		
		oneEnemy.SetHitColorFromRoom(roomColor);
		// Re-counts the revived enemy, so its next death balances the decrement in RemoveEnemy.
		AddEnemy(); 

	}

	IEnumerator ActivateEnemyWithRandomTime(EnemyControllerBase item)
	{
		// Random.Range with int arguments excludes the upper bound, so the delay is either 0 or 1
		// second.
		yield return new WaitForSeconds(Random.Range(0, 2));
		
		// Skips activation if the room was force-cleared while this enemy waited.
		if (!ifKillThemAll) {
			item.gameObject.SetActive(true);
			item.SetHitColorFromRoom(roomColor);
		} 
	}
	
	private Vector3 GetAbbysPoint() {
		return abbysRoomSpawnPoints.enemySpawnPoints[Random.Range(0, abbysRoomSpawnPoints.enemySpawnPoints.Length)].transform.position;
	}
	
	public void SetAbbysRoom(AbbysRoomSpawnPoints someAbbysRoomSpawnPoints) {
		abbysRoomSpawnPoints = someAbbysRoomSpawnPoints;
	}

	/// <summary>
	/// Ends the battle by force. It opens the doors, zeroes the wave and the count, stops pending
	/// activations and kills spawned enemies. Half a second later it sweeps again and returns to
	/// the parent zone.
	/// </summary>
	public virtual void KillAllAndOpenRoom() {
		
		ifKillThemAll = true;
		ifSpawnAfterTimer = false;
		spawnTimer = 0;
		CloseDoors(false);
		nowWaveNum = 0;
		// Deaths caused below reach RemoveEnemy, which returns early because ifKillThemAll is
		// already set, so no new wave can start.
		EnemyesNum = 0;
		
		foreach (IEnumerator coroutine in coroutines) {
			StopCoroutine(coroutine);
		}
		
		coroutines = new ArrayList();
		
		foreach (EnemyControllerBase enemy in enemyes) {
			if (enemy.State!=null && enemy.State.IsSpawned) {
				enemy.DoDeath();
			}
		}


		StartCoroutine(KillAllAndOpenRoomAfterSomeTime());
	}

	/// <summary>
	/// The second sweep catches enemies that became spawned during the half-second wait.
	/// </summary>
	private IEnumerator KillAllAndOpenRoomAfterSomeTime() {
		yield return new WaitForSeconds(0.5f);
		
		foreach (EnemyControllerBase enemy in enemyes)
		{
			if (enemy.State!=null && enemy.State.IsSpawned) {
				enemy.DoDeath();
			}
		}
		
		GoToParentZone();
	}

	public override void AddEnemy() {
		EnemyesNum++;
	}

	/// <summary>
	/// Builds a new array one element longer, copies the old items and puts the new one last; for
	/// example, 2 items become 3. Each call costs a full copy.
	/// </summary>
	public static EnemyControllerBase[] AddItemToArray(EnemyControllerBase[] original, EnemyControllerBase itemToAdd)
	{
		EnemyControllerBase[] result = new EnemyControllerBase[original.Length + 1];
		for(int i = 0; i < original.Length; i++)
			result[i] = original[i];
		result[result.Length - 1] = itemToAdd;
		return result;
	}
	
	public void AddLaserCaster(LaserCasterController someLaser) {
		laserCasterControllers.Add(someLaser);
	}

	/// <summary>
	/// Decrements the live count and lets absorb objects check the dead enemy. It then decides on
	/// the next wave from that wave's settings: with ifSpawnAfterPrevWave set, or when no next wave
	/// exists, it waits for zero; otherwise it advances once the count drops to
	/// SpawnIfenemyLeftNum. A running spawn timer blocks either advance.
	/// </summary>
	public override void RemoveEnemy(EnemyControllerBase someEnemy) {
		if (ifKillThemAll) {
			return;
		}
		
		bool ifControlNext = true;
		int spawnIfEnemyLeftNum = 0;

		EnemyesNum--;

		if (ifHasAbsorbObjects & !(someEnemy is ShahmatController )) {
			foreach (var absorbObject in absorbObjects) {
				absorbObject.CheckAbsorbDistanse(someEnemy);
			}
		}

		// ifControlNext stays true on the last wave, so the final wave always has to be cleared
		// completely.
		if (nowWaveNum + 1 < abbysWawes.allAbbysWaves.Length)
		{
			ifControlNext = abbysWawes.allAbbysWaves[nowWaveNum + 1].ifSpawnAfterPrevWave;
			spawnIfEnemyLeftNum = abbysWawes.allAbbysWaves[nowWaveNum + 1].SpawnIfenemyLeftNum;
		}
		
		if (ifControlNext) {
			if (EnemyesNum <= 0) {
				// For example, with 3 waves and nowWaveNum 2, 2 + 1 == 3, so the room finishes
				// instead of spawning.
				if (nowWaveNum + 1 == abbysWawes.allAbbysWaves.Length) {
					EnemyesNum = 0;
					CloseDoors(false);
					GoToParentZone();
				}
				else {
					if (ifSpawnAfterTimer) {
						return;
					}

					nowWaveNum++;
					SetActiveZoneEnemyes();
				}
			}
		}
		else {
			// For example, with SpawnIfenemyLeftNum 2, the next wave spawns when the count falls
			// from 3 to 2, while two enemies are still alive.
			if (EnemyesNum <= spawnIfEnemyLeftNum) {

				if (ifSpawnAfterTimer) {
					return;
				}
				
				nowWaveNum++;
				SetActiveZoneEnemyes();
			}
		}
		
	}

	/// <summary>
	/// Turns off the long light, the SvetoforBase object and the absorb objects, and sends
	/// DoSomeAfterBattle to AfterRoomAction if set. It needs a parent carrying a DreamRoomManager,
	/// which becomes GameManager.roomManager.
	/// </summary>
	public virtual void GoToParentZone() {

		GameManager.Instance.Player.TurnLongLight(false);
		if (svetofor!=null) {
			svetofor.StopZone();
		}
			
		SoundManager.Instance.PlayBgMusicSilent();
		if (AfterRoomAction!=null) {
			AfterRoomAction.SendMessage("DoSomeAfterBattle");
		}
		
		
		if (ifHasAbsorbObjects) {
			foreach (var absorbObject in absorbObjects) {
				absorbObject.Deactivate();
			}
		}
		
		SoundManager.Instance.PlaySoundByName("snd_openRoom", transform.position);
		GameManager.Instance.roomManager = transform.parent.GetComponent<DreamRoomManager>();
	}

	public override void RebootRoom() {
		
	}

	
	public void RestartRoom() {
		
	}
	
	/// <summary>
	/// Stores the color for later spawns and recolors every living enemy that has a State.
	/// </summary>
	public override void ChangeRoomColor(int someInt) {

		roomColor = someInt;
		foreach (EnemyControllerBase enemyControllerBase in enemyes) {
			if (!enemyControllerBase.isDead & enemyControllerBase.State!=null) {
				enemyControllerBase.SetHitColorFromRoom(roomColor);
			}
		}
	}
	
}
