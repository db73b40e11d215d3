/*
 * A timed hazard: after BoomTimer runs down it plays its effect and turns its collider on for
 * DemageTime seconds, hurting or pushing whatever masked-layer object enters. EndTimer after Start
 * it is destroyed, spawning objectAfterDestroy if one is set. Update steps through the phases with
 * ifBoom and ifEnd, and two coroutines end the damage window and the object's life.
 */
using UnityEngine;
using System.Collections;

public class TimerBomb : MonoBehaviour {
	public LayerMask CollisionMask;
	private bool ifBoom = false;
	private bool ifEnd = false;
	public int Damage;
	public bool noDemageToEnemy = false;
	public int DamageToWall;
	public float ShockTime = 0.1f;
	public int color = -1;
	public float BoomTimer = 0f;
	private float RandomNum;
	public float DemageTime = 1f;
	public float EndTimer = 1f;
	private Collider boxCollider;
	public GameObject HitEffect;
	public GameObject BoomEffect;

	[Header("отталкивание врага ударом")]
	public float KnockBackForce = 0.5f;
	public Vector3 velosity = Vector3.zero;
	
	
	[Space(5)]
	[Header ("дрожание камеры")]
	public float ShakePower = 0.1f;
	public float ShakeTime = 0.2f;

	float rundomNumTimer = 0.3f;

	[Space(5f)]
	public GameObject objectAfterDestroy;
	public string soundName = string.Empty;


	void Start () {
		RandomNum = Random.value;






		boxCollider = GetComponent<Collider>();
		// The collider stays off until the boom, so nothing is hit during the countdown.
		boxCollider.enabled = false;
		if (objectAfterDestroy != null) {
			SoundManager.Instance.PlaySoundByName(soundName, transform.position);

		}
		// EndTimer counts from Start, independent of the boom, so an EndTimer shorter than
		// BoomTimer removes the bomb before it goes off.
		StartCoroutine(WaitForRemoveObj());
	}
	
	void Update () {
		if (ifEnd){
			// After the damage window, RandomNum is re-rolled every 0.3 s.
			rundomNumTimer -= Time.deltaTime;
			if(rundomNumTimer < 0f ){
				rundomNumTimer = 0.3f;
				RandomNum = Random.value;
			}
			return;
		}

		if(ifBoom){
			// The collider is enabled once. Later frames return here until WaitForDisableCollider
			// sets ifEnd, which keeps this branch from turning it back on.
			if(boxCollider.enabled) return;
			boxCollider.enabled = true;
			SoundManager.Instance.PlaySoundByName(soundName, transform.position);

			StartCoroutine(WaitForDisableCollider());
			
		}else{
			BoomTimer -= Time.deltaTime;
			if(BoomTimer < 0f ){
				ifBoom = true;
				if(BoomEffect != null){
					Instantiate(BoomEffect, transform.position, new Quaternion(0,0,0,0));
					
				}
			}
		}
		
	}



	
	IEnumerator WaitForRemoveObj(){
		yield return new WaitForSeconds(EndTimer);

		if (objectAfterDestroy != null) {
			Instantiate(objectAfterDestroy, transform.position, new Quaternion(0,0,0,0));

		}
		Destroy(gameObject);
	}
	
	IEnumerator WaitForDisableCollider(){
		yield return new WaitForSeconds(DemageTime);
		ifEnd = true;
		boxCollider.enabled = false;
	}
	
	
	void StartHit(){

						
						
				}

	void EndHit(){

				}



	
	public virtual void OnTriggerEnter(Collider collider){
		
		// Layer test: a collider on layer 8 passes only if bit 256 of the mask is set.
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
		
		HealthPlayer targetScript =  (HealthPlayer )collider.gameObject.GetComponent(typeof(HealthPlayer));		//getting healthPlayer script from the collider
		if(targetScript != null){
			PlayerCotroller pController = collider.gameObject.GetComponent<PlayerCotroller>();
			
			// Knockback is applied only when TakeDamage reports a hit; it is flattened to the
			// ground plane and scaled by 50.
			if(targetScript.TakeDamage(Damage, RandomNum, ShockTime, color, false)){
				velosity = (pController.transform.position - transform.position).normalized;
				velosity.y = 0;
				
				pController.addImpulseFromEnemy(velosity * KnockBackForce *  50f , RandomNum);
				
			}
		}
		HealthEnemy enemyScript =  (HealthEnemy )collider.gameObject.GetComponent(typeof(HealthEnemy));
		
		
		if(enemyScript != null){
			EnemyControllerBase aicontroller =  collider.gameObject.GetComponent<EnemyControllerBase>();
			
			
			
			// Enemies take Damage, or 0 when noDemageToEnemy is set, and are pushed with half the
			// force and no 50x factor.
			if( enemyScript.TakeDamage( noDemageToEnemy ? 0 : Damage, RandomNum, ShockTime, color, false)){
				velosity = (enemyScript.transform.position - transform.position).normalized;
				velosity.y = 0;
				aicontroller.addImpulseFromEnemy(velosity * (KnockBackForce * 0.5f), RandomNum);
				
			}
			
			
		}
		
		// A collider carrying several of these components gets each effect in turn.
		WallHP objectScript =  (WallHP)collider.gameObject.GetComponent(typeof(WallHP));
		if(objectScript != null){
			objectScript.TakeDamage(DamageToWall, RandomNum, ShockTime, color);
		}
		
		MovingObject getHitObject =  (MovingObject )collider.gameObject.GetComponent(typeof(MovingObject));
		if (getHitObject != null) {
			velosity = (getHitObject.transform.position - transform.position).normalized;
			velosity.y = 0;
			
			getHitObject.addImpulse(velosity * KnockBackForce,RandomNum);
			return;
		}
		
	}

	void AddShakeEvent(){
		
	}




}
