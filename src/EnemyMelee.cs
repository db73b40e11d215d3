/*
 * Runs the melee swing for the EnemyControllerBase on the parent object. Melee starts a one-step
 * combo, charges stamina and starts a countdown that re-aims the enemy if the hitbox hasn't opened
 * yet. HitStartEvent opens the small hitbox and spawns the slash, dust and sound, and HitEndEvent
 * closes the hitbox. endOfCut clears the combo and hands control back through AfterAttack, while
 * Update drops trail objects at intervals.
 */
using UnityEngine;

public class EnemyMelee : EnemyMeleeBase {
    public GameObject SpawnEffect;
    public GameObject MeleeColliderSmall;
    public GameObject MeleeColliderMedium;
    public GameObject MeleeColliderLarge;
    /// <summary>
    /// 0 means no swing is running, and Melee starts one only from 0.
    /// </summary>
    protected int comboNum;
    protected bool canPressBut = true;
    protected float PrepareToAttackTimer;

    protected Animator _animator;

    public GameObject weaponTale;
    public float TaleTime = 1f;
    protected float TaleTimer;
    public bool ifSlashEffectOnMyPos = false;
    public string hitStartSoundName = string.Empty;
    private Vector3 _newPosition = Vector3.zero;

    public override void Awake() {
        base.Awake();
        TaleTimer = TaleTime;
        _animator = GetComponent<Animator>();
        // The controller is read from the parent, so this component must sit on a child of the
        // enemy.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }

    public override void Start() {
        if (MeleeColliderSmall != null) disableAllZones();
    }

    public override void Melee() {
        if (comboNum == 0) {
            disableAllZones();
            StartAttack();
        }
    }
    
    void AddShakeEvent() {
    }

    private void AddStep() {
        // Pushes the enemy along its current facing by the weapon's RushFrontForce.
        _AIcontroller.addImpulse(MeleeColliderSmall.GetComponent<EnemyWeapon>().RushFrontForce * _AIcontroller._direction);
    }

    public virtual void changeDirection() {
        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }

    private void PreAttackEffect()
    {
        EnemyWeapon _weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        // Needs SlashEffect assigned, because its rotation orients the pre-attack effect.
        GameObject go = Instantiate(_weapon.PreAttackEffect, transform.parent.transform.position, _weapon.SlashEffect.transform.rotation);
    }

    void HitStartEvent()
    {
        // A negative countdown stops the re-aim check in Update once the blow starts.
        changeAttackSideTimer = -1;
        MeleeColliderSmall.SetActive(true);

        if (hitStartSoundName != string.Empty) SoundManager.Instance.PlaySoundByName(hitStartSoundName, transform.position);
        GameObject slash;
        EnemyWeapon _weapon = MeleeColliderSmall.GetComponent<EnemyWeapon>();
        _weapon.RotateBullet(_AIcontroller._direction);
        Vector3 spawnSlashPosition;
        // The slash appears 0.4 units ahead of the enemy unless ifSlashEffectOnMyPos is set, and
        // it is flattened to y 0.
        if (!ifSlashEffectOnMyPos) spawnSlashPosition = transform.parent.transform.position + _AIcontroller._direction * 0.4f;
        else spawnSlashPosition = transform.parent.transform.position;
        spawnSlashPosition.y = 0;
        if (_weapon.SlashSpawnEffect != null) Instantiate(_weapon.SlashSpawnEffect,
                                                          spawnSlashPosition,
                                                          new Quaternion(0, 0, 0, 0));
        // Without a SlashEffect, neither the slash nor the dust is spawned.
        if (_weapon.SlashEffect == null) { return; }
        slash = Instantiate(_weapon.SlashEffect, spawnSlashPosition, _weapon.SlashEffect.transform.rotation);
        ChildRotator slashRot = slash.GetComponent<ChildRotator>();
        if (slashRot != null)
        {
            slashRot.childToRotate.transform.rotation = new Quaternion(0, 0, 0, 0);
            slashRot.childToRotate.transform.Rotate(90, _weapon.TargetAngle, 0);
        }
        if (_weapon.DustEffect != null)
        {
            // Dust needs the slash to carry a ChildRotator, because dust takes its position from
            // that child; its x scale mirrors this object's.
            GameObject dust = Instantiate(_weapon.DustEffect, slashRot.childToRotate.transform.position, new Quaternion(0, 0, 0, 0));
            dust.transform.localScale = new Vector3(transform.localScale.x, 1, 1);
        }
    }

    void HitEndEvent()
    {
        disableAllZones();
    }

    void endOfCut() {
        // stopCombo clears MeleeAttacking before AfterAttack switches the controller to
        // BackFromPlayer.
        canPressBut = false;
        stopCombo();
        _AIcontroller.AfterAttack();
    }

    void getUp() {
        // A frozen enemy stays stunned and shocked.
        if (_AIcontroller.State.IfFrost) { return; }
        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }

    void spawned() {
        if (SpawnEffect != null) {
            Instantiate(SpawnEffect,
                        transform.parent.transform.position,
                        new Quaternion(0, 0, 0, 0));
            // The spawn sound needs both a spawn effect and a status other than OnTerritory.
            // IsSpawned is set in every case, which lets the controller's AI run.
            if (_AIcontroller.State.AIStatus != "OnTerritory") SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
        }
        _AIcontroller.State.IsSpawned = true;
    }

    public override void stopAttackTimer() {
        // Ignored mid-swing unless the enemy is shocked.
        if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked) return;
        stopCombo();
        PrepareToAttackTimer = 0f;
    }

    public override void startAttackTimer() {
        if (_AIcontroller.State.MeleeAttacking) return;
        _AIcontroller.State.IsPreparingToAttack = true;
    }

    public override void Update() {
        base.Update();
        if (_AIcontroller.State.isDead) { return; }

        // The countdown starts at changeAttackSideAfter. If it expires before the hitbox opens,
        // the enemy turns to its target once.
        if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >= 0) {
            changeAttackSideTimer -= Time.deltaTime;
            if (changeAttackSideTimer < 0 && !MeleeColliderSmall.activeSelf) {
                changeDirection();
            }
        }
        // Trail pieces drop at ground level every 1 to 1.5 times TaleTime, except on territory or
        // while frozen, shocked or stunned.
        if (weaponTale != null && _AIcontroller.State.AIStatus != "OnTerritory"
            & !_AIcontroller.State.IfFrost
            & !_AIcontroller.State.IsShocked
            & !_AIcontroller.State.IsStanned) {
            TaleTimer -= Time.deltaTime;
            if (TaleTimer < 0) {
                TaleTimer = TaleTime * UnityEngine.Random.Range(1f, 1.5f);
                Vector3 spawnPoint = transform.parent.transform.position;
                spawnPoint.y = 0;
                GameObject tale = Instantiate(weaponTale, spawnPoint, new Quaternion(0, 0, 0, 0));
            }
        }
    }

    public override void LateUpdate() {

    }

    public override void StartAttack() {
        _AIcontroller.State.MeleeAttacking = true;
        _AIcontroller.checkIfHasStamina(MeleeColliderSmall.GetComponent<EnemyWeapon>().StaminaCost);
        // comboNum goes from 0 to 1 and is mirrored into State.ComboNum for the Animator.
        comboNum++;
        _AIcontroller.State.ComboNum = (comboNum);
        changeAttackSideTimer = changeAttackSideAfter;
    }

    public override void disableAllZones() {
        MeleeColliderSmall.SetActive(false);
    }

    public override void stopCombo() {
        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        comboNum = 0;
        disableAllZones();
        _AIcontroller.State.ComboNum = (0);
    }

    /// <summary>
    /// Beyond stopCombo, this re-allows input and clears the prepare timer.
    /// </summary>
    public override void resetAttackState() {
        disableAllZones();
        stopCombo();
        canPressBut = true;
        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }

    void spawnSomeOnJump() {
        _AIcontroller.spawnSomeOnJump();
    }
}
