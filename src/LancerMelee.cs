/*
 * Carries out the enemy's single strike, driven by animation events, from a child object whose
 * parent holds the controller found in Awake. The controller calls Melee, which starts the attack
 * through StartAttack once no combo is running. Animation events then show a preview effect, step
 * forward, enable the small hit collider in HitStartEvent and disable it in HitEndEvent. endOfCut
 * resets the combo and hands control back through AfterAttack. All coordination runs through flags
 * on _AIcontroller.State. Update also re-aims once during the wind-up and drops weapon trail
 * effects at intervals.
 */
using UnityEngine;

public class LancerMelee : EnemyMeleeBase
{
	public GameObject SpawnEffect;

	public GameObject MeleeColliderSmall;

	public GameObject MeleeColliderMedium;

	public GameObject MeleeColliderLarge;

	/// <summary>
	/// Zero means no attack is running. StartAttack increments it, and stopCombo resets it.
	/// </summary>
	protected int comboNum;

	protected float PrepareToAttackTimer;

	protected Animator _animator;

	public GameObject weaponTale;

	public float TaleTime = 1f;

	protected float TaleTimer;

	protected bool canPressBut = true;

	private Vector3 _newPosition = Vector3.zero;

	public override void Awake()
	{
		base.Awake();
		TaleTimer = TaleTime;
		_animator = GetComponent<Animator>();
		// The parent object must carry an EnemyControllerBase, because every method here uses it.
		_AIcontroller = base.transform.parent.gameObject.GetComponent<EnemyControllerBase>();
	}

	public override void Start()
	{
		if (MeleeColliderSmall != null)
		{
			disableAllZones();
		}
	}

	public override void Melee()
	{
		// The guard stops repeated Melee calls from restarting a running attack.
		if (comboNum == 0)
		{
			disableAllZones();
			StartAttack();
		}
	}

	private void AddShakeEvent()
	{
	}

	private void AddStep()
	{
		// The step impulse uses the weapon's RushFrontForce along the current facing.
		_AIcontroller.addImpulse(MeleeColliderSmall.GetComponent<EnemyWeapon>().RushFrontForce * _AIcontroller._direction);
	}

	public virtual void changeDirection()
	{
		_AIcontroller.GetDirection();
		_AIcontroller.flip();
	}

	private void PreAttackEffect()
	{
		EnemyWeapon _weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
		Object.Instantiate(_weapon.PreAttackEffect, base.transform.parent.transform.position, _weapon.SlashEffect.transform.rotation);
	}

	private void HitStartEvent()
	{
		// Setting -1 ends the re-aim countdown in Update once the hit begins.
		changeAttackSideTimer = -1f;
		MeleeColliderSmall.SetActive(value: true);
		EnemyWeapon _weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
		_weapon.RotateBullet(_AIcontroller._direction);
		Vector3 spawnSlashPosition = base.transform.parent.transform.position + _AIcontroller._direction * 0.4f;
		spawnSlashPosition.y = 0f;
		if (_weapon.SlashEffect != null)
		{
			GameObject slash = Object.Instantiate(_weapon.SlashEffect, spawnSlashPosition, _weapon.SlashEffect.transform.rotation);
			ChildRotator slashRot = slash.GetComponent<ChildRotator>();
			if (slashRot != null)
			{
				slashRot.childToRotate.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
				// The slash child is laid flat by 90° about X and turned to the weapon's
				// TargetAngle about Y.
				slashRot.childToRotate.transform.Rotate(90f, _weapon.TargetAngle, 0f);
			}
		}
		if (_weapon.SlashSpawnEffect != null)
		{
			Object.Instantiate(_weapon.SlashSpawnEffect, spawnSlashPosition, new Quaternion(0f, 0f, 0f, 0f));
		}
	}

	private void HitEndEvent()
	{
		disableAllZones();
	}

	private void endOfCut()
	{
		canPressBut = false;
		stopCombo();
		_AIcontroller.AfterAttack();
	}

	private void getUp()
	{
		// A frozen enemy stays stunned and shocked.
		if (!_AIcontroller.State.IfFrost)
		{
			_AIcontroller.State.IsStanned = false;
			_AIcontroller.State.IsShocked = false;
		}
	}

	private void spawned()
	{
		if (SpawnEffect != null)
		{
			Object.Instantiate(SpawnEffect, base.transform.parent.transform.position, new Quaternion(0f, 0f, 0f, 0f));
			if (_AIcontroller.State.AIStatus != "OnTerritory")
			{
				SoundManager.Instance.PlaySoundByName("snd_Spawn", base.transform.position);
			}
		}
		// This unlocks the controller's Update logic.
		_AIcontroller.State.IsSpawned = true;
	}

	public override void stopAttackTimer()
	{
		if (!_AIcontroller.State.MeleeAttacking || _AIcontroller.State.IsShocked)
		{
			stopCombo();
			PrepareToAttackTimer = 0f;
		}
	}

	public override void startAttackTimer()
	{
		if (!_AIcontroller.State.MeleeAttacking)
		{
			_AIcontroller.State.IsPreparingToAttack = true;
		}
	}

	public override void Update()
	{
		base.Update();
		if (_AIcontroller.State.isDead)
		{
			return;
		}
		// The countdown starts at changeAttackSideAfter in StartAttack. When it expires before the
		// hit collider is active, the enemy re-aims once.
		if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >= 0f)
		{
			changeAttackSideTimer -= Time.deltaTime;
			if (changeAttackSideTimer < 0f && !MeleeColliderSmall.activeSelf)
			{
				changeDirection();
			}
		}
		// Trail effects drop only while the enemy is active and not frozen, shocked or stunned,
		// every 1–1.5 × TaleTime seconds.
		if (weaponTale != null && _AIcontroller.State.AIStatus != "OnTerritory" & !_AIcontroller.State.IfFrost & !_AIcontroller.State.IsShocked & !_AIcontroller.State.IsStanned)
		{
			TaleTimer -= Time.deltaTime;
			if (TaleTimer < 0f)
			{
				TaleTimer = TaleTime * UnityEngine.Random.Range(1f, 1.5f);
				Vector3 spawnPoint = base.transform.parent.transform.position;
				spawnPoint.y = 0f;
				GameObject tale = Object.Instantiate(weaponTale, spawnPoint, new Quaternion(0f, 0f, 0f, 0f));
			}
		}
	}

	public override void LateUpdate()
	{
	}

	public override void StartAttack()
	{
		SoundManager.Instance.PlaySoundByName("snd_flying_peack_attack", base.transform.position);
		_AIcontroller.State.IsPreparingToAttack = false;
		_AIcontroller.State.MeleeAttacking = true;
		// Stamina cost comes from the weapon on the small collider, the only zone this component
		// toggles.
		_AIcontroller.checkIfHasStamina(MeleeColliderSmall.GetComponent<EnemyWeapon>().StaminaCost);
		comboNum++;
		_AIcontroller.State.ComboNum = comboNum;
		changeAttackSideTimer = changeAttackSideAfter;
	}

	public override void disableAllZones()
	{
		MeleeColliderSmall.SetActive(value: false);
	}

	public override void stopCombo()
	{
		_AIcontroller.State.IsPreparingToAttack = false;
		_AIcontroller.State.MeleeAttacking = false;
		comboNum = 0;
		disableAllZones();
		_AIcontroller.State.ComboNum = 0;
	}

	public override void resetAttackState()
	{
		disableAllZones();
		stopCombo();
		canPressBut = true;
		_AIcontroller.State.IsPreparingToAttack = false;
		PrepareToAttackTimer = 0f;
	}

	private void spawnSomeOnJump()
	{
		_AIcontroller.spawnSomeOnJump();
	}
}
