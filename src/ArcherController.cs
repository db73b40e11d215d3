/*
 * Drives a ranged enemy on a NavMeshAgent through a status machine keyed by the string
 * State.AIStatus. In "BackFromPlayer" it keeps its distance and regains stamina; once stamina
 * passes 50 it switches to "GoToAttack" and closes in, then to "Attack" when in range, where the
 * melee component fires and later calls AfterAttack to retreat again. IsWaitingToStart with
 * WaitingToStartTimer puts pauses between these phases. LateUpdate applies and decays the
 * knockback impulse and copies State flags into the Animator.
 */
using UnityEngine;
using UnityEngine.AI;

public class ArcherController : EnemyControllerBase
{
		/// <summary>
		/// Copied from State.AIStatus on every live Update so the current status shows on this
		/// component; it hides the base field.
		/// </summary>
		public new string NowState;

		[Space (10)]
		public float Stamina;

		[Space (10)]
		private Vector3 distanceVec;

		/// <summary>
		/// Player position minus this position on each axis, recomputed on every live Update.
		/// </summary>
		public float _distanceX;
		public float _distanceZ;
		public float _distanceEnemy;
		private float WaitingToStartTimer = 0;
		/// <summary>
		/// Reset by SwitchStatus("BackFromPlayer") and grown while retreating; DestBackFromPlayer
		/// uses it to limit circling.
		/// </summary>
		private float BackFromPlayerTimer = 0;

		public override void Awake ()
		{
				State = GetComponent<AIState> ();
				agent = GetComponent<NavMeshAgent> ();
				State.Initialize ();
				State.AIStatus = "BackFromPlayer";
				agent.speed = Parameters.Speed;
				// Update returns early until IsSpawned is set true, so the archer stays idle until
				// then.
				State.IsSpawned = false;
		}

		public override void Start ()
		{
				_direction = Vector2.left;
				flip ();
				// The player's capsule no longer blocks this capsule, so contact does not stop the
				// agent.
				Physics.IgnoreCollision (GameManager.Instance.Player.GetComponent<CapsuleCollider> (), GetComponent<CapsuleCollider> ());

		}

		public override void LateUpdate ()
		{

				// DoDeath disables the agent, so after death no impulse or animator update runs
				// from here.
				if (!agent.enabled) {
						return;
				}
				// The impulse moves the agent by this amount each frame and then decays. While
				// stunned it is multiplied by 0.95 per frame, so a push of 1 falls to about 0.6
				// after ten frames; otherwise ImpulseForceKoef sets the decay.
				agent.Move (ImpulseForce);
				if (State.IsStanned) {
						ImpulseForce.x *= 0.95f;
						ImpulseForce.z *= 0.95f;
						flipIf (ImpulseForce.x < 0);
				} else {
						ImpulseForce.x *= ImpulseForceKoef;
						ImpulseForce.z *= ImpulseForceKoef;
				}

				// Below 0.1 the knockback counts as over and ifKicked is cleared.
				if (Mathf.Abs (ImpulseForce.magnitude) < 0.1f) {
						ifKicked = false;
				}
				UpdateAnimator ();
		}


		public override void DoDeath ()
		{

				// The optional debris object is parented beside this enemy and pushed in the
				// direction away from the player.
				if (Parameters.PartAfterDeath != null) {
						GameObject _part = Instantiate (Parameters.PartAfterDeath, transform.position, transform.rotation) as GameObject;
						_part.transform.parent = transform.parent;
						_part.GetComponent<EnemyPart> ().addForce ((transform.position - GameManager.Instance.Player.transform.position).normalized);
				}
				_EnemyMelee.resetAttackState ();
				agent.ResetPath ();
				agent.enabled = false;
				isDead = true;
				State.isDead = true;
				GameManager.Instance.roomManager.RemoveEnemy (this);
				GetComponent<CapsuleCollider> ().enabled = false;
				base.DoDeath ();
		}

		public override void GetDemage ()
		{
				// Taking damage mid-attack drops back to "GoToAttack" with a wait, so the archer
				// pauses and then approaches again.
				if (State.AIStatus == "Attack") {
						State.AIStatus = "GoToAttack";
						State.IsWaitingToStart = true;
				}
				m_Animator.SetTrigger ("IsGettingDemage");
		}

		public override void Update ()
		{
				// The agent is disabled once dead, so LateUpdate exits early; death states and the
				// animator are refreshed here instead.
				if (isDead) {
						_EnemyMelee.resetAttackState ();
						State.ToDeathStates ();
						UpdateAnimator ();
						return;
				}

				NowState = State.AIStatus;
				_distanceX = (GameManager.Instance.Player.transform.position - transform.position).x;
				_distanceZ = (GameManager.Instance.Player.transform.position - transform.position).z;
				distanceVec = new Vector3 (_distanceX, 0, _distanceZ);
				// Distances are computed before this return, so they stay current while the archer
				// is stunned, shocked, hit or not yet spawned.
				if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned) {
						agent.ResetPath ();
						return;
				}

				// Stamina grows by a fixed amount per frame, not scaled by time, and only when not
				// dashing or attacking. With a regen of 0.5 starting from 0, it passes 50 on frame
				// 101.
				if (!State.Dashing && !State.MeleeAttacking) {
						Stamina += Parameters.StaminaRegenSpeed;
						Stamina = Mathf.Clamp (Stamina, 0, Parameters.MaxStamina);
						if (State.AIStatus != "Attack" && State.AIStatus != "GoToAttack") {
								if (Stamina > 50) {
										State.IsWaitingToStart = true;
										SwitchStatus ("GoToAttack");
								}
						}
				}

				if (State.IsWaitingToStart) {
						WaitingToStartTimer += Time.deltaTime;
						if (State.AIStatus == "GoToAttack") {
								// The limit is redrawn every frame as 0.8 to 1.2 times
								// PrepareTo_Go_AttackTimer. This branch does not return, so
								// movement below still runs during the wait.
								if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * Random.Range (0.8f, 1.2f)) {
										State.IsWaitingToStart = false;
										WaitingToStartTimer = 0;
										if (Stamina > 50) {
												if (!State.IsWaitingToStart) {
														SwitchStatus ("GoToAttack");
												}

										}
										State.isAfterAttack = false;
								}
						} else if (State.AIStatus == "Attack") {
								// During this pause the method returns before the Attack branch,
								// so Melee is not called until PrepareToAttackTimer has passed.
								if (WaitingToStartTimer > Parameters.PrepareToAttackTimer) {
										State.IsWaitingToStart = false;
										WaitingToStartTimer = 0;
								}
								return;

						} else if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer") {
								// After an attack, isAfterAttack stays true for 0.4 s; then
								// SwitchStatus picks a new side and retreat destination.
								State.isAfterAttack = true;
								if (WaitingToStartTimer > 0.4f) {
										State.isAfterAttack = false;
										State.IsWaitingToStart = false;
										WaitingToStartTimer = 0;
										SwitchStatus ("BackFromPlayer");
								}
								return;
						}
				}

				State.IsStanned = false;
				State.ifRun = false;
				if (State.AIStatus == "OutOfPlayer") {
						
						// Once a complete path is nearly finished (under 0.1 left), a new escape
						// destination is chosen.
						float d = agent.remainingDistance;
						if (d != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && d < 0.1f) {
								DestOutOfPlayer ();
						}
						State.ifRun = true;
						_direction = agent.velocity;
						flip ();
				} else if (State.AIStatus == "GoToAttack") {

						// The target is offset 0.3 units toward the archer's side of the player:
						// if the player is to the right (_distanceX > 0), the offset is -0.3.
						Vector3 randomE = new Vector3 (0.3f, 0, 0);
						if (_distanceX > 0) {
								randomE = new Vector3 (-0.3f, 0, 0);
						}
						agent.SetDestination (GameManager.Instance.Player.transform.position + randomE);
						State.ifRun = true;
						// The attack zone is a box, not a circle: with DistanceToAttack 4 the
						// archer attacks when |x| < 4 and |z| < 2.
						if (Mathf.Abs (_distanceX) < Parameters.DistanceToAttack && Mathf.Abs (_distanceZ) < Parameters.DistanceToAttack * 0.5f) {
								SwitchStatus ("Attack");
								State.IsWaitingToStart = true;
								agent.ResetPath ();
						} else {
								_direction = agent.velocity;
								flip ();
						}
				} else if (State.AIStatus == "Attack") {
						State.MeleeAttacking = true;
						// Called every frame in this status; ArcherMelee only starts an attack
						// when its combo count is 0.
						_EnemyMelee.Melee ();

				} else if (State.AIStatus == "BackFromPlayer") {
						// Here range is the planar distance, and each qualifying frame has a 20%
						// chance to attack straight away.
						if (Stamina > 50 && distanceVec.magnitude < Parameters.DistanceToAttack && Random.value < 0.2f) {
								SwitchStatus ("Attack");
								State.IsWaitingToStart = true;
								agent.ResetPath ();
						} else {
								State.ifRun = true;

								float d = agent.remainingDistance;
								BackFromPlayerTimer += Time.deltaTime;
								// The retreat target is recomputed every frame, with a new random
								// scale each time.
								DestBackFromPlayer ();
								// With canMoveBack the archer faces the player and backs away;
								// otherwise it faces its movement.
								if (Parameters.canMoveBack) {
										flipIf (_distanceX > 0);

								} else {
										_direction = agent.velocity;
										flip ();
								}
						}


				}
		}

		public override void AfterAttack ()
		{
				// ArcherMelee.endOfCut calls this; setting IsWaitingToStart here triggers the 0.4
				// s pause handled in Update.
				SwitchStatus ("BackFromPlayer");
				State.isAfterAttack = false;
				State.IsWaitingToStart = true;
		}

		public override void SwitchStatus (string someStat)
		{
				// An unknown status string is ignored.
				switch (someStat) {

				case "OutOfPlayer":

						State.AIStatus = "OutOfPlayer";
						break;

				case "GoToAttack":

						State.AIStatus = "GoToAttack";
						break;

				case "Attack":

						// y is zeroed after normalizing, so the direction is shorter than one unit
						// when the player is at a different height.
						_direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;
						_direction.y = 0;

						State.AIStatus = "Attack";
						break;

				case "BackFromPlayer":
						State.AIStatus = "BackFromPlayer";

						State.RandomSide ();
						BackFromPlayerTimer = 0;

						DestBackFromPlayer ();
						break;

				default:

						break;
				}
		}

		public override void DestOutOfPlayer ()
		{
				// This reads index 0 first, so at least one escape point must exist. The first
				// point 3 to 6 units from the player wins; if none fits, the last point is used.
				Vector3 curDest = GameManager.Instance.roomManager.AI_escapePoints [0].position;
				float curDist = 0;
				for (int i = 0; i < GameManager.Instance.roomManager.AI_escapePoints.Length; i++) {
						curDest = GameManager.Instance.roomManager.AI_escapePoints [i].position;
						curDist = Vector3.Distance (GameManager.Instance.Player.transform.position, curDest);
						if (curDist > 3f && curDist < 6f) {
								break;
						}
				}
				Vector3 point;
				// If all samples miss the NavMesh, the previous destination stays.
				if (RandomPoint (curDest, 3f, out point)) //pass in our centre point and radius of area
				{
						agent.SetDestination (point);
				}
		}

		public override void DestBackFromPlayer ()
		{
				// The offset runs from the player toward the archer, DistanceForFollow long times
				// 0.8 to 1.2; with 5 that is 4 to 6 units. InWayPos gets its own random length and
				// is used unrotated outside the circling window.
				Vector3 dirr = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * Random.Range (0.8f, 1.2f));
				Vector3 InWayPos = (-GameManager.Instance.Player.transform.position + transform.position).normalized * (Parameters.DistanceForFollow * Random.Range (0.8f, 1.2f));
				dirr.y = 0;
				// The offset is rotated 20 degrees (to the other side when a wall is in the way) only
				// during the first GoAroundTimer; after twice that long the timer wraps and circling
				// starts again.
				if (BackFromPlayerTimer < Parameters.GoAroundTimer) { //чтобы он не бегал слишком долго по кругу
						InWayPos = Quaternion.Euler (0, 20 * State.GoAroundSide, 0) * dirr;
						if (CheckWall (InWayPos)) {
								InWayPos = Quaternion.Euler (0, -20 * State.GoAroundSide, 0) * dirr;
						}
				} else if (BackFromPlayerTimer > Parameters.GoAroundTimer * 2) {
						BackFromPlayerTimer = 0;
				}
				// The target is measured from the player, so the archer holds a ring around the
				// player instead of fleeing from its own position.
				Vector3 pos = GameManager.Instance.Player.transform.position + InWayPos;

				agent.SetDestination (pos);
		}

		public override bool RandomPoint (Vector3 center, float range, out Vector3 result)
		{
				// Up to 30 random points within range are snapped to NavMesh within 1 unit; the
				// first hit wins, otherwise Vector3.zero with false.
				for (int i = 0; i < 30; i++) {
						Vector3 randomPoint = center + Random.insideUnitSphere * range; //random point in a sphere 
						NavMeshHit hit;
						if (NavMesh.SamplePosition (randomPoint, out hit, 1.0f, NavMesh.AllAreas)) //documentation: https://docs.unity3d.com/ScriptReference/AI.NavMesh.SamplePosition.html
						{
								result = hit.position;
								return true;
						}
				}
				result = Vector3.zero;
				return false;
		}

		public override bool checkIfHasStamina (int some)
		{
				// Always returns true: stamina is reduced and clamped, so 60 minus 30 gives 30,
				// and 60 minus 80 gives 0.
				Stamina -= some;
				Stamina = Mathf.Clamp (Stamina, 0, Parameters.MaxStamina);
				return true;
		}

		public override void OnTriggerStay (Collider collider)
		{

		}

		private void UpdateAnimator ()
		{
				m_Animator.SetBool ("IsShocked", State.IsShocked);
				m_Animator.SetBool ("MeleeAttacking", State.MeleeAttacking);
				m_Animator.SetBool ("isDead", State.isDead);
				m_Animator.SetBool ("isAfterAttack", State.isAfterAttack);
				m_Animator.SetInteger ("ComboNum", State.ComboNum);
				m_Animator.SetBool ("IsStanned", State.IsStanned);
				m_Animator.SetBool ("Running", State.ifRun);
		}

		/// <summary>
		/// When re-enabled while dead, the animator runs ten times faster.
		/// </summary>
		private void OnEnable ()
		{
				if (State.isDead) {
						m_Animator.speed = 10;
				}	
		}
}
