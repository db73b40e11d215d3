/*
 * Sequences a boss made of a head and two hands through string-named attack patterns and damage
 * phases. StartBoss clears ifBusy and selects the first pattern. Update waits out the pattern's
 * delay, then gives the head and hands their orders once and sets ifBusy. Callbacks such as
 * EndOfLine and EndOneHitAll switch to "toIdle", and EndOfIdle picks the next pattern. GetDamage
 * lowers health and advances fazaNum at two thirds, one third and zero of the maximum.
 */
using UnityEngine;


public class BossController : BossControllerBase
{
    private AIState State;

    private float WaitingToStartTimer;

    public Head head;
    public Hand handL;
    public Hand handR;

    //Faza - состояния боссов
    public int fazaNum;

    /// <summary>
    /// Delay for the current status. "laser" does not set it, so it keeps the previous status's
    /// value.
    /// </summary>
    private float PrepareToAttackTimer;

    /// <summary>
    /// Replaced in Start by CurrentHealth, so the starting health defines the maximum.
    /// </summary>
    private int bossHPMax = 200;
    public int CurrentHealth = 200;

    /// <summary>
    /// True until StartBoss. Update sets it after giving orders and SwitchStatus clears it, so each
    /// status gives its orders once.
    /// </summary>
    public bool ifBusy = true;

    public string someState;

    public GameObject doorToBossEnd;

    public ZoneWithSpawn zoneWithSpawn;

    private float WaitingToStartTime;

    void Start()
    {
        bossHPMax = CurrentHealth;

        handL.anima.Update(0.2f);

        State = GetComponent<AIState>();

        State.Initialize();
    }

    public override void StartBoss()
    {
        ifBusy = false;
        SwitchStatus("horisontalHands");

        zoneWithSpawn.StartZone();

        GUIManager.Instance.AddBossHpBar(true);

    }
    

    void Update()
    {
        if (ifBusy) return;


        // Every waiting status here waits PrepareToAttackTimer and then returns, so orders go out
        // on the next frame.
        if (State.IsWaitingToStart)
        {
            WaitingToStartTimer += Time.deltaTime;
           

            if (State.AIStatus == "twoHands")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }

            else if (State.AIStatus == "horisontalHands")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }



            else if (State.AIStatus == "toIdle")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }


            else if (State.AIStatus == "laser")
            {
                if (WaitingToStartTimer > PrepareToAttackTimer)
                {
                    State.IsWaitingToStart = false;
                    WaitingToStartTimer = 0;
                }
                return;
            }
        }

        if (State.AIStatus == "twoHands")
        {
            ifBusy = true;


            // Each pattern picks a hand 50/50 and uses the other one if the chosen hand is dead;
            // the head always joins.
            if (Random.value < 0.5f)
            {
                if (handL.isDead)
                {
                    handR.DoOneHit();
                }
                else
                {
                    handL.DoOneHit();
                }
            }
            else
            {

                if (handR.isDead)
                {
                    handL.DoOneHit();
                }
                else
                {
                    handR.DoOneHit();
                }
            }


            head.DoOneHit();

        }
        else if (State.AIStatus == "horisontalHands")
        {
            ifBusy = true;

            if (Random.value < 0.5f)
            {
                if (handL.isDead)
                {
                    handR.DoLineHit();
                }
                else
                {
                    handL.DoLineHit();
                }
            }
            else
            {
                if (handR.isDead)
                {
                    handL.DoLineHit();
                }
                else
                {
                    handR.DoLineHit();
                }
            }

            head.DoLineHit();
        }
        else if (State.AIStatus == "toIdle")
        {
            ifBusy = true;

            handL.GoToIdle();
            handR.GoToIdle();
        }

        else if (State.AIStatus == "onGround")
        {
            ifBusy = true;

            handL.GoToOnGround();
            handR.GoToOnGround();
        }
        else if (State.AIStatus == "laser")
        {
            ifBusy = true;

            head.FireLineHit();
        }

    }




    public void SwitchStatus(string someStat)
    {
        // Every call resets the wait and clears ifBusy. A name with no case, such as "Death", also
        // records someState but leaves AIStatus unchanged.
        WaitingToStartTimer = 0;

        ifBusy = false;

        someState = someStat;

        switch (someStat)
        {
            case "horisontalHands":

                State.AIStatus = "horisontalHands";
                State.IsWaitingToStart = true;
                // Wait before orders: 1 s for horisontalHands and 2 s for twoHands.
                PrepareToAttackTimer = 1f;

                break;

            case "twoHands":

                State.IsWaitingToStart = true;
                PrepareToAttackTimer = 2f;
                State.AIStatus = "twoHands";
               
                break;

            case "afterTwoHands":
                State.IsWaitingToStart = false;
                State.AIStatus = "afterTwoHands";
                break;

            case "toIdle":
                State.IsWaitingToStart = false;
                State.AIStatus = "toIdle";
                PrepareToAttackTimer = 0;
                break;

            case "spawn":
                State.IsWaitingToStart = false;
                State.AIStatus = "spawn";
                break;

            case "electro":
                State.IsWaitingToStart = false;
                State.AIStatus = "electro";
                break;

            case "laser":
                State.IsWaitingToStart = true;
                State.AIStatus = "laser";
                break;

            case "afterLaser":
                State.IsWaitingToStart = false;
                State.AIStatus = "afterLaser";
                break;

            case "onGround":
                State.IsWaitingToStart = false;
                State.AIStatus = "onGround";
                break;
                

        





            default:

                break;
        }
    }

    public void EndOfLine(bool ifRightHand)
    {
            // Both hands lead back to idle; the flag is not read.
            SwitchStatus("toIdle");

    }



    public void EndOneHitAll(bool ifRightHand)
    {
            SwitchStatus("toIdle");
    }

    #region RANDOM ATTACK

    public void EndOfIdle()
    {
        // Phase 2 always fires the laser, phase 3 runs the head's death, and earlier phases pick
        // one of the hand patterns at random.
        if (fazaNum == 2)
        {
            SwitchStatus("laser");
            return;
        }
        if (fazaNum == 3)
        {
            SwitchStatus("Death");
            head.DoDeath();

            return;
        }

        if (Random.value < 0.5f)
        {
            SwitchStatus("twoHands");
        }
        else
        {
            SwitchStatus("horisontalHands");
        }
    }

    #endregion


    public override void StartNextFaza(int someFaza, bool someIfNew)
    {

        // Tells the room manager through SendMessage, then goes idle. Phases 2 (when new) and 3
        // pick the next action at once.
        GameManager.Instance.roomManager.SendMessage("NextFaza");

        SwitchStatus("toIdle");

        if (fazaNum == 2 & someIfNew)
        {

            EndOfIdle();
        }

        if (fazaNum == 3)
        {
            EndOfIdle();
        }
    }



    public override void GetDamage(int someDamage)
    {
        if (someDamage == 0) return;

        CurrentHealth -= someDamage;

        GUIManager.Instance.UpdateBossHpBar(CurrentHealth, bossHPMax);

        if (CurrentHealth < 0) CurrentHealth = 0;

        // With a maximum of 200 and integer division, phase 1 starts below 132 and phase 2 below
        // 66. Because of the else-if chain, one hit advances at most one phase.
        if (CurrentHealth < bossHPMax/3*2 & fazaNum==0)
        {
            fazaNum = 1;
            StartNextFaza(fazaNum, true);

            // Kills at most one hand per phase, preferring the left one, and only a hand whose
            // ifOneHit is set.
            if (handL.ifOneHit & !handL.isDead)
            {
                handL.DoDeath();
            }
            else
            if (handR.ifOneHit & !handR.isDead)
            {
                handR.DoDeath();
            }
        } 
        else if (CurrentHealth < bossHPMax / 3 & fazaNum == 1)
        {
            fazaNum = 2;
            StartNextFaza(fazaNum, true);

            if (handL.ifOneHit & !handL.isDead)
            {
                handL.DoDeath();
            }
            else
            if (handR.ifOneHit & !handR.isDead)
            {
                handR.DoDeath();
            }

            // Entering phase 2 also starts the spawn zone's loot from enemies.
            zoneWithSpawn.StartLootFromEnemy();
        }
        else if (CurrentHealth <=0 & fazaNum == 2)
        {
            GUIManager.Instance.AddBossHpBar(false);
            fazaNum = 3;
            StartNextFaza(fazaNum, true);
        }


        if (CurrentHealth <= 0) CurrentHealth = 0;

    }
    #region REBOOT

    public void DoGlichFinal()
    {
        // Final sequence: clears the spawn zone and opens the room, then shows the door.
        zoneWithSpawn.KillAllAndOpenRoom();
        doorToBossEnd.SetActive(true);
    }

    public void DoGlichAfterHandDeath()
    {
    }

    #endregion
}
