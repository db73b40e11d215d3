/*
 * Holds the king's attack effects. Awake finds the controller on the parent object. spawned plays
 * the spawn effect and marks the king spawned. spawnSomeOnJump, called from
 * ControllerKing.EndMove, places jumpSpawnObj at y = 0 under the king with a landing sound. Melee
 * and Update do nothing.
 */
using UnityEngine;

public class KingMelee : EnemyMeleeBase {

	public GameObject SpawnEffect;
	public GameObject jumpSpawnObj;

    private bool ifPrepareToBoom = false;
    private bool ifReadyToBoom = false;
    
    public override void Awake() {
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }

    public override void Melee() {
	}

    public override void Update() {}
    
	void spawned() {
		if (SpawnEffect != null) {
			Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0f));
            SoundManager.Instance.PlaySoundByName("snd_Spawn",transform.position);
        }
		_AIcontroller.State.IsSpawned = true;
	}

    public void spawnSomeOnJump() {
        Vector3 somepos = transform.parent.transform.position;somepos.y = 0;
        Instantiate(jumpSpawnObj, somepos, new Quaternion(0, 0, 0, 0f));
        SoundManager.Instance.PlaySoundByName("snd_BombGrounded",transform.position);
    }

    public void Reboot(){
    }
	
}
