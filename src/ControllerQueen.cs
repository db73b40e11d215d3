/*
 * Runs a queen piece through a two-phase turn of the shahmatRules encounter. StartMove picks a
 * random horizontal heading, and Update moves along it with rising speed for FireTime seconds.
 * StartAttack then halts the queen, sets the "laser" status and calls QueenMelee.Melee. After a
 * further 2 × FireTime seconds, EndMove clears the attack flag and hands the turn back through
 * shahmatRules.EndMove. While the agent is enabled, LateUpdate copies the State flags into the
 * Animator every frame.
 */
using UnityEngine;
using UnityEngine.AI;

public class ControllerQueen : ShahmatController {
	
	[Space(10)]
	public float FireTime = 1f;

	float FireTimer;
	float nowSpeed;

	public override void Awake () {
		base.Awake();
		State = GetComponent<AIState> ();
		agent = GetComponent<NavMeshAgent> ();
		State.Initialize ();
		State.AIStatus = "none";
		State.IsSpawned = false;
		agent.speed = nowSpeed;
	}

	public override void Start () {
		Physics.IgnoreCollision (GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<CapsuleCollider>());
		target = GameManager.Instance.Player.transform;
	}

	public override void LateUpdate() {
		if (isPaused)
			return;
		if (!agent.enabled)
			return;

		UpdateAnimator();
	}
	
    public override void DoDeath() {
		if(isDead){ return; }
		_EnemyMelee.resetAttackState();
        isDead = true;
        State.isDead = true;
        State.AIStatus = "none";
        shahmatRules.RemoveEnemy(enemyNumInRules);
        GameManager.Instance.roomManager.RemoveEnemy(this);
		GetComponent<CapsuleCollider> ().enabled = false;
		base.DoDeath ();
    }

    public override void GetDemage() {
		m_Animator.SetTrigger ("IsGettingDemage");
	}

	public override void Update () {
        if(isPaused) {
            return;
        }
        if(isDead){
            return;
        }

        // Same ramp as the king: speed starts at Parameters.Speed/10 and grows 5% per frame until
        // it reaches Parameters.Speed.
        if(State.AIStatus == "attack") {
            if(nowSpeed < Parameters.Speed){
                nowSpeed *= 1.05f;
                if(nowSpeed>Parameters.Speed) {
                    nowSpeed = Parameters.Speed;
                }
            }
            // The factor of 10 scales the per-second speed. At Speed 2 and 60 fps a capped step is
            // 2 × 0.0167 × 10 ≈ 0.33 units.
            agent.Move(_direction * nowSpeed *Time.deltaTime*10);
            FireTimer += Time.deltaTime;
            if(FireTimer>FireTime) {
                StartAttack();
                return;
            }
            Vector3 collisionNormal = CheckWallInStep_normal(_direction*1.2f);
            if(collisionNormal!=Vector3.zero){ // уперлись в перешкоду
                State.ifRun = false;
                nowSpeed = 0;
                return;
            }
        } else if(State.AIStatus == "laser") {
            FireTimer += Time.deltaTime;
            // StartAttack reset FireTimer to 0, so this phase lasts twice FireTime. With FireTime
            // 1 the queen stands in place for 2 seconds before EndMove.
            if(FireTimer>FireTime*2) {
                EndMove();
                return;
            }
        }
    }
   
    private void StartAttack() {
        // MeleeAttacking feeds the Animator and gates the countdown in QueenMelee.Update.
        // QueenMelee.Melee only begins an attack while its own combo counter is 0.
        State.MeleeAttacking = true;
        State.AIStatus = "laser";
        State.ifRun = false;
        ((QueenMelee)_EnemyMelee).Melee();
        FireTimer = 0;
        nowSpeed = 0;
    }

    public override void StartMove() {
        if(isDead){ 
            shahmatRules.EndMove();
            return; 
        }
        agent.avoidancePriority = 30;
        FireTimer = 0;
        State.AIStatus = "attack";
        State.ifRun = true;
        State.MeleeAttacking = false;
        nowSpeed = Parameters.Speed/10;
        // The components are drawn uniformly in a square and then normalised, so diagonal headings
        // come up more often than they would with the uniform angle used by SetRandomDirection.
        _direction  = new Vector3(Random.Range(-1f,1f),0,Random.Range(-1f,1f)).normalized;
    }

    private void EndMove() {
        agent.avoidancePriority = 10;
        State.MeleeAttacking = false;
        State.AIStatus = "stay";
        State.ifRun = false;
        nowSpeed = 0;
        shahmatRules.EndMove();
    }

    private void SetRandomDirection() {
        _direction = Quaternion.Euler(0,Random.Range(0,360) ,0) * Vector3.right;
    }

    public override void addImpulse(Vector3 someVec) {
	}
	
	public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0) {}

	void UpdateAnimator () {
		m_Animator.SetBool ("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool ("isDead", State.isDead);
		m_Animator.SetBool ("isAfterAttack", State.isAfterAttack);
		m_Animator.SetBool ("Running", State.ifRun);
		m_Animator.SetBool ("isSpawned", State.IsSpawned);
	}

    public override void Reboot(){
        if(State == null) {return;}
        // Before the first spawn Reboot is a no-op. Afterwards it re-enables the agent and
        // collider that DoDeath disabled and waits in status none.
        if(!State.IsSpawned) { return;}
        base.Reboot();
        _EnemyMelee.EnableLayerSort(true);
        agent.enabled = true;
        isDead = false;
        State.isDead = false;
		GetComponent<CapsuleCollider> ().enabled = true;
        nowSpeed = 0;
        State.AIStatus = "none";
    }
}
