/*
 * Moves a king piece through one turn of the encounter run by shahmatRules. StartMove aims the
 * king at the player's current position and sets the status to "attack". Update then pushes it
 * along that fixed line until FireTime seconds pass. EndMove then drops jumpSpawnObj under it and
 * returns the turn through shahmatRules.EndMove. On death the piece is removed from both
 * shahmatRules and the room manager. Reboot restores it, but only after it has spawned.
 */
using UnityEngine;
using UnityEngine.AI;

public class ControllerKing : ShahmatController {
	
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
        if(State.AIStatus == "attack") {
            // Speed grows geometrically from a tenth of Parameters.Speed. With Speed 10 it starts
            // at 1, passes 10 after 48 frames (1.05^48 ≈ 10.4) and is clamped there.
            if(nowSpeed < Parameters.Speed){
                nowSpeed *= 1.05f;
                if(nowSpeed>Parameters.Speed) {
                    nowSpeed = Parameters.Speed;
                }
            }
            agent.Move(_direction * nowSpeed *Time.deltaTime*10);
            FireTimer += Time.deltaTime;
            if(FireTimer>FireTime) {
                EndMove();
                return;
            }
            // Against a wall within 1.2 units the king stops: nowSpeed 0 stays 0 under the 5%
            // growth. FireTimer keeps counting on later frames, so EndMove still runs once
            // FireTime has elapsed.
            Vector3 collisionNormal = CheckWallInStep_normal(_direction*1.2f);
            if(collisionNormal!=Vector3.zero){ // уперлись в перешкоду
                State.ifRun = false;
                nowSpeed = 0;
                return;
            }
        } else if(State.AIStatus == "stay") {
        }
    }
   
    public override void StartMove() {
        if(isDead){ 
            shahmatRules.EndMove();
            return; 
        }
        // In NavMeshAgent a lower avoidance priority is more important. While it moves at 30 the
        // king gives way to agents at rest, and EndMove puts it back to 10.
        agent.avoidancePriority = 30;

        
        FireTimer = 0;
        State.AIStatus = "attack";
        State.ifRun = true;
        nowSpeed = Parameters.Speed/10;
        _direction = (GameManager.Instance.Player.transform.position - transform.position) .normalized;
    }

    /// <summary>
    /// Ends the turn. The cast requires the melee component to be a KingMelee, whose
    /// spawnSomeOnJump places jumpSpawnObj at ground level under the king.
    /// </summary>
    private void EndMove() {
        agent.avoidancePriority = 10;
        ((KingMelee)_EnemyMelee).spawnSomeOnJump();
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

	}

    public override void Reboot(){
        // Does nothing before the first spawn. Afterwards it re-enables the agent and collider and
        // sets the status to none until the next StartMove.
        if(State == null) {return;}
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
