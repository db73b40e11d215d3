/*
 * Melee helper for the Tura controllers: it toggles the small melee collider, reports spawning to
 * the parent controller, and leaves the base per-frame and combo hooks empty.
 */
using UnityEngine;

public class TuraMelee : EnemyMeleeBase {
	public GameObject SpawnEffect;
	public GameObject MeleeColliderSmall;
	int comboNum;
	bool canPressBut = true;
	float PrepareToAttackTimer;
	Animator _animator;
	
	Vector3 _newPosition = Vector3.zero;
	
	public override void Awake(){
		base.Awake();
		_animator = GetComponent<Animator>();
		// Needs an EnemyControllerBase on the parent object.
		_AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
	}
	
	public override void Start(){
	}
	
	
	
	public override void Melee(){
		MeleeColliderSmall.SetActive(true);
	}
	
	
	
	public void EndMelee(){
		disableAllZones();
	}
	
	
	void AddShakeEvent(){
	}
	
	
	void spawned(){
		if (SpawnEffect != null) {
			Instantiate(SpawnEffect, transform.parent.transform.position, Quaternion.identity);
			SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
			
		}	
		// The Tura controllers' Reboot does nothing until this flag is set.
		_AIcontroller.State.IsSpawned = true;
	}
	
	public override void Update(){
		
	}
	
	public override void LateUpdate(){
		
	}
	
	
	
	public override void StartAttack(){
		
	}
	
	public override void disableAllZones(){
		MeleeColliderSmall.SetActive(false);

	}
	
	public override void stopCombo(){

	}
	
	public override void resetAttackState(){

	}
	
}
