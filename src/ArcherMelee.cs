/*
 * Attack component on a child of the enemy, working through the parent's EnemyControllerBase.
 * Melee starts an attack only when no combo is running: it sets MeleeAttacking, spends staminaCost
 * and sets ComboNum to 1. HitStartEvent fires the projectile, and endOfCut clears the combo and
 * hands control back through AfterAttack.
 */
using UnityEngine;

public class ArcherMelee : EnemyMeleeBase
{

		public GameObject Magic;

		private EnemyControllerBase _AIcontroller;

		private int comboNum = 0;
		private float PrepareToAttackTimer = 0;
		private Animator _animator;

		private bool canPressBut = true;
		public int staminaCost = 30;

		Vector3 _newPosition = Vector3.zero;

		public override void Awake ()
		{
				_animator = GetComponent<Animator> ();
				// Requires the parent object to carry an EnemyControllerBase.
				_AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase> ();
		}

		public override void Start ()
		{
		}

		public override void Melee ()
		{
				if (comboNum == 0) {
						StartAttack ();
				}
		}

		private void AddShakeEvent ()
		{
		}


		private void AddStep ()
		{
		}

		private void HitStartEvent ()
		{

				addMagic ();
		}

		private void addMagic ()
		{
				// The projectile starts at ground height (y = 0) under the archer and flies along
				// the controller's _direction, set toward the player in SwitchStatus("Attack").
				GameObject _Magic = Instantiate (Magic, new Vector3 (transform.position.x, 0, transform.position.z), transform.rotation) as GameObject;
				_Magic.GetComponent<BaseMagic> ().setVelosity (_AIcontroller._direction);
		}

		private void HitEndEvent ()
		{

		}

		private void endOfCut ()
		{
				canPressBut = false;
				stopCombo ();
				_AIcontroller.AfterAttack ();
		}

		private void getUp ()
		{
				_AIcontroller.State.IsStanned = false;
				_AIcontroller.State.IsShocked = false;
		}

		private void spawned ()
		{
				_AIcontroller.State.IsSpawned = true;
		}

		public override void stopAttackTimer ()
		{
				// Ignored during an active attack unless the archer is shocked.
				if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked) {
						return;
				}
				stopCombo ();
				PrepareToAttackTimer = 0;
		}

		public override void startAttackTimer ()
		{
				if (_AIcontroller.State.MeleeAttacking) {
						return;
				}

				_AIcontroller.State.IsPreparingToAttack = true;
		}

		public override void Update ()
		{
		}

		public override void LateUpdate ()
		{

		}

		public override void StartAttack ()
		{
				_AIcontroller.State.MeleeAttacking = true;
				_AIcontroller.checkIfHasStamina (staminaCost);
				// comboNum goes from 0 to 1, so Melee stops starting attacks until stopCombo
				// resets it.
				comboNum++;
				_AIcontroller.State.ComboNum = comboNum;
		}

		public override void stopCombo ()
		{
				_AIcontroller.State.IsPreparingToAttack = false;
				_AIcontroller.State.MeleeAttacking = false;
				comboNum = 0;
				_AIcontroller.State.ComboNum = 0;

		}

		public override void resetAttackState ()
		{
				stopCombo ();
				canPressBut = true;
				_AIcontroller.State.IsPreparingToAttack = false;
				PrepareToAttackTimer = 0;
		}
}
