/*
 * Provides the attack for RandomFlyEnemy. Each Melee call, made from the controller's fire timer,
 * instantiates Bomb at ground level (y = 0) under the parent. spawned marks the enemy spawned and
 * plays the spawn sound only while its ifInView is true. getUp clears stun and shock unless the
 * enemy is frozen.
 */
using UnityEngine;

public class RandomFlyMelee : EnemyMeleeBase {

	public GameObject SpawnEffect;
    public GameObject Bomb;

    public override void Awake() {
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }
    public override void Update() {}
    void getUp() {
		if (_AIcontroller.State.IfFrost)
			return;
		_AIcontroller.State.IsStanned = false;
		_AIcontroller.State.IsShocked = false;
	}

	void spawned() {
		if (SpawnEffect != null) {
			Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0f));
			if(((RandomFlyEnemy)_AIcontroller).ifInView) {
                SoundManager.Instance.PlaySoundByName("snd_Spawn",transform.position);
            }
        }
		_AIcontroller.State.IsSpawned = true;
    }
    public override void Melee() {

        Vector3 somepos = transform.parent.transform.position;somepos.y = 0;
        GameObject obj = Instantiate(Bomb, somepos, new Quaternion(0, 0, 0, 0f));

    }

    public void Reboot(){
    }
	
	void changeDirection() {

		_AIcontroller.GetDirection ();
		_AIcontroller.flip ();
	}
}
