/*
 * Runs the laser attack for the enemy controller on the parent object. Melee starts only when no
 * combo is running: StartAttack marks the controller as attacking, spends staminaCost and arms
 * changeAttackSideTimer. Update counts that timer down, re-aims and spawns the MagicPrepare
 * effect; HitStartEvent then aims and shows the Magic beam. After LaserTime seconds, endOfCut
 * clears the combo and calls the controller's AfterAttack, while resetAttackState stops everything
 * at once, as the controller does on death.
 */
using UnityEngine;

public class LaserCasterMelee : EnemyMeleeBase {
    public GameObject SpawnEffect;
    public GameObject Magic;
    public GameObject MagicPrepare;

    private int comboNum = 0;
    private bool canPressBut = true;
    public int staminaCost = 30;
    private float LaserTimer = 0;
   public float LaserTime = 2;
    private bool ifLaser = false;
    private float PrepareToAttackTimer;
     int laserRotateSide = 1;

    Animator _animator;
    Vector3 _newPosition = Vector3.zero;

    public override void Awake() {
        base.Awake();
        _animator = GetComponent<Animator>();

        // The controller comes from the parent, so this component has to sit on a child of the
        // enemy.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
 

    }
    public override void Start() {
        disableAllZones();
    }
    public override void Melee() {
        // comboNum stays nonzero from StartAttack until stopCombo, so repeated calls during an
        // attack are ignored.
        if (comboNum == 0) {
            disableAllZones();
            StartAttack();

        }
    }
    void AddShakeEvent() {

    }
    void AddStep() {

    }
 
    void HitStartEvent() {
        // Setting -1 halts the pre-attack countdown, so the prepare effect can't fire once the
        // beam is on.
        changeAttackSideTimer = -1;
        LaserWeapon someLaser = Magic.GetComponent<LaserWeapon>();
        someLaser.RotateBullet(_AIcontroller._direction);
        Magic.SetActive(true);
        ifLaser = true;

        SoundManager.Instance.PlaySoundByName("snd_LaserHeadAttack", transform.position);
    }
  
    void HitEndEvent() {
        disableAllZones();
    }

    void endOfCut() {
        canPressBut = false;

        stopCombo();
        _AIcontroller.AfterAttack();
    }
    void getUp() {
        // A frozen enemy stays stunned.
        if (_AIcontroller.State.IfFrost)
            return;
        
        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }
    void spawned() {
        if (SpawnEffect != null) {
            GameObject something = Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
            if (_AIcontroller.State.AIStatus != "OnTerritory")
                SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
        }
        // Until this runs, the controller's Update keeps the enemy from moving.
        _AIcontroller.State.IsSpawned = true;
    }
    public override void stopAttackTimer() {

        if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked)
            return;
    }
    public override void startAttackTimer() {
        if (_AIcontroller.State.MeleeAttacking)
            return;
        _AIcontroller.State.IsPreparingToAttack = true;

    }
    void changeDirection() {
        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }

    public override void Update() {
        base.Update();
        if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >=0) {
            changeAttackSideTimer -= Time.deltaTime;
            if (changeAttackSideTimer < 0) {
                changeDirection();
                GameObject somPref = Instantiate(MagicPrepare, transform.parent.transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
                // Vector3.Angle is unsigned, so it is negated for z > 0 to give a signed yaw;
                // direction (0,0,1) gives -90. The effect is then tilted 90 degrees about X with a
                // 90 degree yaw offset.
                float angle = Vector3.Angle(new Vector3(1,0,0), _AIcontroller._direction);
                if(_AIcontroller._direction.z>0)angle = -angle;
                somPref.transform.Rotate(90, angle+90, 0);
                  SoundManager.Instance.PlaySoundByName("snd_LaserHeadPreAttack", transform.position);
            }
        }
        if(ifLaser){
        	// The beam stays on for LaserTime seconds counted from HitStartEvent, then endOfCut
        	// finishes the attack.
        	if(LaserTimer>LaserTime){
	        	ifLaser = false;
	        	endOfCut();
	        	LaserTimer = 0;
	        }else{
	        	LaserTimer+=Time.deltaTime;
	        }
        }
    }
    public override void LateUpdate() {
    }
    public override void StartAttack() {
        _AIcontroller.State.MeleeAttacking = true;
        // Stamina is reduced by staminaCost, 30 by default.
        _AIcontroller.checkIfHasStamina(staminaCost);

        comboNum++;
        _AIcontroller.State.ComboNum = comboNum;
        changeAttackSideTimer = changeAttackSideAfter;
    }
    public override void stopCombo() {
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        comboNum = 0;
        _AIcontroller.State.ComboNum = 0;
        disableAllZones();
    }
    public override void resetAttackState() {
        stopCombo();
        canPressBut = true;
        ifLaser = false;
        LaserTimer = 0;
        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }

    public override void disableAllZones() {
        Magic.SetActive(false);
    }
}
