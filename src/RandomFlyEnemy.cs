/*
 * Controls a flying enemy that moves through agent.Move calls and attacks on a fixed timer. Update
 * first throttles itself by distance to the player and does nothing while ifInView is false;
 * LateUpdate also skips impulse handling then. Once the enemy has spawned and is not stunned,
 * shocked or hurt, it calls the melee component every FireTime seconds. It moves either in a
 * straight line that deflects off walls or, with ifCurveMove, along a curve whose turning
 * direction changes at random intervals.
 */
using UnityEngine;
using UnityEngine.AI;

public class RandomFlyEnemy : EnemyControllerBase {
	public float FireTime = 1f;
	[Space(10)]
	public float _distanceX;
	public float _distanceZ;
	float FireTimer;

	public float changeDirectTime = 2;
    int side = 1;
    float speed = 1;
    public bool ifCurveMove = false;
    float changeDirectTimer = 0;
    float _rot = 0;
    float randomCount = 2;
    public bool ifInView {get;set;} // ставим тру если игрок неподалеку.
	
	public override void Awake () {
		ifInView = false;
		base.Awake();
		State = GetComponent<AIState> ();
		agent = GetComponent<NavMeshAgent> ();
		State.Initialize ();
		State.AIStatus = "GoToAttack";
		State.IsSpawned = false;
		agent.speed = 0;
	}

	public override void Start () {
		base.Start ();
		target = GameManager.Instance.Player.transform;

        if(ifCurveMove) {
            // Each curve mover gets its own values: half of them turn the other way, speed is
            // 0.9–1.2× Parameters.Speed and the turn rate is 48–78 degrees per second.
            if(UnityEngine.Random.value<0.5f) {
                side = -side;
            }
            speed =  (Parameters.Speed * Random.Range(0.9f, 1.2f));
            _rot = 60*Random.Range(0.8f,1.3f);
		    _direction = Quaternion.Euler(0,Random.Range(0,360) ,0) * Vector3.right;
            changeDirectTimer = changeDirectTime;
        } else {
            SetRandomDirection();
            flip();
            DoFireTimer();
        }
	}

    private void SetRandomDirection() {
        _direction = Quaternion.Euler(0,Random.Range(0,360) ,0) * Vector3.right;
    }

	public override void LateUpdate() {
		if (isPaused)
			return;
		if (!agent.enabled)
			return;

		if(!ifInView) {
            return;
        }
		

		// velKoef measures the frame against a reference of about 1/60 s, so the impulse step and
		// its decay scale with frame length. At 30 fps velKoef ≈ 2.
		float velKoef = Time.deltaTime / 0.01656635f;
		agent.Move(ImpulseForce * velKoef);


		if (State.IsStanned) {
			// While stunned, the impulse loses 10% per reference frame whatever ImpulseForceKoef
			// is. Otherwise ImpulseForceKoef is the share kept, so 0.8 leaves 80% per 1/60 s.
			ImpulseForce.x *= 1f - 0.1f * velKoef;
			ImpulseForce.z *= 1f - 0.1f * velKoef;

			flipIf (ImpulseForce.x < 0);
		} else {
			ImpulseForce.x *= 1f - (1f - ImpulseForceKoef) * velKoef;
			ImpulseForce.z *= 1f - (1f - ImpulseForceKoef) * velKoef;
		}


		UpdateAnimator ();
	}
	
	public override void DoMomentalDeath() {
		if(isDead){ return; }
		_EnemyMelee.resetAttackState();
        RemoveBufs();
        State.ToDeathStates();
		// Unlike DoDeath, this path also disables the agent and hides the melee child. It removes
		// the enemy whenever a room manager exists, even for territory enemies.
		agent.enabled = false;
        isDead = true;
        State.isDead = true;
        
        if(GameManager.Instance.roomManager!=null) {GameManager.Instance.roomManager.RemoveEnemy(this);}
		GetComponent<CapsuleCollider> ().enabled = false;
		base.DoMomentalDeath ();
		_EnemyMelee.gameObject.SetActive(false);
    }

    public override void DoDeath() {
		if(isDead){ return; }
		_EnemyMelee.resetAttackState();
		State.ToDeathStates();
        isDead = true;
        State.isDead = true;
        RemoveBufs();
        SoundManager.Instance.PlaySoundByName(deathSoundName,  transform.position);
        if(!ifTerritoryEnemy) {
            GameManager.Instance.roomManager.RemoveEnemy(this);
        }
		GetComponent<CapsuleCollider> ().enabled = false;
        RemoveColor();
    }

    public override void GetDemage() {
		m_Animator.SetTrigger ("IsGettingDemage");
	}

    public void DoFireTimer() {
        FireTimer = FireTime;
    }

	public override void Update () {
        if(isPaused) {
            return;
        }
        if(isDead){
            return;
        }
        randomCount -= Time.deltaTime;
        // Same throttle as PopCorn: beyond 20 units the enemy sleeps 2 seconds between checks, and
        // within 20 it rechecks every 0.3 seconds.
        if(randomCount<0) {
            if((GetPlayerTransform().position - transform.position).magnitude>20) {
                ifInView = false;
                randomCount = 2;
                return;
            } else {
                ifInView = true;
                randomCount = 0.3f;
            }
        }else {
            if(!ifInView) {
                return;
            }
        }
		State.ifRun = false;
		base.Update ();
		if (isDead)		{ return; }
		// Any of these conditions, including not having spawned yet, cancels the agent's path and
		// skips attacking and movement for the frame.
		if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned) {
			agent.ResetPath ();
			return;
		}
		_distanceX = (GetPlayerTransform().position - transform.position).x;
		_distanceZ = (GetPlayerTransform().position - transform.position).z;

		// On the straight path Start primes FireTimer with FireTime, so the first Melee waits
		// FireTime seconds. With ifCurveMove it starts at 0, so the first Melee fires on the first
		// active frame.
		if (FireTimer > 0) {
			FireTimer -= Time.deltaTime;
		} else {
            FireTimer = FireTime;
			_EnemyMelee.Melee ();
        }

		
        if(State.AIStatus == "GoToAttack") {
			State.ifRun = true;
            if(ifCurveMove) {
                changeDirectTimer -= Time.deltaTime;
                if(changeDirectTimer<0) {
                    // Every 1–1.5× changeDirectTime seconds side flips and then, 30% of the time,
                    // flips back, so the turning direction actually changes 70% of the time. The
                    // turn rate is re-rolled to 30–78 degrees per second.
                    changeDirectTimer = changeDirectTime*Random.Range(1f,1.5f);
                    side = -side;
                    if(Random.value<0.3f) {
                        side = -side;
                    }
                    _rot = 60*Random.Range(0.5f,1.3f);
                }
                _direction = Quaternion.Euler(0,_rot*side *Time.deltaTime,0) * _direction;
                Vector3 collisionNormal = CheckWallInStep_normal(_direction*0.3f);
                if(collisionNormal!=Vector3.zero) { // уперлись в перешкоду
                    _direction = Quaternion.Euler(0,_rot*side*Time.deltaTime*3,0) * _direction;
                }
                agent.Move(_direction * speed *Time.deltaTime);
                flip();
                return;
            }else {
                Vector3 collisionNormal = CheckWallInStep_normal(_direction*0.3f);
                if(collisionNormal!=Vector3.zero){ // уперлись в перешкоду
                    _direction = (_direction+collisionNormal+collisionNormal).normalized;
                }
                agent.Move(_direction*Parameters.Speed*Time.deltaTime);
                flip();
            }

			
        }
        
		State.IsStanned = false;
	}

		public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
		{
			// Tries up to 30 random points in a sphere of the given radius around center. It
			// returns the first one that lies within 1 unit of any NavMesh area; after 30 misses
			// it sets result to zero and returns false.
			for (int i = 0; i < 30; i++)
			{
				Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range; //random point in a sphere
				NavMeshHit hit;
				if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas)) //documentation: https://docs.unity3d.com/ScriptReference/AI.NavMesh.SamplePosition.html
				{
					result = hit.position;
					return true;
				}
			}
			result = Vector3.zero;
			return false;
		}

	void UpdateAnimator () {
		m_Animator.SetBool ("IsShocked", State.IsShocked);
		m_Animator.SetBool ("IfFrost", State.IfFrost);
		m_Animator.SetBool ("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool ("isDead", State.isDead);
		m_Animator.SetBool ("isAfterAttack", State.isAfterAttack);
		m_Animator.SetInteger ("ComboNum", State.ComboNum);
		m_Animator.SetBool ("IsStanned", State.IsStanned);
		m_Animator.SetBool ("Running", State.ifRun);
		m_Animator.SetBool ("isSpawned", State.IsSpawned);
	}

    public override void Reboot(){
        if(State == null) {return;}
        if(!State.IsSpawned) { return;}
        base.Reboot();
        isDead = false;
        State.isDead = false;

		GetComponent<CapsuleCollider> ().enabled = true;
        ((RandomFlyMelee)_EnemyMelee).Reboot();
        ImpulseForce = Vector3.zero;
        DoFireTimer();
        State.AIStatus = "GoToAttack";
        RemoveBufs();
    }
}
