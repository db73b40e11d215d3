/*
 * Stationary spawner whose body sinks and rises. While ifNormal, the body sinks over about a
 * second and then, in status "spawn", creates a random prefab every spawnTimer seconds while
 * spawnNum is below spawnNumMax; spawned units report back through spawnedUnitDie. A kicked
 * FollovingBombJump entering the trigger is destroyed and clears ifNormal. The body then rises,
 * enables the BoxCollider and sets IsSpawned, and after standUPTimer returns to normal and sinks.
 * LateUpdate mirrors the four phase flags to BodyAnima.
 */
using UnityEngine;

public class BombSpawner : EnemyControllerBase
{
		public Animator BodyAnima;
		public Animator LukAnima;
		public int spawnNum = 0;
		private float spawnTime = 0;

		public LayerMask eatMask;

		//for bomb
		public bool ifNormal = true;
		/// <summary>
		/// Length in seconds of each rise or sink phase; reset to 1 after every phase.
		/// </summary>
		private float goUPDownTimer = 1;
		/// <summary>
		/// The first exposure lasts 4 seconds; the timer then resets to 1, so later ones last 1
		/// second.
		/// </summary>
		public float standUPTimer = 4;

		public GameObject[] ObjectsToSpawn;

		public int spawnNumMax = 2;
		public float spawnTimer = 0.5f;


		public override void Awake ()
		{
				// Every cast to AIStateBomb in this class relies on this component being present.
				State = GetComponent<AIStateBomb> ();
				State.Initialize ();
		}

		public override void Start ()
		{

				State.AIStatus = "spawn";
		}

		public override void DoDeath ()
		{
				_EnemyMelee.resetAttackState ();
				isDead = true;
				State.isDead = true;
				GameManager.Instance.roomManager.RemoveEnemy (this);
				GetComponent<CapsuleCollider> ().enabled = false;
				base.DoDeath ();

		}

		public override void GetDemage ()
		{

		}

		public override void Update ()
		{
				if (isDead) {
						_EnemyMelee.resetAttackState ();
						State.ToDeathStates ();
						return;
				}
				Vector3 _PosOfBody = BodyAnima.gameObject.transform.position;

				if (ifNormal) {
						if (((AIStateBomb)State).ifUP) {
								((AIStateBomb)State).ifUP = false;
								((AIStateBomb)State).ifGoDown = true;
						} else if (((AIStateBomb)State).ifGoDown) {
								State.IsSpawned = false;
								goUPDownTimer -= Time.deltaTime;

								// Lerp with t = deltaTime closes a fraction of the gap each frame
								// (at 0.02 s, 2% toward -1.78); when the timer ends the body snaps
								// to -1.78.
								BodyAnima.gameObject.transform.position = new Vector3 (_PosOfBody.x, Mathf.Lerp (_PosOfBody.y, -1.78f, Time.deltaTime), _PosOfBody.z);

								if (goUPDownTimer < 0) {
										goUPDownTimer = 1;
										((AIStateBomb)State).ifGoDown = false;
										((AIStateBomb)State).ifDown = true;
										BodyAnima.gameObject.transform.position = new Vector3 (_PosOfBody.x, -1.78f, _PosOfBody.z);
										State.AIStatus = "spawn";
										// The BoxCollider is off while the body is down and on
										// while it is up.
										GetComponent<BoxCollider> ().enabled = false;
										BodyAnima.gameObject.GetComponent<TestScript> ().turnOFF (-500);
										LukAnima.gameObject.GetComponent<TestScript> ().turnOFF (-500);
										spawnNum = 0;
								}
						}
						// Initialize sets ifDown and Start sets "spawn", so spawning begins at
						// once; status "wait" stops it.
						if (State.AIStatus == "spawn") {
								spawnTime += Time.deltaTime;
								if (spawnTime > spawnTimer) {
										spawnTime = 0;
										if (spawnNum < spawnNumMax) {
												Spawn ();
										} else {
												spawnNum = spawnNumMax;
										}
								}
						}
				} else if (((AIStateBomb)State).ifDown || ((AIStateBomb)State).ifGoDown) {
						((AIStateBomb)State).ifDown = false;
						((AIStateBomb)State).ifGoDown = false;
						((AIStateBomb)State).IfGoUp = true;
				} else if (((AIStateBomb)State).IfGoUp) {
						goUPDownTimer -= Time.deltaTime;

						// Rises toward y = 0 the same way as the sink, then snaps at the end of
						// the phase.
						BodyAnima.gameObject.transform.position = new Vector3 (_PosOfBody.x, Mathf.Lerp (_PosOfBody.y, 0, Time.deltaTime), _PosOfBody.z);

						if (goUPDownTimer < 0) {
								goUPDownTimer = 1;
								((AIStateBomb)State).IfGoUp = false;
								((AIStateBomb)State).ifUP = true;
								BodyAnima.gameObject.transform.position = new Vector3 (_PosOfBody.x, 0, _PosOfBody.z);
								State.AIStatus = "wait";
								State.IsSpawned = true;
								GetComponent<BoxCollider> ().enabled = true;
								BodyAnima.gameObject.GetComponent<TestScript> ().turnON ();
								LukAnima.gameObject.GetComponent<TestScript> ().turnON ();
						}
				} else if (((AIStateBomb)State).ifUP) {
						standUPTimer -= Time.deltaTime;
						if (standUPTimer < 0) {
								standUPTimer = 1;
								ifNormal = true;
								// With ifNormal back on and ifUP still true, the next frame starts
								// the sink.
								State.IsSpawned = false;
						}
				}


		}

		public override void LateUpdate ()
		{
				BodyAnima.SetBool ("IfGoUp", ((AIStateBomb)State).IfGoUp);
				BodyAnima.SetBool ("ifUP", ((AIStateBomb)State).ifUP);
				BodyAnima.SetBool ("ifGoDown", ((AIStateBomb)State).ifGoDown);
				BodyAnima.SetBool ("ifDown", ((AIStateBomb)State).ifDown);
		}

		public void Spawn ()
		{
				// No spawning while the body is exposed.
				if (!ifNormal) {
						return;
				}
				GameObject _par = ObjectsToSpawn [Random.Range (0, ObjectsToSpawn.Length)];

				GameObject dataObject = Instantiate (_par, transform.position, transform.rotation) as GameObject;
				dataObject.transform.parent = transform.parent;
				spawnNum++;
				// This link lets a unit that dies or is consumed decrement this spawner's count.
				dataObject.GetComponent<EnemyControllerBase> ().parentSpawner = this;
		}

		public override void spawnedUnitDie ()
		{
				spawnNum--;
		}

		public void OnTriggerEnter (Collider collider)
		{
				if (!ifNormal) {
						return;
				}
				// The layer is in the mask exactly when adding its bit leaves the mask unchanged;
				// any other layer is ignored.
				if (eatMask != (eatMask | (1 << collider.gameObject.layer))) {
						return;
				}



				FollovingBombJump _LR = (FollovingBombJump)collider.gameObject.GetComponent (typeof(FollovingBombJump));
				if (_LR != null) {
						// A bomb that was not kicked is left alone.
						if (_LR.ifKicked) {
								if (_LR.parentSpawner != null) {
										// The bomb's own spawner is decremented, which may be a
										// different spawner than this one.
										_LR.parentSpawner.spawnedUnitDie ();
								}
								Destroy (_LR.gameObject);
								ifNormal = false;
						}
						return;
				}
		}



}
