/*
 * Runs an enemy as a string-keyed state machine. StartStaratel takes it from PreStartIdle into
 * ifSawIdle, where it glides between waypoints picked at random from four arrays, hurts nearby
 * players and fires bullet rings. When its waypoint counter runs out it digs, draws a loot kind in
 * TakeSome, throws that prefab onto a waypoint through StaratelLoot.addForce, hands it to
 * bossController, and goes back to moving. SwichState handles most transitions by clearing the
 * animator bools and setting the new state's timer and sounds. Update counts those timers down.
 * Lasers, started by BossReactionAfter for gold, spin independently of the state.
 */
using UnityEngine;
using UnityEngine.AI;

public class StaretelController : MonoBehaviour
{
    private Vector3 nowWaypoint;
    /// <summary>
    /// States with no case in Update, such as idle, PreStartIdle and WaitForHand, leave the object
    /// still.
    /// </summary>
    private string nowState = "idle";

    //waypoints
    public Transform[] waypointsLU;
    public Transform[] waypointsLD;
    public Transform[] waypointsRU;
    public Transform[] waypointsRD;
   


    /// <summary>
    /// These flags choose the next waypoint array. StartWaipointsMove flips ifLeftSide on every
    /// call and ifUpSide half the time, and ThrowLoot reads them as they stand after the last flip.
    /// </summary>
    private bool ifLeftSide = true;
    private bool ifUpSide = true;


    //side collider
    public Collider sawCollider;
    public Collider bodyCollider;

    //anima controller
    public Animator anima;

    //lasers
    public LaserWeapon laser;
    public LaserWeapon laser2;
    public LaserWeapon laser3;
    public LaserWeapon laser4;

    public GoldTronController bossController;

    //просто скорость перемещения
    public float speed = 1f;

    //на какой по тем waypoint едим?
    private int nowPointNum = -1;
    public NavMeshAgent agent;

    private float drillTimer;

    //таймер простоя после дрилла
    private float drillStartTimer;

    //таймер простоя при пиле
    private float sawStartTimer;

    //таймер простоя
    private float takeSomeTimer;

    //частота воспроизведения звука хождения
    public float moveSoundTimer = 5.298f;

    //целое число до "开挖" = должен вынуть белюку если равен нулю
    private int pointLeftToDrill = 1;

    //время долбежки по стене
    private float drillTime = 0.7f;

    //вренмя подготовки перед заходом в стену
    private float drillStartTime = 2.5f;

    //время подготовки перед прилипом к стене
    private float sawStartTime = 1.75f;

    //время закидывания лута в сумку
    private float takeSomeTime = 0.75f;


    //взятый луут
    private string takenLoot = string.Empty;


    //включить ли лазеры?
    private bool ifDoLasers = false;
    //вектор пулек луазера
    private Vector3 laserVector = Vector3.right;


    //таймер на выстрелы пулек
    private float bulletTimer;

    //период выстрелов пулек
    public float bulletTime = 2;

    //префабы
    public GameObject stoneLoot;
    public GameObject goldLoot;
    public GameObject bombLoot;
    //пулька
    public GameObject bullet;

    //таймер пилы
    private float sawTimer;
    public float sawTime = 0.3f;

    public Transform cornerPoint;

    /// <summary>
    /// This is set only by StopStaratel and never cleared here. After a stop, ifSawIdle drops back
    /// to PreStartIdle on its next update, even after StartStaratel, while the other states keep
    /// running until they reach ifSawIdle.
    /// </summary>
    private bool ifDead;

    /// <summary>
    /// TakeSome uses this to avoid drawing the same kind twice in a row.
    /// </summary>
    private string lastLootWas = "none";

    void Start()
    {
        laser.gameObject.SetActive(false);
        laser2.gameObject.SetActive(false);
        laser3.gameObject.SetActive(false);
        laser4.gameObject.SetActive(false);

        SwichState("PreStartIdle");
    }
    public void StopStaratel()
    {
        laser.gameObject.SetActive(false);
        laser2.gameObject.SetActive(false);
        laser3.gameObject.SetActive(false);
        laser4.gameObject.SetActive(false);
        ifDoLasers = false;

        ifDead = true;
       

    }

    /// <summary>
    /// The SwichState call already starts a five-stop route. The call after it replaces the counter
    /// and target, so drilling comes after 2 or 3 waypoints instead.
    /// </summary>
    public void StartStaratel()
    {
 
        SwichState("ifSawIdle");
        RebootAndStartWaipointsMove();
    }

    

    void Update()
    {

        //ОБНОВЛЕНИЕ ЛАЗЕРОВ
        if (ifDoLasers)
        {
            // Turns the base direction 14 degrees per second around the vertical. The four lasers
            // aim at 90 degree offsets from it.
            laserVector = Quaternion.Euler(0, 14 * Time.deltaTime, 0) * laserVector;
            laser.RotateBullet(laserVector);
            laser2.RotateBullet(Quaternion.Euler(0, 90, 0) * laserVector);
            laser3.RotateBullet(Quaternion.Euler(0, 180, 0) * laserVector);
            laser4.RotateBullet(Quaternion.Euler(0, 270, 0) * laserVector);
            bulletTimer -= Time.deltaTime;

            // The laser sound repeats every 1.2 seconds. bulletTimer is shared with the saw
            // bullets, which do not fire while lasers are on.
            if (bulletTimer < 0)
            {
                SoundManager.Instance.PlaySoundByName("snd_StaratelLasers", this.transform.position);
                bulletTimer = 1.2f;
            }
        }


        //идем по стенулам
        switch (nowState)
        {
            
            case "idleToCorner":
                // Entered only through GoToCorner, which sets nowState directly, so the animator
                // bools, timers and sounds stay as they were. On arrival the state becomes idle
                // and movement stops.
                float okCornerDist = Vector3.Distance(this.transform.position, nowWaypoint);
                if (okCornerDist <= 0.01f)
                {
                    nowState = "idle";
                }
                else
                {
                    // A fraction of speed/distance per deltaTime moves about speed units per
                    // second at any distance. At speed 1, 4 units away and deltaTime 0.02, t is
                    // 0.005 and the step is 0.02 units. Once t exceeds 1, Lerp clamps to the
                    // target.
                    this.transform.position = Vector3.Lerp(this.transform.position, nowWaypoint, ((speed / okCornerDist) * Time.deltaTime));
                    return;

                }
                break;
            case "ifSawIdle":
                
                if (ifDead )
                {
                    SwichState("PreStartIdle");
                    break;
                }



                //ДВИЖЕНИЕ
                float okSawDist = Vector3.Distance(this.transform.position, nowWaypoint);
                if (okSawDist <= 0.01f)
                {
                    // The counter is checked only on arrival, so drilling happens at the waypoint
                    // reached with zero left.
                    if (pointLeftToDrill == 0)
                    {
                        SwichState("ifSawOffDrillOn");
                        break;
                    }
                    StartWaipointsMove();
                    okSawDist = Vector3.Distance(this.transform.position, nowWaypoint);
                }
                this.transform.position = Vector3.Lerp(this.transform.position, nowWaypoint, ((speed / okSawDist) * Time.deltaTime));

                CheckIfHitPlayer();

                if (!ifDoLasers)
                {
                    //пулечки
                    bulletTimer -= Time.deltaTime;
                    if (bulletTimer < 0)
                    {
                        bulletTimer = bulletTime;
                        // Three bullets 120 degrees apart, with the whole set turned 45 degrees
                        // half the time: 0, 120 and 240, or 45, 165 and 285.
                        int addAngle = 0;
                        if (Random.value < 0.5f) addAngle = 45;
                        SoundManager.Instance.PlaySoundByName("snd_staratelBullet", this.transform.position);
                        for (int i = 0; i < 3; i++)
                        {
                            AddBullet(i, 3, addAngle);
                        }
                    }
                }
                break;

            case "ifDrillIdle":
                drillTimer -= Time.deltaTime;
                if (drillTimer <= 0)
                {
                    TakeSome();
                    SoundManager.Instance.PlaySoundByName("snd_StaratelThrowLoot", this.transform.position);
                }
                break;

            case "ifSawOffDrillOn":
                
                drillStartTimer -= Time.deltaTime;
                if (drillStartTimer <= 0)
                {

                    SwichState("ifDrillIdle");
                }
                break;

            case "ifDrillOffSawOn":
                sawStartTimer -= Time.deltaTime;
                if (sawStartTimer <= 0)
                {
                    
                    SwichState("ifSawIdle");
                }
                break;

            // All three take states wait takeSomeTime and then throw. The prefab comes from
            // takenLoot, not from the active state.
            case "ifTakeStone":
                takeSomeTimer -= Time.deltaTime;
                if (takeSomeTimer <= 0)
                {
                    ThrowLoot();
                }
                break;

            case "ifTakeBomb":
                takeSomeTimer -= Time.deltaTime;
                if (takeSomeTimer <= 0)
                {
                    ThrowLoot();
                }
                break;

            case "ifTakeGold":
                takeSomeTimer -= Time.deltaTime;
                if (takeSomeTimer <= 0)
                {
                    ThrowLoot();
                }
                break;
        }
    }



    /// <summary>
    /// Every sawTime seconds, each player who is not dashing and is within 1.5 units takes 10
    /// damage with 0.5 shock. The player also gets a push of 15 turned 90 degrees from the
    /// direction away from this object, which throws them sideways. The second player is checked
    /// only in coop mode. The timer runs only in ifSawIdle.
    /// </summary>
    private void CheckIfHitPlayer()
    {
        sawTimer -= Time.deltaTime;
        if (sawTimer > 0) return;
        sawTimer = sawTime;

        if(!GameManager.Instance.Player.BehaviorState.Dashing && Vector3.Distance(GameManager.Instance.Player.transform.position, this.transform.position) < 1.5f)
        {
            GameManager.Instance.Player._HealthPlayer.TakeDamage(10, Random.value, 0.5f);
            GameManager.Instance.Player.addImpulseFromEnemy(Quaternion.Euler(0, 90, 0) * (GameManager.Instance.Player.transform.position - this.transform.position).normalized * 15, Random.value);

        }

        if (GameManager.Instance.ifCoopMode && !GameManager.Instance.Player_2.BehaviorState.Dashing && Vector3.Distance(GameManager.Instance.Player_2.transform.position, this.transform.position) < 1.5f)
        {
            GameManager.Instance.Player_2._HealthPlayer.TakeDamage(10, Random.value, 0.5f);
            GameManager.Instance.Player_2.addImpulseFromEnemy(Quaternion.Euler(0, 90, 0) * (GameManager.Instance.Player_2.transform.position - this.transform.position).normalized * 15, Random.value);

        }

    }


    private void AddBullet(int someInt, int someInt2,float someAngle)
    {
        // 360 / someInt2 is integer division, so 7 bullets would be 51 degrees apart. Each bullet
        // spawns 1 unit out along its unit direction, which is also its velocity vector.
        Vector3 vel = Quaternion.Euler(0, ((360 / someInt2) * someInt) + someAngle, 0) * Vector3.right;
        GameObject someBullet = Instantiate(bullet, transform.position + vel.normalized, new Quaternion(0, 0, 0, 0));
        someBullet.GetComponent<BaseMagic>().setVelosity(vel.normalized);
    }

    private void ThrowLoot()
    {
        GameObject newObj;
        // Any takenLoot other than stone or bomb, including an empty one, throws the gold prefab.
        if (takenLoot == "stone")
        {
            newObj = Instantiate(stoneLoot, this.transform.position, new Quaternion(0, 0, 0, 0), this.transform.parent);
        }
        else if (takenLoot == "bomb")
        {
            newObj = Instantiate(bombLoot, this.transform.position, new Quaternion(0, 0, 0, 0), this.transform.parent);

        }
        else 
        {
            newObj = Instantiate(goldLoot, this.transform.position, new Quaternion(0, 0, 0, 0), this.transform.parent);
        }
        
        //поиск позиции бросания
        Transform[] thatWayPoints;
        // The side flags were flipped when the last waypoint was chosen. The loot therefore lands
        // in the array opposite, in left and right, to that waypoint's array, and the first target
        // after the throw comes from this same array.
        if (ifLeftSide)
        {
            if (ifUpSide)
            {
                thatWayPoints = waypointsLU;
            }
            else
            {
                thatWayPoints = waypointsLD;
            }
        }
        else
        {
            if (ifUpSide)
            {
                thatWayPoints = waypointsRU;
            }
            else
            {
                thatWayPoints = waypointsRD;
            }
        }
        // The arrays must be non-empty.
        int someRand = Random.Range(0, thatWayPoints.Length);
        //кидаем луут
        StaratelLoot newObjScript = newObj.GetComponent<StaratelLoot>();
        newObjScript.addForce(thatWayPoints[someRand].position);

        bossController.SetNewLoot(newObj, newObjScript);

        SwichState("ifDrillOffSawOn");
    }

    //вынимаем почти *любой* лут из сумки котла
    private void TakeSome()
    {
        //реалезуем шанс появления бомбы
        if(bombChance >= 1)
        {
            // A bomb resets bombChance to 0.7 and every other pick adds 0.1. In float, 0.7 plus
            // three 0.1 steps is exactly 1, so after three non-bombs in a row the next pick is
            // forced to be a bomb.
            bombChance = 0.7f;
            takenLoot = "bomb";
            lastLootWas = takenLoot;
            SwichState("ifTakeBomb");
            return;
        }
        // The roll gives stone above 0.55 (45%), gold below 0.3 (30%), and bomb in the middle 25%.
        // If that kind matches lastLootWas it is replaced: after stone, 35% gold and 65% bomb;
        // after gold, 35% stone and 65% bomb; after bomb, stone or gold evenly.
        float bonusToBomb = Random.value;
        if (bonusToBomb > 0.55f)
        {
            if(lastLootWas == "stone")
            {
                if(Random.value > 0.65f)
                {
                    bombChance += 0.1f;
                    takenLoot = "gold";
                    lastLootWas = takenLoot;
                    SwichState("ifTakeGold");
                }
                else
                {
                    bombChance = 0.7f;
                    takenLoot = "bomb";
                    lastLootWas = takenLoot;
                    SwichState("ifTakeBomb");
                }
                return;
            }
            bombChance += 0.1f;
            takenLoot = "stone";
            lastLootWas = takenLoot;
            SwichState("ifTakeStone");
        }
        else if (bonusToBomb < 0.3f)
        {
            if (lastLootWas == "gold")
            {
                if (Random.value > 0.65f)
                {
                    bombChance += 0.1f;
                    takenLoot = "stone";
                    lastLootWas = takenLoot;
                    SwichState("ifTakeStone");
                }
                else
                {
                    bombChance = 0.7f;
                    takenLoot = "bomb";
                    lastLootWas = takenLoot;
                    SwichState("ifTakeBomb");
                }
                return;
            }
            bombChance += 0.1f;
            takenLoot = "gold";
            lastLootWas = takenLoot;
            SwichState("ifTakeGold");
        }
        else
        {

            if (lastLootWas == "bomb")
            {
                if (Random.value > 0.5f)
                {
                    bombChance += 0.1f;
                    takenLoot = "stone";
                    lastLootWas = takenLoot;
                    SwichState("ifTakeStone");
                }
                else
                {
                    bombChance += 0.1f;
                    takenLoot = "gold";
                    lastLootWas = takenLoot;
                    SwichState("ifTakeGold");
                }
                return;
            }
            bombChance = 0.7f;
            takenLoot = "bomb";
            lastLootWas = takenLoot;
            SwichState("ifTakeBomb");
        }


    }

    //пуск и стоп луеров
    public void StartLasers()
    {
        // Restarts the spin from Vector3.right and sets the shared timer so the next laser sound
        // comes 1.2 seconds after this one.
        laserVector = Vector3.right;
        laser.gameObject.SetActive(true);
        laser2.gameObject.SetActive(true);
        laser3.gameObject.SetActive(true);
        laser4.gameObject.SetActive(true);
        ifDoLasers = true;
        SoundManager.Instance.PlaySoundByName("snd_StaratelLasers", this.transform.position);
        bulletTimer = 1.2f;
    }

    public void StopLasers()
    {
        laser.gameObject.SetActive(false);
        laser2.gameObject.SetActive(false);
        laser3.gameObject.SetActive(false);
        laser4.gameObject.SetActive(false);
        ifDoLasers = false;
    }

    private void StartWaipointsMove()
    {
      
        //остался еще ход - дальше идем. если ноль - то начинаем долбить.
        pointLeftToDrill -= 1;
        // The decrement above runs for every new target, including a route's first, so a route
        // reset to 5 visits five waypoints before drilling. The array is read before the flags
        // flip: with ifLeftSide true the target comes from LU or LD, and the next call uses RU or
        // RD.
        Transform[] thatWayPoints;
        if (ifLeftSide)
        {
            if (ifUpSide)
            {
                thatWayPoints = waypointsLU;
            }
            else
            {
                thatWayPoints = waypointsLD;
            }
        }
        else
        {
            if (ifUpSide)
            {
                thatWayPoints = waypointsRU;
            }
            else
            {
                thatWayPoints = waypointsRD;
            }
        }
        ifLeftSide = !ifLeftSide;
        if (Random.value > 0.5f)
        {
            ifUpSide = !ifUpSide;
        }
        int someRand = Random.Range(0, thatWayPoints.Length);

        nowPointNum = someRand;
        
        nowWaypoint = thatWayPoints[nowPointNum].position;
    }

    private void RebootAndStartWaipointsMove(bool ifInfinity = false)
    {
        // Truncation gives 2 or 3, and 4 only if Random.value returns exactly 1. ifInfinity forces
        // 5.
        pointLeftToDrill = (int)(Random.value * 2 + 2);
        if (ifInfinity)
        {
            pointLeftToDrill = 5;
        }
        // The bool is set here because SwichState has already cleared all of them and has no line
        // of its own for ifSawIdle.
        anima.SetBool("ifSawIdle", true);
        
        StartWaipointsMove();
    }



    private void SetAnimaBools()
    {
        anima.SetBool("ifSawIdle", false);
        anima.SetBool("ifDrillIdle", false);
        anima.SetBool("ifSawOffDrillOn", false);
        anima.SetBool("ifDrillOffSawOn", false);
        anima.SetBool("ifTakeStone", false);
        anima.SetBool("ifTakeBomb", false);
        anima.SetBool("ifTakeGold", false);
        anima.SetBool("ifTaked", false);

    }

    //замена стейтов и
    private void SwichState(string someStr)
    {
        // Bools are cleared before the state changes, and each state's timer is set here, so every
        // state starts its countdown in full. Entering ifSawIdle always starts a new five-stop
        // route.
        SetAnimaBools();
        nowState = someStr;

        switch (nowState)
        {
            
            case "ifSawIdle":
                SoundManager.Instance.PlaySoundByNameAndWaitForStop("snd_StaratelMove", transform.position);
                RebootAndStartWaipointsMove(true);
                break;
            case "ifDrillIdle":
                drillTimer = drillTime;
                anima.SetBool("ifDrillIdle", true);
                break;
            case "ifSawOffDrillOn":
                // Leaving the saw phase stops the move sound that ifSawIdle started and turns the
                // lasers off.
                SoundManager.Instance.StopWaitingSound("snd_StaratelMove");
                StopLasers();
                SoundManager.Instance.PlaySoundByName("snd_StaratelDig", transform.position);
                drillStartTimer = drillStartTime;
                anima.SetBool("ifSawOffDrillOn", true);
                break;
            case "ifDrillOffSawOn":
                sawStartTimer = sawStartTime;
                anima.SetBool("ifDrillOffSawOn", true);
                break;
            case "ifTakeStone":
                takeSomeTimer = takeSomeTime;
                anima.SetBool("ifTakeStone", true);
                break;
            case "ifTakeBomb":
                takeSomeTimer = takeSomeTime;
                anima.SetBool("ifTakeBomb", true);
                break;
            case "ifTakeGold":
                takeSomeTimer = takeSomeTime;
                anima.SetBool("ifTakeGold", true);
                break;
            case "WaitForHand":
                //ничего
                break;
            case "PreStartIdle":
                anima.SetBool("ifDrillIdle", true);
                break;

        }
    }
    //реакция старателя на удар с нашей руки
    public void BossReactionHit()
    {
        // Restarts movement with a fresh counter and target without changing nowState. For gold
        // the counter is set to 5 after the first target is taken, which gives six stops. A later
        // switch into ifSawIdle resets both again.
        RebootAndStartWaipointsMove();
        if (this.takenLoot == "stone")
        {
        }
        else if (this.takenLoot == "bomb")
        {
            
        }
        else if (this.takenLoot == "gold")
        {
            pointLeftToDrill = 5;

        }
    }

    public void BossReactionAfter()
    {
        if (this.takenLoot == "stone")
        {

        }
        else if (this.takenLoot == "bomb")
        {
        }
        else if (this.takenLoot == "gold")
        {
            // Only gold starts the lasers. They stay on until digging starts or StopStaratel runs.
            StartLasers();
        }
    }

    public void GoToCorner()
    {
        nowState = "idleToCorner";
        nowWaypoint = cornerPoint.position;
    }

    private float bombChance = 0.4f;
}
