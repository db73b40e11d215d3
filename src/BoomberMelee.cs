/*
 * Runs the bomber's attack sequence. The controller calls Melee during Attack, and StartAttack
 * raises comboNum and arms changeAttackSideTimer. Update counts that timer down, then turns the
 * enemy, spawns a rotated MagicPrepare object and plays a sound. Animation events do the rest:
 * HitStartEvent spawns Magic, NextAttack chains a combo of three attacks, and endOfCut hands
 * control back through AfterAttack. Shared flags live in the controller's State object.
 */
using UnityEngine;


public class BoomberMelee : EnemyMeleeBase
{
    #region Variables

    public GameObject SpawnEffect;

    public GameObject Magic;
    public GameObject MagicPrepare;

    /// <summary>
    /// Number of attacks in the current combo, with 0 meaning none; it is mirrored into
    /// State.ComboNum for the animator.
    /// </summary>
    private int comboNum = 0;

    private float PrepareToAttackTimer;

    private Animator _animator;

    private bool canPressBut = true;


    public int staminaCost = 30;

    private int laserRotateSide = 1;

    private Vector3 _newPosition = Vector3.zero;

    #endregion


    #region Base

    public override void Awake()
    {
        base.Awake();

        _animator = GetComponent<Animator>();

        // The controller is read from the parent, so this component must sit on a child of the
        // enemy root.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();




    }

    public override void Start()
    {

    }

    #endregion

    #region ACTION

    public override void Melee() //то что вызывается по сигналу
    {
        // Only starts when no combo is running, because the controller calls this on every Attack
        // frame.
        if (comboNum == 0)
        {

            disableAllZones();
            StartAttack();
        }
    }

    #endregion
    #region ANIMATION EVENTS

    private void AddShakeEvent()
    {

    }

    private void AddStep()
    {

    }

    private void HitStartEvent()
    {
        // Setting -1 stops the countdown in Update, which requires a value of at least 0.
        changeAttackSideTimer = -1;

        ThrowBomb();

    }

    private void NextAttack()
    {
        _AIcontroller.State.isAfterAttack = false;

        // A stun, shock or return to territory ends the combo instead of chaining.
        if (_AIcontroller.State.IsStanned || _AIcontroller.State.IsShocked || _AIcontroller.State.AIStatus == "OnTerritory")
        {
            ((BoomberController)_AIcontroller).EndCombo();
            stopCombo();
        }
        else
        {

            // comboNum counts 1, 2, 3 through StartAttack, so the combo ends after the third
            // attack.
            if (comboNum > 2)
            {
                ((BoomberController)_AIcontroller).EndCombo();
                stopCombo();
            }
            else
            {
                StartAttack();
            }
        }
    }

    void ThrowBomb()
    {
        // Parented to the enemy's own parent, so the thrown object does not follow the enemy.
        GameObject _tryb = Instantiate(Magic, transform.position, new Quaternion(0, 0, 0, 0), transform.parent.parent);

    }



    private void HitEndEvent()
    {
        disableAllZones();
    }

    private void endOfCut()
    {

        canPressBut = false;

        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;

        _AIcontroller.AfterAttack();
    }

    private void getUp()
    {
        // A frozen enemy stays stunned.
        if (_AIcontroller.State.IfFrost) return;

        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;

    }

    private void spawned()
    {


        if (SpawnEffect != null)
        {
            Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0));


            // The spawn sound is skipped for enemies idling on territory.
            if (_AIcontroller.State.AIStatus != "OnTerritory")
            {
                SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
            }
        }

        // Lets the controller's Update begin running AI.
        _AIcontroller.State.IsSpawned = true;

    }
    #endregion


    public override void stopAttackTimer()
    {
        if (_AIcontroller.State.MeleeAttacking && !_AIcontroller.State.IsShocked)
        {
            return;
        }
    }



    public override void startAttackTimer()
    {
        if (_AIcontroller.State.MeleeAttacking)
        {
            return;
        }

        _AIcontroller.State.IsPreparingToAttack = true;

    }

    private void changeDirection()
    {

        _AIcontroller.GetDirection();
        _AIcontroller.flip();
    }

    #region Update, LateUpdate

    public override void Update()
    {

        base.Update();

        // Runs only while attacking and armed; HitStartEvent or stopCombo is what leaves the timer
        // alone.
        if (_AIcontroller.State.MeleeAttacking && changeAttackSideTimer >= 0)
        {
            changeAttackSideTimer -= Time.deltaTime;

            if (changeAttackSideTimer < 0)
            {
                changeDirection();
                GameObject _tryb = Instantiate(MagicPrepare, transform.parent.transform.position, new Quaternion(0, 0, 0, 0));

                float angleBetweenVec;

                // Vector3.Angle is unsigned (0–180), so it is negated when z > 0. Direction (0, 0,
                // 1) gives -90, and adding 90 gives a y rotation of 0.
                angleBetweenVec = Vector3.Angle(new Vector3(1,0,0), _AIcontroller._direction);

                if (_AIcontroller._direction.z > 0)
                {
                    angleBetweenVec = -angleBetweenVec;
                }

                _tryb.transform.Rotate(90, angleBetweenVec+90, 0);

                SoundManager.Instance.PlaySoundByName("snd_flying_enemy_drop_bomb", transform.position);

            }
        }


    }

    public override void LateUpdate()
    {
      

    }

    #endregion

    # region Attacks

    public override void StartAttack()
    {
        _AIcontroller.State.MeleeAttacking = true;
        _AIcontroller.checkIfHasStamina(100); //на старте, чтобы не включилась задержка до атаки, если нет стамины!!!
        comboNum += 1;
        _AIcontroller.State.ComboNum = comboNum;

       

        // Arms the Update countdown for the turn and the MagicPrepare spawn.
        changeAttackSideTimer = changeAttackSideAfter;


    }




    # endregion



    public override void stopCombo()
    {


        _AIcontroller.State.IsPreparingToAttack = false;
        _AIcontroller.State.MeleeAttacking = false;
        // Resetting to 0 lets the next Melee call start a fresh combo.
        comboNum = 0;
        _AIcontroller.State.ComboNum = comboNum;

        disableAllZones();
    }


    public override void resetAttackState()
    {
        // Clears the combo and all pending attack-preparation state.
        stopCombo();

        canPressBut = true;



        _AIcontroller.State.IsPreparingToAttack = false;
        PrepareToAttackTimer = 0;
    }


    public override void disableAllZones()
    {

    }
}
