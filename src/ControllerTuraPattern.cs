/*
 * Drives a turn-based enemy with two behaviours chosen by ifMadness. Before madness, each turn
 * slides it to the next entry of waypoints, cycling through them. After StartMadness it aims at
 * the player and teleports to just short of the first wall. StartMove sets the aim and begins the
 * "attack" wind-up, Update performs the move once FireTime passes, and EndMove advances the
 * waypoint index and returns the turn to the rules. Hits arrive through DoPeakHit, and death ends
 * with shahmatRules.DeathEnd and the object switched off.
 */
using UnityEngine;
using System.Collections;

public class ControllerTuraPattern : ShahmatController {

	[Space(10f)]
	public float _distanceX;
	public float _distanceZ;
	public float FireTime = 1.5f;
	private float FireTimer = 0f;
	private float nowSpeed = 0f;
	public GameObject MagicPrepare;
	public GameObject fireSled;
	Rigidbody rigidB;

	public GameObject DeathStartObj;
	public GameObject DeathStartObj_small;
	public GameObject DeathEndObj;
	public GameObject DeathPartsObj;
	public GameObject DeathPart_stone;
	public GameObject DeathPart_booble;

	public Transform[] waypoints;
	/// <summary>
	/// Index of the waypoint targeted by the next move; it starts at 1, so waypoints needs at least
	/// two entries while not in madness.
	/// </summary>
	int nextPoint = 1;
	int nowPoint = 0;
	bool ifPauseBeforeMadness = false;
	bool ifMadness = false;

	public GameObject DamageNumber;

	public GameObject bigHitEffect;
	public GameObject postImage;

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
	

	void FixedUpdate (){
		rigidB.velocity = Vector3.zero;
		// Also pins y to 0 every physics step, which flattens any teleport target that lies off
		// the ground.
		transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
	}


	
	/// <summary>
	/// Stops a wind-up midway by closing the melee zone and setting "stay" without calling EndMove,
	/// so the waypoint index does not advance and the turn is not handed back here.
	/// </summary>
	public override void PauseBeforeMadness(){
		State.MeleeAttacking = false;
		((TuraMelee) _EnemyMelee).EndMelee();
		FireTimer = 0f;
		State.AIStatus = "stay";
		State.ifRun = false;
		nowSpeed = 0f;
		ifPauseBeforeMadness = true;


	}
	public override void StartMadness(){
		ifMadness = true;
	}

	public override void LateUpdate(){
		if (isPaused) return;
		
		UpdateAnimator();
	}
	
	
	
	/// <summary>
	/// Neither calls base.DoDeath nor removes itself from the rules; the rules hear of the death
	/// later through DeathEnd.
	/// </summary>
	public override void DoDeath(){
		if(isDead) return;
		_EnemyMelee.resetAttackState();
		isDead = true;
		State.isDead = isDead;
		State.AIStatus = "none";

		GameManager.Instance.roomManager.RemoveEnemy(this);

		GetComponent<CapsuleCollider>().enabled = false;


		if(!ifMadness){
			Instantiate (DeathStartObj_small, transform.position + Vector3.forward * 2f, DeathStartObj.transform.localRotation);

		}else{
			Instantiate (DeathStartObj, transform.position + Vector3.forward * 2f, DeathStartObj.transform.localRotation);
		}

		StartCoroutine (DeathEnd ());
		
	}
	
	IEnumerator DeathEnd(){
		// The small death waits 3 s and the madness one 6 s before the end effects, debris, the
		// rules callback and deactivation.
		if(!ifMadness){
			yield return new WaitForSeconds (3f);
		}else{
			yield return new WaitForSeconds (6f);

		}

		Instantiate (DeathEndObj, transform.position + Vector3.forward * 2f, DeathEndObj.transform.localRotation);
		Instantiate (DeathPartsObj, transform.position, DeathPartsObj.transform.localRotation);

		if(!ifMadness){
			Instantiate (DeathPart_stone, transform.position, DeathPart_stone.transform.localRotation);
		}else{
			Instantiate (DeathPart_booble, transform.position, DeathPart_booble.transform.localRotation);


		}

		shahmatRules.DeathEnd();
		gameObject.SetActive(false);
	}
	
	public override void GetDemage(){
		m_Animator.SetTrigger("IsGettingDemage");
		transform.position = Vector3.Scale(transform.position, new Vector3(1f, 0f, 1f));
		
	}
	
	
	
	public override void Update(){
		if(isPaused) return;
		if(isDead) return;
		
		_distanceX = target.position.x - transform.position.x;
		_distanceZ = target.position.z - transform.position.z;
		
		
		if (State.AIStatus == "attack") {
			FireTimer+=Time.deltaTime;
			if(FireTimer > FireTime){
				State.AIStatus = "move";
				return;
				
				
			}
			
		}
		
		
		else if (State.AIStatus == "move") {
			Vector3 FinalPos;
			GameObject fireSledTemp;

			// The madness branch stays put and ends the move when no wall is within 20 units. The
			// waypoint branch has no raycast. Both finish the move in the same frame.
			if(ifMadness){
				FinalPos = GetFinalPos(_direction);
				if(FinalPos != Vector3.zero){
					Vector3 totalLength = FinalPos - _direction * 1.5f - transform.position;
					 fireSledTemp = (GameObject) Instantiate (fireSled,transform.position + totalLength * 0.5f, new Quaternion(0,0,0,0)); 
					
					float angleTmp = Vector3.Angle (Vector3.forward, _direction);
					fireSledTemp.transform.Rotate (0, ((_direction.x < 0f)? -angleTmp: angleTmp), 0);
					fireSledTemp.GetComponent<FireSled>().ChangeSize(totalLength.magnitude);

						// Called before the teleport, since the afterimages are laid out from the
						// current position toward the destination.
						AddPostImages(totalLength);

					
					transform.position = FinalPos - _direction * 1.5f;
					EndMove();
					return;
				}
				EndMove();
			}else{
				// Goes straight to the waypoint with no wall check; StartMove took the aim in
				// _direction toward this same point.
				FinalPos = waypoints[nextPoint].position;
				Vector3 totalLength = FinalPos - transform.position;
				fireSledTemp = (GameObject) Instantiate (fireSled,transform.position + totalLength * 0.5f, new Quaternion(0,0,0,0)); 
				float angleTmp = Vector3.Angle (Vector3.forward, _direction);
				fireSledTemp.transform.Rotate (0, ((_direction.x < 0f)? -angleTmp: angleTmp), 0);
				fireSledTemp.GetComponent<FireSled>().ChangeSize(totalLength.magnitude);
					AddPostImages(totalLength);
				transform.position = FinalPos ;
				EndMove();
				return;

			}
			
			
			
			
			
			
		}else if (State.AIStatus == "stay") {
			
			
		}
		
	}


	void AddPostImages(Vector3 someWay){
		// The count is an integer from half the path length: 9 units gives 4, placing images at
		// 1/4, 2/4 and 3/4 of the way with alpha 0.5, 0.6 and 0.7. Paths under 4 units give none.
		int totalPostImages = (int) (someWay.magnitude / 2);




		for (int i = 1; i < totalPostImages; i++) {
			// Only x and z are interpolated; y takes the full y of the path, so every image sits
			// at the destination height.
			GameObject _postImage = (GameObject) Instantiate (postImage, transform.position+Vector3.Scale(someWay, new Vector3(1f/totalPostImages * i,1f,1f/totalPostImages * i)), postImage.transform.localRotation );
			_postImage.GetComponent<PostImage>().SetAlpha(0.4f + 0.1f * i);

		}


	}
	
	
	public virtual Vector3 GetFinalPos(Vector3 someVec){
		
		RaycastHit hit;
		if(Physics.Raycast(transform.position + Vector3.up * 2.2f ,someVec, out hit, 20f, CollisionWallMask.value)){
			return hit.point;
		}
		
		
		return Vector3.zero;
	}
	
	public override void StartMove(){
		
		if(isDead){
			shahmatRules.EndMove();
			return;
		}
		
		
		FireTimer = 0f;
		State.AIStatus = "attack";
		State.ifRun = true;
		
		nowSpeed = Parameters.Speed / 20f;
		if(ifMadness){
			_direction = (GameManager.Instance.Player.transform.position - transform.position).normalized;
			
		}else{
			_direction = (waypoints[nextPoint].transform.position - transform.position).normalized;
			
			
		}
		
		GameObject MagicPrepareTemp = (GameObject) Instantiate (MagicPrepare,transform.position, new Quaternion(0,0,0,0)); 
		
		float angleTmp = Vector3.Angle (new Vector3(1f, 0,0), _direction);
		if(_direction.z>0f){
			angleTmp = -angleTmp;
		}
		// Yaw here is the angle minus 90, combined with a -180 tilt: a +z aim gives -180 and a +x
		// aim gives -90.
		MagicPrepareTemp.transform.Rotate (-180, angleTmp-90f, 0);
		
		m_Animator.SetTrigger("StartPrepare");
		State.MeleeAttacking = true;
	}
	
	void EndMove(){
		// Both counters advance on every move, madness or not, and wrap at waypoints.Length: with
		// four waypoints, nextPoint runs 1, 2, 3, 0, 1.
		nextPoint ++;
		nowPoint ++;
		if(nextPoint == waypoints.Length){
			nextPoint = 0;

		}

		if(nowPoint == waypoints.Length){
			nowPoint = 0;
			
		}

		Vector3 bigHitEffectPos = transform.position;
		bigHitEffectPos.y = 0f;
		Instantiate (bigHitEffect, bigHitEffectPos, new Quaternion(0,0,0,0)); 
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


	public override void DoPeakHit(int someInt){
		AddDamageNumbers(someInt);

		// shahmatRules must be a ShahmatRulesBossTura for this cast. It decides from the damage
		// and this piece's slot whether the piece dies, and a true result starts DoDeath.
		if (((ShahmatRulesBossTura) shahmatRules).GetDamage(someInt, enemyNumInRules)) {
			DoDeath();
				}
	}



	public void AddDamageNumbers(int damage, bool someBool =  false){
		// Zero damage shows nothing unless someBool forces it; the number appears 0.5 units along
		// +z and gets its value through SetNumber.
		if(damage ==0 & !someBool) return;
		GameObject DamageNumberTemp = (GameObject) Instantiate (DamageNumber, transform.position+new Vector3(0f,0f,0.5f), new Quaternion(0,0,0,0) ); 
		
		DamageNumberTemp.SendMessage("SetNumber", damage);
		
	}
	
	void UpdateAnimator(){
		m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool("isDead", State.isDead);
	}
	
	public override void Reboot(){
		if (State == null) return;
		
		
		if (State.IsSpawned == false) return;
		
		base.Reboot();
		_EnemyMelee.EnableLayerSort(true);
		isDead = false;
		State.isDead = false;
		GetComponent<CapsuleCollider>().enabled = true;
		nowSpeed = 0f;
		State.AIStatus = "none";
		// Reboot also returns the piece to waypoint mode at the start of its route.
		nowPoint = 0;
		nextPoint = 1;
		ifPauseBeforeMadness = false;
		ifMadness = false;
		
		
	}
	
	
}
