/*
 * Runs the queen's laser attack. Melee, called from ControllerQueen.StartAttack, starts a
 * countdown of changeAttackSideAfter seconds in Update. When the countdown ends the queen re-aims
 * and a MagicPrepare marker is spawned along the new heading. HitStartEvent later shows the Magic
 * laser aimed the same way. While the laser is on, Update spins it at 10 degrees per second,
 * alternating direction between attacks. After LaserTime seconds endOfCut clears the attack state
 * and calls AfterAttack on the controller.
 */
using UnityEngine;
#pragma warning disable 649
public class QueenMelee : EnemyMeleeBase {
	bool canPressBut = true;

	int comboNum = 0;

	public int staminaCost = 30;

	public GameObject SpawnEffect;
	public GameObject Magic;
    public GameObject MagicPrepare;
    public float LaserTime = 2f;
    private float LaserTimer;
	    private bool ifLaser = false;
    int laserRotateSide = 1;
    float PrepareToAttackTimer;
    private UnityEngine.Animator _animator;
    private Vector3 _newPosition = Vector3.zero;
    
    public override void Awake() {
        base.Awake();
        _animator = GetComponent<Animator>();
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
        
    }

    public override void Start() {
        disableAllZones();
    }

    public override void Melee() {
        // comboNum is 0 only between attacks, because StartAttack increments it and
        // stopComboAfterDeath resets it. A second Melee during an attack is therefore ignored.
        if (comboNum == 0) {
			disableAllZones ();
            StartAttack();
        }
	}
	
	void AddShakeEvent() {}

	void AddStep() {}
	// AttackStart
	void HitStartEvent() {
		
        // A negative timer stops the pre-attack countdown in Update from running again while the
        // laser is on.
        changeAttackSideTimer = -1;
        LaserWeapon las = Magic.GetComponent<LaserWeapon>();
        las.RotateBullet( _AIcontroller._direction);
        Magic.SetActive(true);
        ifLaser = true;
        SoundManager.Instance.PlaySoundByName("snd_LaserHeadAttack",transform.position);
        // Flipping here makes consecutive lasers sweep in opposite directions.
        laserRotateSide = -laserRotateSide;
        
	}

	// AttackEnd
	void HitEndEvent() {

		disableAllZones ();
	}

	// EndOfCut
	void endOfCut() {
        canPressBut = false;
		stopComboAfterDeath();
        _AIcontroller.AfterAttack();
	}

    // GettingUp
	void getUp() {
		if(_AIcontroller.State.IfFrost)
			return;
		_AIcontroller.State.IsStanned = false;
		_AIcontroller.State.IsShocked = false;
	}

	// Spawned
	void spawned() {
		if (SpawnEffect != null) {
			Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0f));
            SoundManager.Instance.PlaySoundByName("snd_Spawn",transform.position);
        }
		_AIcontroller.State.IsSpawned = true;
    }
	
	public override void stopAttackTimer() {
		if(_AIcontroller.State.MeleeAttacking && ! _AIcontroller.State.IsShocked) return;

	}

	public override void startAttackTimer() {
		if(_AIcontroller.State.MeleeAttacking) return;
		_AIcontroller.State.IsPreparingToAttack = true;
	}

    void changeDirection() {
        _AIcontroller.GetDirection ();
        _AIcontroller.flip ();
    }
    
    public override void Update() {
        base.Update();
        if(_AIcontroller.State.MeleeAttacking && changeAttackSideTimer>=0) {
            changeAttackSideTimer -= Time.deltaTime;
            if( changeAttackSideTimer<0) {
                changeDirection();
                GameObject instPrepare = Instantiate(MagicPrepare, transform.parent.transform.position, new Quaternion(0, 0, 0, 0f));
                // Vector3.Angle is unsigned (0–180), so the side is taken from z. A heading of
                // (0,0,1) gives 90, which is negated to -90, so the marker's y rotation becomes
                // rot + 90 = 0.
                float rot = Vector3.Angle(new Vector3(1,0,0), _AIcontroller._direction);
                if(_AIcontroller._direction.z>0) {rot = -rot;}
                instPrepare.transform.Rotate(90,rot+90,0);
                SoundManager.Instance.PlaySoundByName("snd_LaserHeadPreAttack",transform.position);
            }
        }
        

        if(ifLaser) {
            Magic.transform.Rotate(0, laserRotateSide*Time.deltaTime*10, 0);
            // LaserTimer runs only while the laser is on and goes back to 0 when it ends, so each
            // laser lasts just over LaserTime seconds.
            if(LaserTimer>LaserTime) {
                ifLaser = false;
                endOfCut();
                LaserTimer = 0;
            } else {
                LaserTimer += Time.deltaTime;
            }
        }
    }
	public override void LateUpdate () {
		
	}

	public override void StartAttack()  {
        _AIcontroller.State.MeleeAttacking = true;
        _AIcontroller.checkIfHasStamina(staminaCost);
		comboNum++;
		_AIcontroller.State.ComboNum = comboNum;
        changeAttackSideTimer = changeAttackSideAfter;
    }
	
	public override void stopCombo()  {
	}

    public void stopComboAfterDeath() {
        // Clears both the controller's attack flags and this component's counter so the next Melee
        // can start, and hides the laser.
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        comboNum = 0;
        _AIcontroller.State.ComboNum = 0;
        disableAllZones();
    }

    public override void resetAttackState() {
        stopComboAfterDeath();
        canPressBut = true;
        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }

    public override void disableAllZones() {
        Magic.SetActive(false);
    }
}
