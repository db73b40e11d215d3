/*
 * Arena helper driven by a string state machine. In idle it drifts in a turning circle until its
 * timer runs out, while the zone is active and more enemies are still due. It then targets a
 * random raised column, and in TurnOn it hits that column, which knocks it down and may spawn an
 * enemy. ThinkWhatDoNext picks the next state from the zone's enemy count, and RefreshHelperRoom
 * moves the helper into ArenaManager's current zone.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class ArenaCrockHelper : BaseHelper
{
	 public float idleTime = 2f;

	 public ArenaZoneWithSpawn arenaZoneWithSpawn { get; set; }
	
	 private float idleTimer;

	 public ArenaManager arenamManager;
	 
	 public override void Start() {
		 base.Start();

		 arenaZoneWithSpawn = arenamManager.nowArenaZoneWithSpawn;
		 
		 SwitchStatus("idle");
		 // The first idle wait is random, between 0 and idleTime + 2 seconds.
		 idleTimer = Random.value * (idleTime + 2f);

		 _direction = (Quaternion.Euler (0f, Random.Range(0,360), 0f) * Vector3.right);
	 }

	 public void RefreshHelperRoom() {
		 arenaZoneWithSpawn = arenamManager.nowArenaZoneWithSpawn;
		 transform.position = arenaZoneWithSpawn.transform.position;
		 basePos = transform.position;
		 SwitchStatus("idle");
		 idleTimer = Random.value * (idleTime + 2f);

		 _direction = (Quaternion.Euler (0f, Random.Range(0,360), 0f) * Vector3.right);
	 }
	 
	 public override void Update() {
		if (State == "gotoRandomReadyColonn") {
			// Follows the column until within 5 units; after that ifToTarget stays false and
			// targetPos is no longer updated.
			if (Vector3.Distance(transform.position, myTarget.position) > 5 & ifToTarget) {
				targetPos = myTarget.position;
			}
			else {
				ifToTarget = false;
			}
		} 
		else if (State == "goBack") {
			
		} 
		else if (State == "idle") {
			if (arenaZoneWithSpawn.ifZoneActivated & !arenaZoneWithSpawn.arenaManager.ifNoMoreEnemy) {
				idleTimer -= Time.deltaTime;
				if (idleTimer < 0) {
					SwitchStatus("gotoRandomReadyColonn");
					return;
				}
			}

			_direction = (Quaternion.Euler (0f, _rot * Time.deltaTime, 0f) * _direction);
			transform.position += _direction * Time.deltaTime;
		}
		else if (State == "TurnOn") {
			// Hits the column once and picks the next state in the same frame.
			myTarget.gameObject.GetComponent<ArenaColonna>().TakeDamage(10, Random.value, 0, -1);
			ThinkWhatDoNext();
		}
	 }

	 /// <summary>
	 /// For example, with 7 enemies the helper goes back, with 2 it seeks another column, and with
	 /// 3 to 6 it has a 20% chance to stay in TurnOn and hit the same target next frame, otherwise
	 /// it goes back.
	 /// </summary>
	 private void ThinkWhatDoNext() {
		 
		 if (!arenaZoneWithSpawn.ifZoneActivated || arenaZoneWithSpawn.arenaManager.ifNoMoreEnemy) {
			 SwitchStatus("idle");
			 return;
		 }
		 
		 if (arenaZoneWithSpawn.EnemyesNum > 6) {
			 SwitchStatus("goBack");
			 return;
		 }

		 if (arenaZoneWithSpawn.EnemyesNum < 3) {
			 SwitchStatus("gotoRandomReadyColonn");
			 return;
		 }

		 if (Random.value < 0.2f) {
			 SwitchStatus("TurnOn");
			 return;
		 }
		 
		 SwitchStatus("goBack");
	 }

	 public override void SwitchStatus(string someStat) {
		 State = someStat;
		 switch (someStat) {
			 case "gotoRandomReadyColonn":
				 ifToTarget = true;
				 lastPos = transform.position;
				 // Falls back to idle when no column is up.
				 if(!FindOneReadyColonn()) {
					 SwitchStatus("idle");
					 return;
				 }

				 targetPos = myTarget.transform.position;
				 StartCoroutine(MoveThis("TurnOn"));
				 break;

			 case "goBack":
				 lastPos = transform.position;
				 targetPos = basePos;
				 StartCoroutine(MoveThis("idle"));
				 break;

			 case "idle":
				 // Idle drift continues along the last move. If targetPos equals lastPos the
				 // direction is zero and the helper stays still.
				 _direction = (targetPos - lastPos).normalized;
				 idleTimer = (idleTime + Random.value*2);
				 break;
		 }
	 }
	 
	 private bool FindOneReadyColonn()
	 {
		 List<ArenaColonna> availablePortals = new List<ArenaColonna>();
		
		 foreach (ArenaColonna towerPortal in arenaZoneWithSpawn.abbysRoomSpawnPoints.ArenaColonns) {
			 // Only columns whose state is 1, that is fully up, can be targeted.
			 if(towerPortal.GetUpState()==1) {
			 availablePortals.Add(towerPortal);}
		 }
		
		 if (availablePortals.Count==0) {
			 return false;
		 }

		 myTarget = availablePortals[Random.Range(0, availablePortals.Count)].transform;
		 
		 return true;
	 }

	public override void UpdateAnimator() {

	}
}
