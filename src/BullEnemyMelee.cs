/*
 * Performs the bull's single close-range strike for the controller on the parent object. Melee
 * starts an attack only when the combo count is 0; the rest is carried by parameterless private
 * handlers not called within this class: HitStartEvent arms the weapon collider and spawns slash
 * and dust effects, HitEndEvent disarms it, and endOfCut ends the combo and hands control back
 * through AfterAttack.
 */
using UnityEngine;

public class BullEnemyMelee : EnemyMeleeBase
{
    private bool canPressBut = true;
    public GameObject MeleeColliderSmall;
    /// <summary>
    /// Set to 1 by StartAttack and back to 0 by stopCombo; the controller's per-frame Melee calls
    /// are ignored while it is nonzero.
    /// </summary>
    int comboNum = 0;

    private float PrepareToAttackTimer;
    private Animator _animator;
    private Vector3 _newPosition = Vector3.zero;

    public override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();
        // The controller is taken from the parent, so this component must sit on a child of the
        // bull.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();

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
        if (comboNum == 0)
        {
            disableAllZones();
            StartAttack();
        }
    }
    private void AddShakeEvent()
    {
        EnemyWeapon _weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();

        GameManager.Instance.Camera.addShake("redHit");

    }
    private void AddStep()
    {
        // Pushes the bull along its facing by the weapon's RushFrontForce.
        _AIcontroller.addImpulse(MeleeColliderSmall.GetComponent<EnemyWeapon>().RushFrontForce * _AIcontroller._direction);
    }

    private void changeDirection()
    {
        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }

    private void HitStartEvent()
    {
        changeAttackSideTimer = -1;

        MeleeColliderSmall.SetActive(true);
        EnemyWeapon _weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        _weapon.RotateBullet(_AIcontroller._direction);
        //Create vfx
        GameObject _slashVFX;
        GameObject _dustVFX;
        // Effects spawn 0.4 units ahead of the bull along its facing, at ground height.
        Vector3 _VFXPos = transform.parent.transform.position + _AIcontroller._direction * 0.4f;
        _VFXPos.y = 0;
        _slashVFX = Instantiate(_weapon.SlashEffect, _VFXPos, new Quaternion(0f, 0f, 0f, 0f));
        ChildRotator _ChildRotator = _slashVFX.GetComponent<ChildRotator>();
        _ChildRotator.childToRotate.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        _ChildRotator.childToRotate.transform.Rotate(90f, _weapon.TargetAngle, 0f);

        _dustVFX = Instantiate(_weapon.DustEffect, _ChildRotator.childToRotate.transform.position, new Quaternion(0f, 0f, 0f, 0f));
        // The dust copies this mirrored object's x scale so it faces the same way.
        _dustVFX.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
    }
    private void HitEndEvent()
    {
        disableAllZones();
    }
    private void endOfCut()
    {
        // stopCombo followed by AfterAttack puts the bull back in Waiting with the post-attack
        // hold.
        canPressBut = false;
        stopCombo();
        _AIcontroller.AfterAttack();
    }
    private void getUp()
    {
        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }
    private void spawned()
    {
        // Until this runs, the controller's Update skips all AI and BullHealthEnemy ignores
        // damage.
        _AIcontroller.State.IsSpawned = true;
    }

    public override void stopAttackTimer()
    {
        // An attack in progress is not cancelled unless the bull is also shocked.
        if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked) { return; }
        stopCombo();
        PrepareToAttackTimer = 0;
    }

    public override void startAttackTimer()
    {
        if (_AIcontroller.State.MeleeAttacking) { return; }
        _AIcontroller.State.IsPreparingToAttack = true;
    }

    #region Update
    public override void Update()
    {
        base.Update();
    }
    #endregion

    public override void LateUpdate()
    {

    }


    public override void StartAttack()
    {
        _AIcontroller.State.MeleeAttacking = true;
        _AIcontroller.checkIfHasStamina(MeleeColliderSmall.GetComponent<EnemyWeapon>().StaminaCost);

        comboNum++;
        _AIcontroller.State.ComboNum = comboNum;

        changeAttackSideTimer = changeAttackSideAfter;
    }

    public override void disableAllZones()
    {
        MeleeColliderSmall.SetActive(false);
    }
    public override void stopCombo()
    {
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        comboNum = 0;
        disableAllZones();
        _AIcontroller.State.ComboNum = 0;
    }

    /// <summary>
    /// The controller calls this on death and on every frame while dead, clearing zones, combo and
    /// timers.
    /// </summary>
    public override void resetAttackState()
    {
        disableAllZones();
        stopCombo();
        canPressBut = true;
        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }
}
