/*
 * Drives a turn-based enemy. ShahmatRules calls StartMove, and the piece then spends FireTime
 * seconds in an "attack" wind-up aimed at the player. In "move" it teleports along that aim to
 * just short of the first wall and leaves a fire trail, and EndMove returns the turn through
 * shahmatRules.EndMove. State.AIStatus carries the phase between these calls, and LateUpdate
 * copies State flags to the Animator.
 */
using UnityEngine;
using System.Collections;

public class ControllerTura : ShahmatController {

	[Space(10f)]
	public float _distanceX;
	public float _distanceZ;
	public float FireTime = 1.5f;
	private float FireTimer = 0f;
	private float nowSpeed = 0f;
	public GameObject MagicPrepare;
	public GameObject fireSled;
	Rigidbody rigidB;

	public GameObject SpawnObj;

	public GameObject DeathStartObj;
	public GameObject DeathEndObj;

	public override void Awake(){
		base.Awake();
		State = GetComponent<AIState>();
		rigidB = GetComponent<Rigidbody>();
		State.Initialize();
		State.AIStatus = "none";
		State.IsSpawned = false;
	}

	public override void Start(){
		target = GameManager.Instance.Player.transform;
	}


	/// <summary>
	/// Clears velocity every physics step so collisions never push the body; the piece changes
	/// place only through the teleports in Update and GetDemage.
	/// </summary>
	void FixedUpdate (){
		rigidB.velocity = Vector3.zero;
	}

	public override void LateUpdate(){
		if (isPaused) return;

		UpdateAnimator();
	}



	public override void DoDeath(){
		if(isDead) return;
		_EnemyMelee.resetAttackState();
		isDead = true;
		State.isDead = isDead;
		State.AIStatus = "none";

		// Both the rules and the room manager forget the piece at death; the rules find it by
		// enemyNumInRules.
		shahmatRules.RemoveEnemy(enemyNumInRules);
		GameManager.Instance.roomManager.RemoveEnemy(this);

		GetComponent<CapsuleCollider>().enabled = false;
		base.DoDeath();


		Instantiate (DeathStartObj, transform.position + Vector3.forward * 2f, DeathStartObj.transform.localRotation);
		StartCoroutine (DeathEnd ());

	}

	IEnumerator DeathEnd(){
		yield return new WaitForSeconds (6f);
		Instantiate (DeathEndObj, transform.position + Vector3.forward * 2f, DeathEndObj.transform.localRotation);
	
	}

	public override void GetDemage(){
		m_Animator.SetTrigger("IsGettingDemage");
		// Scaling by (1,0,1) drops the piece to y = 0 while keeping x and z.
		transform.position = Vector3.Scale(transform.position, new Vector3(1f, 0f, 1f));

	}


	
	public override void Update(){
		if(isPaused) return;
		if(isDead) return;

		_distanceX = target.position.x - transform.position.x;
		_distanceZ = target.position.z - transform.position.z;


		if (State.AIStatus == "attack") {
			FireTimer+=Time.deltaTime;
			// The test is strict greater-than, so with FireTime 1.5 the wind-up ends on the first
			// frame whose total passes 1.5 s, and the move runs on the next frame.
			if(FireTimer > FireTime){
				State.AIStatus = "move";
				return;


				}

			}


		else if (State.AIStatus == "move") {
			Vector3 FinalPos = GetFinalPos(_direction);
			// Vector3.zero means no wall was found within 20 units. The piece then stays where it is
			// and ends its move.
			if(FinalPos != Vector3.zero){
				// Stops 1.5 units short of the hit: a wall 10 units straight ahead leaves the
				// piece 8.5 units along, with the sled centred halfway and sized to that span.
				Vector3 totalLength = FinalPos - _direction * 1.5f - transform.position;
				
				
				
				
				GameObject fireSledTemp = (GameObject) Instantiate (fireSled,transform.position + totalLength * 0.5f, new Quaternion(0,0,0,0)); 
				
				float angleTmp = Vector3.Angle (Vector3.forward, _direction);
				// Vector3.Angle is unsigned, so the sign comes from x: a direction of (-1,0,0)
				// gives 90, which is flipped to a yaw of -90.
				fireSledTemp.transform.Rotate (0, ((_direction.x < 0f)? -angleTmp: angleTmp), 0);
				fireSledTemp.GetComponent<FireSled>().ChangeSize(totalLength.magnitude);
				
				transform.position = FinalPos - _direction * 1.5f;
				EndMove();
				return;
			}
			EndMove();
			


			
			
			
		}else if (State.AIStatus == "stay") {


			}

	}


	public virtual Vector3 GetFinalPos(Vector3 someVec){

		RaycastHit hit;
		if(Physics.Raycast(transform.position + Vector3.up * 1.8f ,someVec, out hit, 20f, CollisionWallMask.value)){
			return hit.point;
		}


		return Vector3.zero;
	}

	public override void StartMove(){

		// A dead piece still hands the turn back at once.
		if(isDead){
			shahmatRules.EndMove();
			return;
		}


		FireTimer = 0f;
		State.AIStatus = "attack";
		State.ifRun = true;

		nowSpeed = Parameters.Speed / 20f;
		_direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;


		GameObject MagicPrepareTemp = (GameObject) Instantiate (MagicPrepare,transform.position, new Quaternion(0,0,0,0)); 
	
		// The angle is measured from +x, its sign is taken from z, and 90 is added to give the
		// heading's yaw: +z yields -90+90 = 0 and +x yields 0+90 = 90.
		float angleTmp = Vector3.Angle (new Vector3(1f, 0,0), _direction);
		if(_direction.z>0f){
			angleTmp = -angleTmp;
		}
		MagicPrepareTemp.transform.Rotate (90, angleTmp+90f, 0);

		m_Animator.SetTrigger("StartPrepare");
		State.MeleeAttacking = true;
	}
	
	void EndMove(){
		Vector3 SpawnObjPos = transform.position;
		SpawnObjPos.y = 0f;
		Instantiate (SpawnObj, SpawnObjPos, new Quaternion(0,0,0,0)); 
		SoundManager.Instance.PlaySoundByName("snd_BombGrounded", transform.position);
		State.MeleeAttacking = false;
		((TuraMelee) _EnemyMelee).EndMelee();
		FireTimer = 0f;
		State.AIStatus = "stay";
		State.ifRun = false;
		nowSpeed = 0f;

		shahmatRules.EndMove();
		
	}
	
	
	void SetRandomDirection(){

		_direction = Quaternion.Euler (0, Random.Range(0, 360), 0) * Vector3.right;
	}


	public override void addImpulse(Vector3 someVec){
	}


	public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0){
	}

	void UpdateAnimator(){
		m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool("isDead", State.isDead);
	}

	public override void Reboot(){
		if (State == null) return;


		// IsSpawned is set by TuraMelee.spawned, so a piece that has not finished spawning is left
		// as it is.
		if (State.IsSpawned == false) return;
		
		base.Reboot();
		_EnemyMelee.EnableLayerSort(true);
		isDead = false;
		State.isDead = false;
		GetComponent<CapsuleCollider>().enabled = true;
		nowSpeed = 0f;
		State.AIStatus = "none";

		
	}
	
	
}
