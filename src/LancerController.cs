/*
 * Drives a NavMesh melee enemy through a string-keyed AI state machine stored in State.AIStatus.
 * Update reads the player's position each frame, regenerates stamina and moves between approach
 * ("GoToAttack"), strike ("Attack"), retreat-and-circle ("BackFromPlayer"), escape-point and
 * territory states through SwitchStatus. LateUpdate separately applies and decays knockback
 * through agent.Move, then pushes State flags to the Animator. The melee component performs the
 * strike and calls AfterAttack when it ends, which returns the enemy to retreat. Death, instant
 * death and Reboot disable and restore the same agent, collider and attack state.
 */
using UnityEngine;
using UnityEngine.AI;

public class LancerController : EnemyControllerBase
{
	/// <summary>
	/// Copy of State.AIStatus, refreshed on every live, unstunned Update.
	/// </summary>
	public string NowState;
	[Space(10)]
	public float Stamina;
	[Space(10)]
	public float _distanceX;

	public float _distanceZ;

	public float _distanceEnemy;

	/// <summary>
	/// Grows while State.IsWaitingToStart is set and returns to 0 each time a wait ends.
	/// </summary>
	protected float WaitingToStartTimer;

	/// <summary>
	/// Time spent in the current retreat. SwitchStatus("BackFromPlayer") resets it, and
	/// DestBackFromPlayer compares it with Parameters.GoAroundTimer.
	/// </summary>
	protected float BackFromPlayerTimer;

	public GameObject HeadAfterDeath;

	public override void Awake()
	{
		base.Awake();
		agent = GetComponent<NavMeshAgent>();
		State.Initialize();
		// With IsSpawned false, Update clears the path and does nothing until the melee
		// component's spawned event sets it.
		State.AIStatus = "BackFromPlayer";
		SetLittleRandomize();
		// Assigned after randomizing, so the agent uses the jittered speed.
		agent.speed = Parameters.Speed;
		State.IsSpawned = false;
	}

	/// <summary>
	/// Scales each parameter by a per-instance random factor. For example, a Speed of 4 becomes
	/// something between 4 and 4.6.
	/// </summary>
	protected virtual void SetLittleRandomize()
	{
		Parameters.Speed = Parameters.Speed * UnityEngine.Random.Range(1f, 1.15f);
		Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * UnityEngine.Random.Range(0.7f, 1.2f);
		Parameters.PrepareTo_Go_AttackTimer = Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f);
		Parameters.GoAroundTimer = Parameters.GoAroundTimer * UnityEngine.Random.Range(0.8f, 1.2f);
		Parameters.MaxStamina = Mathf.CeilToInt(Parameters.MaxStamina * UnityEngine.Random.Range(0.8f, 1.2f));
		// The integer overload excludes the upper bound, so starting stamina is 20..99.
		Stamina = UnityEngine.Random.Range(20, 100);
	}

	public override void Start()
	{
		base.Start();
		// Facing comes from the negated X scale of the placed object: a scale.x of -1 starts
		// facing +X. The scale is then reset so flip alone controls the visuals.
		_direction = new Vector2(0f - base.transform.localScale.x, 0f);
		base.transform.localScale = Vector3.one;
		flip();
	}

	public override void LateUpdate()
	{
		if (isPaused)
		{
			return;
		}
		// Knockback is applied only through the agent, so a disabled (dead) agent takes none.
		if (!agent.enabled)
		{
			return;
		}
		// Scales per-frame decay and regen to a reference frame of about 60 fps. At 30 fps the factor is
		// about 2, so each frame applies twice the step.
		float koef_for_fixed_time = Time.deltaTime / 0.01656635f;
		agent.Move(base.ImpulseForce * koef_for_fixed_time);
		if (State.IsStanned)
		{
			// While stunned, knockback loses 10% per reference frame. Otherwise ImpulseForceKoef
			// sets how much is kept. A factor above 10 here could flip the sign of the force.
			base.ImpulseForce.x *= 1f - 0.1f * koef_for_fixed_time;
			base.ImpulseForce.z *= 1f - 0.1f * koef_for_fixed_time;
			flipIf(base.ImpulseForce.x < 0f);
		}
		else
		{
			// For example, an ImpulseForceKoef of 0.9 keeps 90% of the force per frame at 60 fps,
			// and 80% at 30 fps.
			base.ImpulseForce.x *= 1f - (1f - ImpulseForceKoef) * koef_for_fixed_time;
			base.ImpulseForce.z *= 1f - (1f - ImpulseForceKoef) * koef_for_fixed_time;
		}
		// Once the knockback is almost spent, the kicked flag clears.
		if (Mathf.Abs(base.ImpulseForce.magnitude) < 0.1f)
		{
			ifKicked = false;
		}
		UpdateAnimator();
	}

	/// <summary>
	/// Tears down like DoDeath but without the debris, sound, head drop or territory check.
	/// </summary>
	public override void DoMomentalDeath()
	{
		if (!isDead)
		{
			_EnemyMelee.resetAttackState();
			agent.ResetPath();
			RemoveBufs();
			agent.enabled = false;
			isDead = true;
			State.isDead = true;
			if (GameManager.Instance.roomManager != null)
			{
				GameManager.Instance.roomManager.RemoveEnemy(this);
			}
			GetComponent<CapsuleCollider>().enabled = false;
			base.DoMomentalDeath();
			_EnemyMelee.EnableLayerSort(ifSort: false);
		}
	}

	public override void DoDeath()
	{
		if (isDead)
		{
			return;
		}
		// The optional debris is pushed along the unit direction from the player to this enemy.
		if (Parameters.PartAfterDeath != null)
		{
			GameObject go = Object.Instantiate(Parameters.PartAfterDeath, base.transform.position, base.transform.rotation);
			go.transform.parent = base.transform.parent;
			go.GetComponent<MoveGarpunBase>().addForce((base.transform.position - GameManager.Instance.Player.transform.position).normalized);
		}
		_EnemyMelee.resetAttackState();
		agent.ResetPath();
		RemoveBufs();
		agent.enabled = false;
		isDead = true;
		State.isDead = true;
		// Territory enemies are not removed from the room manager here.
		if (!ifTerritoryEnemy)
		{
			GameManager.Instance.roomManager.RemoveEnemy(this);
		}
		GetComponent<CapsuleCollider>().enabled = false;
		SoundManager.Instance.PlaySoundByName("snd_flying_enemy_death", base.transform.position);
		base.DoDeath();
		_EnemyMelee.EnableLayerSort(ifSort: false);
		// Gives a 5% chance to drop the extra head prefab.
		if (HeadAfterDeath != null && UnityEngine.Random.value < 0.05f)
		{
			GameObject go = Object.Instantiate(HeadAfterDeath, base.transform.position, base.transform.rotation);
			go.transform.parent = base.transform.parent;
		}
	}

	public override void GetDemage()
	{
		SoundManager.Instance.PlaySoundByName("snd_BigHeadGetHit", base.transform.position);
	}

	public override void Update()
	{
		if (isPaused)
		{
			return;
		}
		// A dead enemy keeps its animator in the death states every frame and skips all AI.
		if (isDead)
		{
			CheckVampirism();
			_EnemyMelee.resetAttackState();
			State.ToDeathStates();
			UpdateAnimator();
			return;
		}
		// base.Update can kill the enemy, so isDead is checked again afterward.
		base.Update();
		if (isDead)
		{
			return;
		}
		NowState = State.AIStatus;
		_distanceX = (GameManager.Instance.Player.transform.position - base.transform.position).x;
		_distanceZ = (GameManager.Instance.Player.transform.position - base.transform.position).z;
		// While stunned, shocked, being hurt or not yet spawned, the path is cleared and no
		// decision is made.
		if (State.IsStanned || State.IsShocked || State.IsGettingDemage || !State.IsSpawned)
		{
			agent.ResetPath();
			return;
		}
		float koef_for_fixed_time = Time.deltaTime / 0.01656635f;
		float AI_decision;
		if (Parameters.ifSupportEnemy)
		{
			// Support enemies draw from 0..1.5, so a "< 0.5" choice happens with 1/3 chance
			// instead of 1/2, and "< 0.3" with 1/5 instead of 3/10.
			AI_decision = UnityEngine.Random.value * 1.5f;
		}
		else
		{
			AI_decision = UnityEngine.Random.value;
		}
		// The enemy stays in place while an attack plays. The melee component clears
		// MeleeAttacking when the attack ends.
		if (State.MeleeAttacking)
		{
			State.ifRun = false;
			agent.ResetPath();
			return;
		}
		State.onTerritory = false;
		// Territory states ignore stamina. When the player comes within distanceTar, the enemy
		// either attacks or retreats.
		if (State.AIStatus == "OnTerritory")
		{
			float dist = (GameManager.Instance.Player.transform.position - base.transform.position).magnitude;
			if (dist < distanceTar)
			{
				if (AI_decision < 0.5f)
				{
					SwitchStatus("GoToAttack");
				}
				else
				{
					SwitchStatus("BackFromPlayer");
				}
				return;
			}
			State.onTerritory = true;
			return;
		}
		else if (State.AIStatus == "ToTerritory")
		{
			float dist = (GameManager.Instance.Player.transform.position - base.transform.position).magnitude;
			if (dist < distanceTar)
			{
				if (AI_decision < 0.5f)
				{
					SwitchStatus("GoToAttack");
				}
				else
				{
					SwitchStatus("BackFromPlayer");
				}
				return;
			}
			agent.SetDestination(basePos);
			State.ifRun = true;
			// The enemy counts as home once it is within 0.5 units of basePos.
			if ((basePos - base.transform.position).magnitude < 0.5f)
			{
				SwitchStatus("OnTerritory");
				agent.ResetPath();
				return;
			}
			_direction = agent.velocity;
			return;
		}
		if (ifTerritoryEnemy)
		{
			// When the player stays beyond distanceBase, followTimer counts down. Once it is
			// negative, it is rearmed to 4 s and the enemy heads home.
			float dist = (GameManager.Instance.Player.transform.position - base.transform.position).magnitude;
			if (dist > distanceBase)
			{
				if (followTimer < 0f)
				{
					followTimer = 4f;
					SwitchStatus("ToTerritory");
					return;
				}
				followTimer -= Time.deltaTime;
			}
		}
		if (!State.Dashing && !State.MeleeAttacking)
		{
			Stamina += Parameters.StaminaRegenSpeed * koef_for_fixed_time;
			Stamina = Mathf.Clamp(Stamina, 0f, Parameters.MaxStamina);
			// Any status other than the three active ones, such as "OutOfPlayer", picks a new
			// action once stamina exceeds 50. Normal enemies attack 30% of the time and otherwise
			// retreat.
			if (State.AIStatus != "Attack" & State.AIStatus != "GoToAttack" & State.AIStatus != "BackFromPlayer" && Stamina > 50f)
			{
				State.IsWaitingToStart = true;
				if (AI_decision < 0.3f)
				{
					SwitchStatus("GoToAttack");
				}
				else
				{
					SwitchStatus("BackFromPlayer");
				}
			}
		}
		if (State.IsWaitingToStart)
		{
			WaitingToStartTimer += Time.deltaTime;
			if (State.AIStatus == "GoToAttack")
			{
				// The threshold is redrawn every frame, so the moment the wait ends varies around
				// PrepareTo_Go_AttackTimer.
				if (WaitingToStartTimer > Parameters.PrepareTo_Go_AttackTimer * UnityEngine.Random.Range(0.8f, 1.2f))
				{
					State.IsWaitingToStart = false;
					WaitingToStartTimer = 0f;
					// IsWaitingToStart was just cleared, so only stamina decides here.
					if (Stamina > 50f && !State.IsWaitingToStart)
					{
						SwitchStatus("GoToAttack");
					}
					State.isAfterAttack = false;
				}
			}
			else
			{
				// This is the wind-up. Until PrepareToAttackTimer passes, the enemy is marked as
				// preparing. The return keeps the Attack branch below from running while the wait
				// lasts.
				if (State.AIStatus == "Attack")
				{
					if (WaitingToStartTimer > Parameters.PrepareToAttackTimer)
					{
						State.IsWaitingToStart = false;
						WaitingToStartTimer = 0f;
					}
					else
					{
						_EnemyMelee.startAttackTimer();
					}
					return;
				}
				// After an attack the enemy holds for 0.4 s with isAfterAttack set, then picks a
				// fresh retreat destination.
				if (State.AIStatus == "OutOfPlayer" || State.AIStatus == "BackFromPlayer")
				{
					State.isAfterAttack = true;
					if (WaitingToStartTimer > 0.4f)
					{
						State.isAfterAttack = false;
						State.IsWaitingToStart = false;
						WaitingToStartTimer = 0f;
						SwitchStatus("BackFromPlayer");
					}
					return;
				}
			}
		}
		// Stun and run are cleared every frame, and the branch below sets ifRun again.
		State.IsStanned = false;
		State.ifRun = false;
		if (State.AIStatus == "OutOfPlayer")
		{
			float remainingDistance = agent.remainingDistance;
			// remainingDistance is infinity when unknown. Only a complete path within 0.1 units
			// triggers a new escape point.
			if (remainingDistance != float.PositiveInfinity && agent.pathStatus == NavMeshPathStatus.PathComplete && remainingDistance < 0.1f)
			{
				DestOutOfPlayer();
			}
			State.ifRun = true;
			_direction = agent.velocity;
		}
		else if (State.AIStatus == "GoToAttack")
		{
			// The enemy aims 0.3 units off the player on its own side. For example, with the
			// player to the right (_distanceX > 0), the target is 0.3 to the player's left.
			Vector3 newVec = new Vector3(0.3f, 0f, 0f);
			if (_distanceX > 0f)
			{
				newVec = new Vector3(-0.3f, 0f, 0f);
			}
			agent.SetDestination(GameManager.Instance.Player.transform.position + newVec);
			State.ifRun = true;
			if ((GameManager.Instance.Player.transform.position - base.transform.position).magnitude < Parameters.DistanceToAttack)
			{
				SwitchStatus("Attack");
				State.IsWaitingToStart = true;
				agent.ResetPath();
				return;
			}
			_direction = agent.velocity;
		}
		else if (State.AIStatus == "Attack")
		{
			// Melee starts a strike only when no combo is running, so repeating this every frame
			// starts one attack.
			State.MeleeAttacking = true;
			_EnemyMelee.Melee();
		}
		else if (State.AIStatus == "BackFromPlayer")
		{
			// This is a close-range strike during retreat. The regen speed is jittered again, and
			// the factors multiply across strikes.
			if (Stamina > 80f && (GameManager.Instance.Player.transform.position - base.transform.position).magnitude < Parameters.DistanceToAttack)
			{
				Parameters.StaminaRegenSpeed = Parameters.StaminaRegenSpeed * UnityEngine.Random.Range(0.7f, 1.2f);
				SwitchStatus("Attack");
				State.IsWaitingToStart = true;
				agent.ResetPath();
				return;
			}
			State.ifRun = true;
			float remainingDistance = agent.remainingDistance;

			// Called every frame, but agetDestTimer inside limits new destinations to about one
			// per second.
			DestBackFromPlayer();
			agetDestTimer -= Time.deltaTime;
			BackFromPlayerTimer += Time.deltaTime;
			_direction = agent.velocity;
		}
	}

	/// <summary>
	/// Called by the melee component's endOfCut. Setting IsWaitingToStart makes Update run the 0.4
	/// s post-attack pause.
	/// </summary>
	public override void AfterAttack()
	{
		SoundManager.Instance.PlaySoundByName("snd_flying_enemy_shield", base.transform.position);
		SwitchStatus("BackFromPlayer");
		State.isAfterAttack = false;
		State.IsWaitingToStart = true;
	}

	public override void SwitchStatus(string someStat)
	{
		// Unknown status names fall through and change nothing.
		switch (someStat)
		{
		case "OutOfPlayer":
			State.AIStatus = "OutOfPlayer";
			break;
		case "GoToAttack":
			State.AIStatus = "GoToAttack";
			break;
		case "Attack":
			// Re-aims at the player before the wind-up starts.
			GetDirection();
			SoundManager.Instance.PlaySoundByName("snd_flying_attack_prepare", base.transform.position);
			State.AIStatus = "Attack";
			break;
		case "BackFromPlayer":
			State.AIStatus = "BackFromPlayer";
			// Picks a random circling side and restarts the retreat timer, then sets a destination
			// immediately.
			State.RandomSide();
			BackFromPlayerTimer = 0f;
			DestBackFromPlayer();
			break;
		case "ToTerritory":
			State.AIStatus = "ToTerritory";
			break;
		case "OnTerritory":
			State.ToDefaultStates();
			State.onTerritory = true;
			State.ifRun = false;
			State.AIStatus = "OnTerritory";
			// Advances the animator by a random 0–1 s, so idle animations of several enemies are
			// out of phase.
			m_Animator.Update(UnityEngine.Random.value);
			break;
		}
	}

	/// <summary>
	/// Picks the first escape point 3–6 units from the player, or the last point when none
	/// qualifies, then moves to a random NavMesh spot within 3 units of it. AI_escapePoints must be
	/// non-empty.
	/// </summary>
	public override void DestOutOfPlayer()
	{
		Vector3 mostAvailablePoint = GameManager.Instance.roomManager.AI_escapePoints[0].position;
		float mostAvailablePointDist = 0f;
		for (int i = 0; i < GameManager.Instance.roomManager.AI_escapePoints.Length; i++)
		{
			mostAvailablePoint = GameManager.Instance.roomManager.AI_escapePoints[i].position;
			mostAvailablePointDist = Vector3.Distance(GameManager.Instance.Player.transform.position, mostAvailablePoint);
			if (mostAvailablePointDist > 3f && mostAvailablePointDist < 6f)
			{
				break;
			}
		}
		if (RandomPoint(mostAvailablePoint, 3f, out var result))
		{
			agent.SetDestination(result);
		}
	}

	public override void DestBackFromPlayer()
	{
		// Both vectors point from the player toward this enemy, each scaled by its own random
		// 0.8–1.2 × DistanceForFollow. With a value of 5, that is 4–6 units.
		Vector3 directionToGo = (-GameManager.Instance.Player.transform.position + base.transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
		Vector3 directionToGoNew = (-GameManager.Instance.Player.transform.position + base.transform.position).normalized * (Parameters.DistanceForFollow * UnityEngine.Random.Range(0.8f, 1.2f));
		directionToGo.y = 0f;
		if (BackFromPlayerTimer < Parameters.GoAroundTimer)
		{
			// Support enemies may turn a destination refresh into an immediate attack.
			if (Parameters.supportAttackChance > 0f && agetDestTimer <= 0f && UnityEngine.Random.value < Parameters.supportAttackChance)
			{
				SwitchStatus("Attack");
				State.IsWaitingToStart = true;
				agent.ResetPath();
				return;
			}
			// Between refreshes the current path is kept unchanged.
			if (agetDestTimer > 0f)
			{
				return;
			}
			agetDestTimer = 1f;
			// Rotates the offset 20–45° about Y toward State.GoAroundSide, so the enemy circles
			// the player while backing off.
			directionToGoNew = Quaternion.Euler(0f, (UnityEngine.Random.value * 25f + 20f) * State.GoAroundSide, 0f) * directionToGo;
			if (CheckWall(directionToGoNew))
			{
				directionToGoNew = Quaternion.Euler(0f, (UnityEngine.Random.value * 25f + 20f) * State.GoAroundSide, 0f) * directionToGo;
			}
			Vector3 wallPoint = CheckWallInStep(directionToGoNew);
			// When a wall lies on the step, the enemy stops one unit short of it instead.
			if (wallPoint != Vector3.zero && agent.enabled)
			{
				agent.SetDestination(wallPoint - directionToGoNew.normalized);
				return;
			}
		}
		else if (BackFromPlayerTimer > Parameters.GoAroundTimer)
		{
			BackFromPlayerTimer = 0f;
		}
		Vector3 destination = GameManager.Instance.Player.transform.position + directionToGoNew;
		if (agent.enabled)
		{
			agent.SetDestination(destination);
		}
	}

	/// <summary>
	/// Tries up to 30 random points in a sphere of the given range, each snapped to the NavMesh
	/// within 1 unit. On failure it returns false and a zero vector.
	/// </summary>
	public override bool RandomPoint(Vector3 center, float range, out Vector3 result)
	{
		for (int i = 0; i < 30; i++)
		{
			Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
			if (NavMesh.SamplePosition(randomPoint, out var hit, 1f, NavMesh.AllAreas))
			{
				result = hit.position;
				return true;
			}
		}
		result = Vector3.zero;
		return false;
	}

	public override void NoDamageReaction()
	{
		m_Animator.SetTrigger("IsHitBlock");
		SoundManager.Instance.PlaySoundByName("snd_ggAttack_NA", base.transform.position);
	}

	/// <summary>
	/// Always reports success. Stamina is deducted and clamped at 0, so an attack is never refused
	/// here.
	/// </summary>
	public override bool checkIfHasStamina(int some)
	{
		Stamina -= some;
		Stamina = Mathf.Clamp(Stamina, 0f, Parameters.MaxStamina);
		return true;
	}

	public override void OnTriggerStay(Collider collider)
	{
	}

	private void UpdateAnimator()
	{
		flip();
		m_Animator.SetBool("IsShocked", State.IsShocked);
		m_Animator.SetBool("IfFrost", State.IfFrost);
		m_Animator.SetBool("MeleeAttacking", State.MeleeAttacking);
		m_Animator.SetBool("isDead", State.isDead);
		m_Animator.SetBool("onTerritory", State.onTerritory);
		m_Animator.SetBool("isAfterAttack", State.isAfterAttack);
		m_Animator.SetInteger("ComboNum", State.ComboNum);
		m_Animator.SetBool("IsStanned", State.IsStanned);
		m_Animator.SetBool("Running", State.ifRun);
		m_Animator.SetBool("ifPrepare", State.IsPreparingToAttack);
		// The enemy is immortal except while winding up an attack.
		State.ifImmortal = !State.IsPreparingToAttack;
	}

	protected virtual void OnEnable()
	{
		// A dead enemy that is re-enabled jumps its animator ahead 1 s to show the death pose.
		if (State.isDead)
		{
			m_Animator.Update(1f);
		}
	}

	public override void Reboot()
	{
		// Only an enemy that has spawned is restored, undoing what DoDeath disabled.
		if (!(State == null) && State.IsSpawned)
		{
			base.Reboot();
			_EnemyMelee.EnableLayerSort(ifSort: true);
			agent.enabled = true;
			isDead = false;
			State.isDead = false;
			GetComponent<CapsuleCollider>().enabled = true;
			RemoveBufs();
		}
	}

	public override bool CheckReactionOnHit()
	{
		return true;
	}
}
