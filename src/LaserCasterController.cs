/*
 * Drives a ranged enemy that charges up and fires a laser, using a string-keyed state machine in
 * Update. It wanders to escape points or backs away from the player and regenerates stamina until
 * it exceeds 50. It then approaches the player and switches to Attack, which hands control to the
 * sibling _EnemyMelee component until that component calls AfterAttack. Territory enemies can also
 * walk back to basePos and idle there. LateUpdate applies and decays knockback through the
 * NavMeshAgent and pushes State flags to the Animator, and the death paths disable the agent and
 * collider, which Reboot turns back on.
 */
using UnityEngine;
using UnityEngine.AI; 
public class LaserCasterController : EnemyControllerBase {
    public string NowState;
	
	[Space(10)]
	public float Stamina;
	
	[Space(10)]
	Vector3 distanceVec;
	/// <summary>
	/// Player-minus-enemy offsets on X and Z, refreshed every live Update; distanceVec holds the
	/// same offset flattened to the ground plane and is what DoManualAttack measures.
	/// </summary>
	public float _distanceX, _distanceZ, _distanceEnemy;
	/// <summary>
	/// Seconds spent in the current wait governed by State.IsWaitingToStart; zeroed whenever a wait
	/// ends and in AfterAttack.
	/// </summary>
	float WaitingToStartTimer;
    float BackFromPlayerTimer = 0;

    /// <summary>
    /// State is initialized before anything reads it. IsSpawned starts false, so Update only resets
    /// the path until the melee component's spawned handler sets it true.
    /// </summary>
    public override void Awake() {
        base.Awake();
        agent = GetComponent<NavMeshAgent>();
        State.Initialize();
        State.AIStatus = "OutOfPlayer";
		
		//starting k parameters
        agent.speed = Parameters.Speed;
		
        State.IsSpawned = false;
    }
    public override void Start() {
        base.Start();
        // The sign of the spawn-time X scale seeds the facing (a negative scale gives +X), and the
        // scale is reset to one before flip applies _direction.
        _direction = new Vector2(-transform.localScale.x, 0);
        transform.localScale = Vector3.one;
        flip();
    }
    
     public override void LateUpdate() {
        if (isPaused)
            return;
			if (!this.agent.enabled) return;
        // mult is this frame's duration relative to the fixed constant, which keeps per-frame
        // factors roughly frame-rate independent: a deltaTime equal to the constant gives 1, twice
        // it gives 2.
        float mult = Time.deltaTime / 0.01656635f;
        agent.Move(ImpulseForce * mult);


        if (State.IsStanned) {
            // While stunned the impulse loses 10% per unit of mult, so with mult 1 an X impulse of
            // 5 becomes 4.5 on the next frame.
            ImpulseForce.x *= 1f - (0.1f * mult);
            ImpulseForce.z *= 1f - (0.1f * mult);
            flipIf((ImpulseForce.x < 0));
        } else {
            // Otherwise ImpulseForceKoef is the fraction kept per unit of mult: with Koef 0.9 and
            // mult 1, 5 becomes 4.5, and a lower Koef stops the push sooner.
            ImpulseForce.x *= 1f - ((1f - ImpulseForceKoef) * mult);
            ImpulseForce.z *= 1f - ((1f - ImpulseForceKoef) * mult);
        }

        if (Mathf.Abs(ImpulseForce.magnitude) < 0.1f) {
            ifKicked = false;
        }
        UpdateAnimator();
    }
	
    public override void DoMomentalDeath() {
        // The isDead guard turns a second call into a no-op, so room removal and base death run
        // once.
        if (isDead)
            return;
        _EnemyMelee.resetAttackState();
        // The path is cleared while the agent is still enabled, before it is switched off.
        agent.ResetPath ();
        RemoveBufs();
        agent.enabled = false;
        isDead = true;
        State.isDead = true;
		// Unlike DoDeath, this path tolerates a missing room manager and removes territory enemies
		// as well.
		if (GameManager.Instance.roomManager != null) {
			GameManager.Instance.roomManager.RemoveEnemy(this);
		}
        GetComponent<CapsuleCollider>().enabled = false;
        base.DoMomentalDeath();
        _EnemyMelee.EnableLayerSort(false);
    }
	
    public override void DoDeath() {
        if (isDead)
            return;
        //get part after death
        if (Parameters.PartAfterDeath != null) {
            // The leftover part is created under the same parent and pushed away from the player.
            GameObject somePart = Instantiate(Parameters.PartAfterDeath, transform.position, transform.rotation) as GameObject;
            somePart.transform.parent = transform.parent;
            somePart.GetComponent<EnemyPart>().addForce((transform.position - GetPlayerTransform().position).normalized);
        }
        RemoveBufs();
        _EnemyMelee.resetAttackState();
        agent.ResetPath ();
        agent.enabled = false;
        isDead = true;
        State.isDead = true;
        // Territory enemies are not removed from the room manager on this path.
        if (!this.ifTerritoryEnemy)
            GameManager.Instance.roomManager.RemoveEnemy(this);
        GetComponent<CapsuleCollider>().enabled = false;
        SoundManager.Instance.PlaySoundByName("snd_LaserHeadDeath", transform.position);
        base.DoDeath();
        _EnemyMelee.EnableLayerSort(false);
    }
    public override void GetDemage() {
        // A hit during Attack cancels it: the status returns to OutOfPlayer with a wait, so Update
        // holds the enemy for 0.4 s.
        if (State.AIStatus == "Attack") {
            State.AIStatus = "OutOfPlayer";
            State.IsWaitingToStart = true;
        }

        m_Animator.SetTrigger("IsGettingDemage");

        SoundManager.Instance.PlaySoundByName("snd_LaserHeadGetHit", transform.position);
    }


    public override void Update() {
        if (isPaused)
            return;
        // A dead enemy keeps its attack state reset and its death flags applied each frame, and
        // only the animator is updated.
        if (isDead) {
            CheckVampirism();
            _EnemyMelee.resetAttackState();
            State.ToDeathStates();
            UpdateAnimator();
            return;
        }
        // base.Update can kill the enemy, so isDead is checked again before any AI runs.
        base.Update();
        if (isDead)
            return;


        NowState = State.AIStatus;
        _distanceX = (GetPlayerTransform().position - transform.position).x;
        _distanceZ = (GetPlayerTransform().position - transform.position).z;
        distanceVec = new Vector3(_distanceX, 0, _distanceZ);

        // A disabling condition, an unfinished spawn or an attack in progress freezes navigation
        // and skips all state logic. Because of this, the Attack case below calls Melee once per
        // attack.
        if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned || State.MeleeAttacking) {
            agent.ResetPath();
            return;
        }
        if (State.MeleeAttacking) {
            State.ifRun = false;
            agent.ResetPath();
            return;
        }
        // onTerritory is cleared every frame and set again only while idling at the base, so the
        // animator flag drops as soon as that state ends.
        State.onTerritory = false;
        if(State.AIStatus == "OnTerritory"){
         	float someDist = (GetPlayerTransform().position - transform.position).magnitude;
            // A player closer than distanceTar wakes an idle or returning territory enemy into
            // normal OutOfPlayer behaviour.
            if (someDist < distanceTar){
				SwitchStatus("OutOfPlayer");
	         	return;
	         }
	         else{
	         	State.onTerritory = true;
	             return;
	         }
         }
        if (State.AIStatus == "ToTerritory"){
          	float someDist = (GetPlayerTransform().position - transform.position).magnitude;
            if (someDist < distanceTar){
				SwitchStatus("OutOfPlayer");
	         	return;
	         }
            agent.SetDestination(basePos);
            State.ifRun = true;
            // Arriving within one unit of basePos ends the return trip and idles the enemy there.
            if ((basePos - transform.position).magnitude < 1f){
				SwitchStatus("OnTerritory");
				
                agent.ResetPath();
                return;
            }
		    _direction = agent.velocity;
		    flip();
            return;
         }
        // While the player is beyond distanceBase, followTimer counts down on those frames. Once
        // it is below zero, it is rearmed to 4 and the enemy switches to ToTerritory, so later
        // pursuits last about 4 s of out-of-range time.
        if(this.ifTerritoryEnemy){
	         	float someDist = (GetPlayerTransform().position - transform.position).magnitude;
	            if (someDist > distanceBase){
	            	if(followTimer<0){
	            		followTimer = 4f;
		                SwitchStatus("ToTerritory");
		                return;
	                }else{
	                	followTimer -= Time.deltaTime;
	                }
	            }
    	}
         
        float mult = Time.deltaTime / 0.01656635f;
        // Stamina regenerates scaled by mult and clamped to [0, MaxStamina], and passing 50 starts
        // a wait that leads to GoToAttack. Example: a regen of 0.5 at mult 1 takes 100 frames to
        // go from 0 to 50.
        if (!State.Dashing && !State.MeleeAttacking) {
            Stamina += Parameters.StaminaRegenSpeed * mult;
            Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
            if (State.AIStatus != "Attack" && State.AIStatus != "GoToAttack" && Stamina> 50) {
                State.IsWaitingToStart = true;
                SwitchStatus("GoToAttack");
            }
        }
        // What a wait does depends on the status. GoToAttack keeps falling through to chase the
        // player. Attack stands still until PrepareToAttackTimer, and OutOfPlayer or
        // BackFromPlayer stand still for 0.4 s with isAfterAttack raised.
        if (State.IsWaitingToStart) {
            WaitingToStartTimer += Time.deltaTime;
            if (State.AIStatus == "GoToAttack") {
                // The 0.8 to 1.2 factor is drawn anew each frame, so the threshold jitters; with a
                // timer of 1 s the wait ends somewhere between 0.8 and 1.2 s.
                if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer*Random.Range(0.8f,1.2f)) {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                   
                    if (Stamina > 50 && !State.IsWaitingToStart) {
                     	SwitchStatus("GoToAttack");
                    } 
                    State.isAfterAttack = false;
                }
            } else if (State.AIStatus == "Attack") {
                // This branch returns, so the enemy stays put until the wait ends and a later
                // frame reaches the Attack case that starts the laser.
                if (WaitingToStartTimer > Parameters.PrepareToAttackTimer) {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
 	           return;
	        }else if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer") {
	            State.isAfterAttack = true;
                if (WaitingToStartTimer > 0.4f) {
                    State.isAfterAttack = false;
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                    SwitchStatus("OutOfPlayer");
                }
	          	return;
	        }
        }
        State.IsStanned = false;
        State.ifRun = false;
        if (State.AIStatus == "OutOfPlayer") {
            float remainingDistance = agent.remainingDistance;
            // remainingDistance is Infinity while unknown, so a new escape point is picked only on
            // a complete path reached to within 0.1 units.
            if (remainingDistance != Mathf.Infinity && agent.pathStatus == NavMeshPathStatus.PathComplete && remainingDistance < 0.1f) {   
                    DestOutOfPlayer();
            }
            State.ifRun = true;
            _direction = agent.velocity;
            flip();
        }
        else if (State.AIStatus == "GoToAttack") {
        	// The target sits 0.3 units beside the player on the enemy's own side: a player to the
        	// right (_distanceX > 0) gives a point 0.3 to the player's left.
        	Vector3 posOffsetForTarger = new Vector3(0.3f,0f, 0f);
        	if(_distanceX>0)posOffsetForTarger = new Vector3(-0.3f, 0f, 0f);
        	agent.SetDestination(GetPlayerTransform().position + posOffsetForTarger);
            State.ifRun = true;
            
            // The attack zone is a box half as deep in Z as it is wide in X. With DistanceToAttack
            // 4, offsets of 3 and 1.5 attack, while a Z offset of 2.5 keeps approaching.
            if (Mathf.Abs(_distanceX) < Parameters.DistanceToAttack && Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack*0.5f) {
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            }
		    _direction = agent.velocity;
		    flip();
        }
        else if (State.AIStatus == "Attack") {
            // Setting MeleeAttacking makes later frames return at the freeze check until
            // AfterAttack clears it.
            State.MeleeAttacking = true;
            _EnemyMelee.Melee();
        }
        else if (State.AIStatus == "BackFromPlayer") {
        	
            // While retreating, stamina over 50 and the player inside the same box trigger an
            // immediate attack. Each such attack also rescales Parameters.StaminaRegenSpeed by a
            // random 0.7 to 1.2, and the changes compound.
            if (Stamina > 50 && Mathf.Abs(_distanceX) < Parameters.DistanceToAttack & Mathf.Abs(_distanceZ) < Parameters.DistanceToAttack * 0.5f) {
            	Parameters.StaminaRegenSpeed *= Random.Range(0.7f,1.2f);
                SwitchStatus("Attack");
                State.IsWaitingToStart = true;
                agent.ResetPath();
                return;
            }
            State.ifRun = true;
            float remainingDistance = agent.remainingDistance;
	            // Runs every frame. agetDestTimer, decremented here, limits repathing inside
	            // DestBackFromPlayer to once per 0.5 s, and BackFromPlayerTimer decides when
	            // circling stops.
	            DestBackFromPlayer();
            BackFromPlayerTimer+=Time.deltaTime;
            agetDestTimer-=Time.deltaTime;
            // With canMoveBack the facing follows the player's side, so the enemy can back away;
            // otherwise it faces its movement.
            if(Parameters.canMoveBack)
            	flipIf((_distanceX > 0));
            else{
			    _direction = agent.velocity;
			    flip();
            }
        }
    }
    /// <summary>
    /// Attack trigger for outside callers that ignores territory, unspawned and dead enemies. It
    /// measures the last Update's distanceVec with a plain radius rather than Update's box.
    /// </summary>
    public void DoManualAttack() {
        if (ifTerritoryEnemy)
            return;
        if (State == null)
            return;
        if (!State.IsSpawned)
            return;
        if (isDead)
            return;
        if (distanceVec.magnitude < Parameters.DistanceToAttack) {
            SwitchStatus("Attack");
            State.IsWaitingToStart = true;
            agent.ResetPath();
        }
    }
    
    /// <summary>
    /// Called when the laser finishes: OutOfPlayer with a fresh wait makes Update hold for 0.4 s,
    /// and clearing MeleeAttacking lets the state machine run again.
    /// </summary>
    public override void AfterAttack() {
        SwitchStatus("OutOfPlayer");
        this.State.isAfterAttack = false;
        State.IsWaitingToStart = true;
        State.MeleeAttacking = false;
        WaitingToStartTimer = 0;
    }
	
    /// <summary>
    /// Unknown names reach default and leave the status unchanged.
    /// </summary>
    public override void SwitchStatus(string someStat) {
        switch (someStat) {
            case "OutOfPlayer":
                State.AIStatus = "OutOfPlayer";
                break;
            case "GoToAttack":
                State.AIStatus = "GoToAttack";
                break;
            case "Attack":
                // Entering Attack aims _direction at the player once, flattened to the ground, and
                // the melee component reads it to orient the laser.
                _direction = (GetPlayerTransform().position - transform.position).normalized;
                _direction.y = 0;
                State.AIStatus = "Attack";
                break;
            case "BackFromPlayer":
                State.AIStatus = "BackFromPlayer";
                // Entering BackFromPlayer picks a circling side, restarts the circling timer and
                // sets a destination at once.
                State.RandomSide();
                BackFromPlayerTimer = 0;
                DestBackFromPlayer();
                break;
            case "ToTerritory":
                State.AIStatus = "ToTerritory";
                break;
            case "OnTerritory":
                // Flags are reset first, then idling is marked and the animator is stepped forward
                // by a random 0 to 1 s.
                State.ToDefaultStates();
                State.onTerritory = true;

                
                State.ifRun = false;
                State.AIStatus = "OnTerritory";
                m_Animator.Update(Random.value);
                break;
            default:
                break;
                               
        }
    }
	
    public override void DestOutOfPlayer() {
		// With zero or one escape point the enemy retreats from the player instead. Otherwise the
		// int Random.Range excludes Length, so every index it picks is valid.
		if (GameManager.Instance.roomManager.AI_escapePoints.Length <= 1) {
			SwitchStatus("BackFromPlayer");
			return;
		}
		agent.SetDestination(GameManager.Instance.roomManager.AI_escapePoints[Random.Range(0, GameManager.Instance.roomManager.AI_escapePoints.Length)].position);
		return;
    }
    public override void DestBackFromPlayer() {
        // Both vectors point from the player to the enemy, each scaled by DistanceForFollow times
        // its own random 0.8 to 1.2. finalPosition is the fallback offset used when nothing else
        // sets the destination.
        Vector3 point = (-GetPlayerTransform().position + transform.position).normalized * (Parameters.DistanceForFollow*Random.Range(0.8f,1.2f));
		Vector3 finalPosition = (-GetPlayerTransform().position + transform.position).normalized * (Parameters.DistanceForFollow*Random.Range(0.8f,1.2f));
		point.y = 0;
		// For the first GoAroundTimer seconds the enemy circles. When the timer passes, it is
		// reset and that call falls through to a straight retreat.
		if(BackFromPlayerTimer < Parameters.GoAroundTimer) {
			
			// Whenever the 0.5 s throttle has expired, supportAttackChance is the probability of
			// attacking from the current spot.
			if (Parameters.supportAttackChance>0 && agetDestTimer <= 0 && Random.value < Parameters.supportAttackChance){
				SwitchStatus("Attack");
		        State.IsWaitingToStart = true; //by the way we can add here some delay for all enemies attacing
		        agent.ResetPath();
		        return;
			}
			// Inside the throttle window the current destination is kept as it is.
			if (agetDestTimer > 0 ) {
				 return; // it's minor optimization. In 0.5 secs agent meter going far. The oldest max speed of monster 7. 7*0.5 = 3.5.
			} else{
				agetDestTimer = 0.5f;
				Vector3 result;
				// point is swung 20 to 45 degrees about Y toward State.GoAroundSide, and a wall
				// reported by CheckWall rerolls the angle from point rather than stacking it.
				// Example: DistanceForFollow 5 and factor 1 give a spot 5 units out, swung by 30
				// degrees.
				finalPosition = Quaternion.Euler (0, (Random.value*25+20)*State.GoAroundSide, 0) * point;
				if(CheckWall(finalPosition)){
					finalPosition = Quaternion.Euler (0, (Random.value*25+20)*State.GoAroundSide, 0) * point;
				}
				// A nonzero CheckWallInStep result is taken as a blocking point, and the
				// destination is pulled one unit back from it along finalPosition's direction.
				result = CheckWallInStep(finalPosition);
				if (result != Vector3.zero && this.agent.enabled) {
					this.agent.SetDestination(result-finalPosition.normalized);
					return;
				}
			}
			
			
		}else if(BackFromPlayerTimer > Parameters.GoAroundTimer) {
			BackFromPlayerTimer = 0;
		}

        // The offset is added to the player's position, so the enemy holds a ring around the
        // player.
        Vector3 final = GetPlayerTransform().position + finalPosition;
		if(this.agent.enabled)
	    	agent.SetDestination(final);
    }

    public override bool RandomPoint(Vector3 center, float range, out Vector3 result) {

        // Up to 30 random points within range are tried, each snapped to the NavMesh within 1
        // unit. The first hit is returned; if all fail, result is Vector3.zero and the method
        // returns false.
        for (int i = 0; i < 30; i++) {
            Vector3 randomPoint = center + Random.insideUnitSphere * range;
            NavMeshHit hit = new NavMeshHit();
            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas)) {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Stamina is spent and clamped at 0, and true is returned however much was left.
    /// </summary>
    public override bool checkIfHasStamina(int some) {
        Stamina -=some;
        Stamina = Mathf.Clamp(Stamina, 0, Parameters.MaxStamina);
        return true;	
    }
   /// <summary>
   /// Empty override, so trigger contact does nothing for this enemy.
   /// </summary>
   public override void OnTriggerStay(Collider  collider){
     		return;
   }
	
	void UpdateAnimator()
	{
		m_Animator.SetBool("IsShocked", State.IsShocked);
		m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
		
		m_Animator.SetBool("isDead", State.isDead);
		m_Animator.SetBool("onTerritory", State.onTerritory);
		
		m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
		
		m_Animator.SetInteger("ComboNum", State.ComboNum);
		
		m_Animator.SetBool("IsStanned", State.IsStanned);
        // A zero-speed enemy never shows running, whatever ifRun says.
        if (Parameters.Speed == 0) {
            m_Animator.SetBool("Running", false);
        } else {
            m_Animator.SetBool("Running", State.ifRun);
        } 
     	m_Animator.SetBool("IfFrost", State.IfFrost);
	}

    void OnEnable() {
        // Re-enabling a dead enemy steps its animator a full second forward.
        if (State.isDead)
        {
            m_Animator.Update(1f);
            return;
        }
    }
	

	
    public override void Reboot() {
        // Only a spawned enemy is revived, and it restores what the death paths turned off: layer
        // sorting, the agent, the collider and the dead flags.
        if (State == null)
            return;

        if (!State.IsSpawned)
            return;
        
        base.Reboot();
        _EnemyMelee.EnableLayerSort(true);
        agent.enabled = true;
        isDead = false;
        State.isDead = false;
        GetComponent<CapsuleCollider>().enabled = true;

        RemoveBufs();
    }
    public override bool CheckReactionOnHit() {
        return true;
    }
	
}
