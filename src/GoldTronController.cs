/*
 * Moves the gold boss along the x axis with a string-keyed state machine. StartBoss begins in
 * Angry, where the boss patrols between leftPoint and rightPoint. Once SetNewLoot supplies loot,
 * the boss slides to it, winds up its hand in ReactStaratel, strikes, retracts in ArmBack and then
 * picks PsychoMove, Angry or Happy from the loot's name. PsychoMove races between the two points
 * and drops a stone at each turn. BreakOneChain and BombBombOnTron each deal 50 damage, and death
 * stops staratelController and ends the zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoldTronController : BossControllerBase {

	// Use this for initialization
	
	AIState State;
	float WaitingToStartTimer;
	float WaitingToStartTime;
	float PrepareToAttackTimer;
	public int fazaNum;
	public Animator anima;
    float fallingTimer;
    int bossHPMax = 200;
    /// <summary>
    /// Its inspector value becomes bossHPMax in Start.
    /// </summary>
    public int CurrentHealth = 200;
    public string someState;
    /// <summary>
    /// Stays false until StartBoss. While it is false, reaching the target grabs a mine truck
    /// instead of striking loot, and ArmBack returns to intro.
    /// </summary>
    public bool ifEnemy;
    public ZoneWithSpawn zoneWithSpawn;

    public float fallingTime  =4;
    public float speed = 2;
    float preAttackTimer;
    /// <summary>
    /// The strike lands in the last 0.5 s of this wind-up, about 1.97 s after entering
    /// ReactStaratel.
    /// </summary>
    float preAttackTime = 2.47f;
    float armBackTimer;
    float armBackTime = 1;
    public BossHealth bossHeath;
    float ArmOnStaratelTimer;
    float ArmOnStaratelTime = 1;
    public GameObject tronHand;
    public GameObject handBoom;
    public Transform leftPoint;
    public Transform rightPoint;
    Vector3 nowPoint;
    bool ifLeftPoint;

    /// <summary>
    /// Name of the current loot; ArmBack chooses the next state from it.
    /// </summary>
    string takenLoot = string.Empty;
    public StaretelController staratelController;
    public GameObject bullet;
    float bulletTimer;
    float bulletTime = 2;

    GameObject lootTarget;
    StaratelLoot lootScript;
    public GameObject EnableObjectAfterDeath;

    public GameObject stoneFall;
    public List<Transform> bombPoints;
    /// <summary>
    /// Working copy of bombPoints that FallOneStone draws from without repeats.
    /// </summary>
    List<Transform> bombPointsTemp;
    void Awake()
    {
        EnableObjectAfterDeath.SetActive(false);
    }
	void Start () 
	{
        bossHPMax = CurrentHealth;
        tronHand.SetActive(false);
        State = GetComponent<AIState>();
        State.Initialize();
        RebootStonePoints();
    }
	
    public override void StartBoss()
    {
        ifEnemy = true;
        SwitchStatus("Angry");
        zoneWithSpawn.StartZone();
        staratelController.StartStaratel();
        GUIManager.Instance.AddBossHpBar(true);
    }

	void Update () 
	{
        if (State.isDead)
        {
            return;
        }

        if(State.AIStatus == "ReactStaratel")
        {
            // Both branches share the wind-up timer: below 0.5 s the hand acts once, guarded by
            // ifLotTaken, and below 0 the hand stays out in ArmOnStaratel.
            preAttackTimer -= Time.deltaTime;

            if (!ifEnemy)
            {
                if (preAttackTimer < 0)
                {
                    SwitchStatus("ArmOnStaratel");
                }
                else if (preAttackTimer < 0.5f)
                {
                    HandOnMineTruck();
                }

                return;
            }

            if(preAttackTimer < 0)
            {
                SwitchStatus("ArmOnStaratel");
            }
            else if(preAttackTimer < 0.5f)
            {
                ReactStaratelHit();
            }
            else
            {
                // Before the strike window, loot that has vanished or been used cancels the attack
                // and goes straight to ArmBack.
                if ((lootScript == null))
                {
                    tronHand.SetActive(false);
                    SwitchStatus("ArmBack");
                }
                else if (lootScript.ifUsed)
                {
                    tronHand.SetActive(false);
                    SwitchStatus("ArmBack");
                }
            }

            
        }else if(State.AIStatus == "ArmOnStaratel")
        {
            ArmOnStaratelTimer -= Time.deltaTime;
            if(ArmOnStaratelTimer<0)
            {
                tronHand.SetActive(false);
                SwitchStatus("ArmBack");
            }
        }else if(State.AIStatus == "ArmBack")
        {
            armBackTimer -= Time.deltaTime;
            if(armBackTimer<0)
            {
                // Before StartBoss, the status is set directly, which skips SwitchStatus and its
                // animator reset.
                if(!ifEnemy)
                {
                    State.AIStatus = "intro";
                    return;
                }


                ReactStaratelAfter();
                // A stone leads to PsychoMove, a bomb to Angry, and any other name to Happy.
                if(takenLoot == "stone")
                {
                    SwitchStatus("PsychoMove");
                }else if(takenLoot == "bomb")
                {
                    SwitchStatus("Angry");
                }else
                {
                    SwitchStatus("Happy");
                }
            }
        }else if(State.AIStatus == "PsychoMove")
        {
            MoveToPoint();
        }else if(State.AIStatus == "ReactGold"
            ||State.AIStatus == "ReactBomb")
        {
        }else if(State.AIStatus == "Happy")
        {
            //ищем лот

            MoveToLoot();
        }else if(State.AIStatus == "Angry")
        {
            //бабахать

            if (lootTarget != null)
            {
                // With loot assigned the boss heads for it; otherwise it keeps patrolling.
                MoveToLoot();
            }
            else
            {
                MoveToPoint();
            }
        }else if(State.AIStatus == "intro")
        {
        }
			
	}

    void AddBullet(int someInt,int someInt2)
    {
        GameObject someObject = (GameObject)Instantiate(bullet,transform.position,new Quaternion(0,0,0,0));
        // Rotates world back around Y by 30 * someInt - 30 degrees: someInt 0 gives -30, 1 gives
        // straight back, and 2 gives +30.
        Vector3 someVelosity = Quaternion.Euler(0, 30 * someInt - 30, 0)*Vector3.back;
        someObject.GetComponent<BaseMagic>().setVelosity(someVelosity.normalized);
    }

    

    void StartPreAttackAnima()
    {
        SoundManager.Instance.PlaySoundByName("snd_tronHandPre", transform.position);
        anima.SetBool("ifPreAttack", true);
        preAttackTimer = preAttackTime;
    }

	public void SwitchStatus(string someStat)
	{
        // Once the boss is dead, every further transition is ignored.
        if (State.isDead)
        {
            return;
        }

        // All animator bools are cleared first, so each case sets only its own.
        SetAnimaBools();
        
		WaitingToStartTime =0;
        someState = someStat;
        State.IsWaitingToStart = false;
		switch(someStat)
        {
            case "intro":
                State.AIStatus = "intro";
                PrepareToAttackTimer = 0.1f;
			
			break;
            case "PsychoMove":
                State.AIStatus = "PsychoMove";
                anima.SetBool("ifStun", true);
                // Picks the side to head for first at random, with even odds.
                if (Random.value < 0.5f)
                {
                    ifLeftPoint = true;
                    nowPoint = leftPoint.position;
                }
                else
                {
                    ifLeftPoint = false;
                    nowPoint = rightPoint.position;
                }
                break;
            case "ReactStaratel":
                 // Re-arms the one-shot strike for this wind-up.
                 ifLotTaken = false;
                StartPreAttackAnima();
                State.AIStatus = "ReactStaratel";
                break;
            case "ArmBack":
                SoundManager.Instance.PlaySoundByName("snd_tronHandBack", transform.position);
                State.AIStatus = "ArmBack";
                anima.SetBool("ifArmBack", true);
                armBackTimer = armBackTime;
                break;
            case "ArmOnStaratel":
                State.AIStatus = "ArmOnStaratel";
                ArmOnStaratelTimer = ArmOnStaratelTime;
                anima.SetBool("ifPreAttack", true);
                break;
            case "Happy":
                SoundManager.Instance.PlaySoundByName("snd_tronHappy", transform.position);
                //happy
               State.AIStatus = "Happy";
               break;
            case "Angry":
                bulletTimer =  bulletTime;
                //angry 
                State.AIStatus = "Angry";
                anima.SetBool("ifStun", true);
                if (Random.value < 0.5f)
                {
                    ifLeftPoint = true;
                    nowPoint = leftPoint.position;
                }
                else
                {
                    ifLeftPoint = false;
                    nowPoint = rightPoint.position;
                }
                break;
            case "Dead":
                State.AIStatus = "Dead";
                State.isDead = true;
                anima.SetBool("ifDead", true);
                staratelController.StopStaratel();
                break;
            default:
                break;
        }
	}

    public void BreakOneChain()
    {
        // Each broken chain costs 50, so with 200 health four breaks reach zero.
        GetDamage(50);
        bossHeath.AddDamageNumbers(50);
    }

    public void MoveToPoint()
    {
        // Only the x distance counts, and movement never changes y or z.
        float distance = Mathf.Abs(transform.position.x - nowPoint.x);
        if(distance <= 0.01f)
        {
            if(lootTarget != null)
            {
                // Loot that arrives mid-patrol sends the boss back through Angry, which then walks
                // to it.
                SwitchStatus("Angry");
                return;
            }
            //меняем
            if (!ifLeftPoint)
            {
                // In PsychoMove, each arrival at an end drops one stone before the boss turns.
                if(State.AIStatus == "PsychoMove")
                    FallOneStone();
                ifLeftPoint = true;
                nowPoint = leftPoint.position;
                SoundManager.Instance.PlaySoundByName("snd_tronMoveFast", transform.position);
            }else
            {
                if (State.AIStatus == "PsychoMove")
                    FallOneStone();
                ifLeftPoint = false;
                nowPoint = rightPoint.position;
                SoundManager.Instance.PlaySoundByName("snd_tronMoveFast", transform.position);
            }
            return;
        }

        if(State.AIStatus == "PsychoMove")
        {
            // Since t is speed / distance * deltaTime, each step covers about speed * deltaTime
            // units whatever the distance. For example, speed 2 and deltaTime 0.02 give 0.04
            // units, or 0.28 with the 7x PsychoMove factor. Once t reaches 1, Lerp clamps and
            // lands on the point. distance is above 0.01 here, so the division never divides by
            // zero.
            transform.position = new Vector3(Mathf.Lerp(transform.position.x,nowPoint.x,speed*7/distance*Time.deltaTime),
                                             transform.position.y,
                                             transform.position.z);
        }else
        {
            transform.position = new Vector3(Mathf.Lerp(transform.position.x,nowPoint.x,speed/distance*Time.deltaTime),
                                             transform.position.y,
                                             transform.position.z);
        }
        
    }

    public void MoveToLoot()
    {
        if (lootTarget == null)
        {
            return;
        }

        float distance = Mathf.Abs(transform.position.x - lootTarget.transform.position.x);
        if (distance <= 0.01f)
        {
            // Reaching the loot starts the wind-up.
            PreAttackHand();
            return;
        }
        transform.position = new Vector3(Mathf.Lerp(transform.position.x, lootTarget.transform.position.x, speed / distance * Time.deltaTime),
                                         transform.position.y,
                                         transform.position.z);
    }

    public void SetNewLoot(GameObject someLoot, StaratelLoot somelootScript)
    {
        // Registers this controller on the loot's script; the loot name decides the state after
        // ArmBack.
        lootTarget = someLoot;
        lootScript = somelootScript;
        lootScript.bossController = this;
        takenLoot = somelootScript.lootName;
    }

	
	public void EndOfIdle()
	{

	}

    public override void StartNextFaza(int someFaza, bool someIfNew)
    {
        
    }

    void SetAnimaBools()
    {
        anima.SetBool("ifDead",State.isDead);
        anima.SetBool("ifStun",false);
        anima.SetBool("ifPreAttack",false);
        anima.SetBool("ifAttack",false);
        anima.SetBool("ifArmBack", false);
        anima.SetBool("ifArmBoom", false);
        anima.SetBool("ifTakeGold", false);
       

    }

    public void BombBombOnTron()
    {
        // A bomb hitting the boss stuns it into PsychoMove and costs 50 health.
        SwitchStatus("PsychoMove");
        GetDamage(50);
        bossHeath.AddDamageNumbers(50);
        staratelController.BossReactionHit();
    }

    public void BombBombFarFromTron()
    {
        SwitchStatus("Angry");
        staratelController.BossReactionHit();
    }

    bool ifLotTaken;
    public void ReactStaratelHit()
    {
        // Allows one strike per wind-up; ifLotTaken is reset each time ReactStaratel is entered.
        if (ifLotTaken)
        {
            return;
        }
        ifLotTaken = true;
        if (lootTarget == null)
        {
            return;
        }
        tronHand.SetActive(true);
        tronHand.transform.position = lootTarget.transform.position;
        Instantiate(handBoom, tronHand.transform.position, new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_tronHandHit", transform.position);
        
        lootScript.BoomMeBig();
        staratelController.BossReactionHit();
    }

    public void ReactStaratelAfter()
    {
        staratelController.BossReactionAfter();
    }


    public void PreAttackHand()
    {
       
        SwitchStatus("ReactStaratel");
    }

    public override void GetDamage(int someDamage)
    {
        // Zero damage is ignored entirely, including the HP bar.
        if (someDamage == 0)
        {
            return;
        }

        CurrentHealth -= someDamage;

        GUIManager.Instance.UpdateBossHpBar(CurrentHealth, bossHPMax);
        // Example: 30 health and a 50 hit leave -20, which is clamped to 0 and triggers death.
        if (CurrentHealth <= 0)
        {
            CurrentHealth = 0;
            
            DoDeath();
        }
    }

    void DoDeath()
    {
        if (GameManager.Instance.ifCoopMode)
        {
            GameManager.Instance.SetAch_achive_coopbosses_12();
        }
        // SwitchStatus marks the state dead, so later transitions are ignored.
        SwitchStatus("Dead");
        GUIManager.Instance.AddBossHpBar(false);
        zoneWithSpawn.EndZone();
		EnableObjectAfterDeath.SetActive(true);
    }

    public void TakeMineTruck(GameObject someTar)
    {
        lootTarget = someTar;
        // Happy walks to the truck, and with ifEnemy still false the wind-up then grabs it through
        // HandOnMineTruck.
        SwitchStatus("Happy");
    }

    /// <summary>
    /// Mirrors ReactStaratelHit for the pre-fight path: one grab per wind-up, after which the truck
    /// is told it was taken.
    /// </summary>
    void HandOnMineTruck()
    {
        if (ifLotTaken)
        {
            return;
        }
        ifLotTaken = true;
        if (lootTarget == null)
        {
            return;
        }
        tronHand.SetActive(true);
        tronHand.transform.position = lootTarget.transform.position;
        Instantiate(handBoom, tronHand.transform.position, new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_tronHandHit", transform.position);

        lootTarget.GetComponent<MineTrack>().TronTakeIt();       
    }

    void RebootStonePoints()
    {
        bombPointsTemp = new List<Transform>(bombPoints);
    }

    void FallOneStone()
    {
        SoundManager.Instance.PlaySoundByName("snd_tronHitWalls", transform.position);
        // The refill check runs before each pick once fewer than 2 points remain. With 5 points,
        // four stones use four distinct points, then the fifth is dropped and the list refills.
        if(bombPointsTemp.Count < 2)
        {
            bombPointsTemp = new List<Transform>(bombPoints);
        }

        int randomPosOne = Random.Range(0, bombPointsTemp.Count);
        GameObject stoneNow = (GameObject)Instantiate(stoneFall,bombPointsTemp[randomPosOne].position,new Quaternion(0,0,0,0));


        bombPointsTemp.RemoveAt(randomPosOne);
    }

        
}
