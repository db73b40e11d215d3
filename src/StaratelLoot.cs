/*
 * Drives a piece of thrown loot. addForce starts a spawn flight in which the object eases toward a
 * landing point while the art child rises and falls along its local forward axis in a sine arc.
 * When the arc ends, loot named bomb shows its green marker and becomes usable. StartMove then
 * flattens TargetVector and launches the loot, which speeds up each frame to speedMax. A wall hit
 * while moving detonates it through SpawnBoom, which tells bossController whether the blast was
 * within 4 units of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaratelLoot : MoveGarpunBase
{
    public GameObject art;
    public GoldTronController bossController { get; set; }
    private float currentLerpTime;

    public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;

    public GameObject BoomObj;
    public GameObject BoomObjBig;
    public GameObject green;

    public string lootName = string.Empty;

    private bool ifSpawnMove;
    private bool ifSpawnMoveSin;

    private float spawnSpeed;
    private float RandomNum;

    private Vector3 targetPos;
    private float baseZ;
    private float totalWay;
    private int ifUp = 1;


    public bool ifNormalCurve;

    public bool ifUsed;


    void Awake()
    {
        ifUsed = false;
        spawnSpeed = speed;
        RandomNum = Random.value;

      

    }

    private void OnEnable()
    {
        if (green != null)
        {
            green.SetActive(false);
        }
    }

    /// <summary>
    /// The argument is the landing position. Its distance sets totalWay, which scales both the
    /// easing speed and the arc height, and this also starts the arc.
    /// </summary>
    public override void addForce(Vector3 some)
    {
        targetPos = some;
        baseZ = art.transform.localPosition.z;
        TargetVector = (some - transform.position).normalized;
        ifSpawnMove = true;
        ifSpawnMoveSin = true;
        totalWay = Vector3.Distance(transform.position, targetPos);
    }

    //Проверка стен по направлению движения
    public virtual Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        RaycastHit forRayCast;
        // The ray starts four step lengths behind and slightly above the object and reaches 1 unit
        // along someVec. At 60 fps a unit TargetVector gives a step of about 0.017, so the ray
        // covers about 0.07 behind to 0.93 ahead. A zero vector means no wall.
        if (Physics.Raycast(transform.position - someVec * 4 + Vector3.up * 0.2f, someVec, out forRayCast, 1.0f, CollisionWallMask.value))
        {
            return forRayCast.normal;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public override void Update()
    {
        // While aimed, the spawn flight is cancelled and the cursor follows the free target vector
        // of whichever player holds it.
        if (ifTargeting)
        {

            ifUsed = true;
            ifSpawnMove = false;
            if (!ifSecondPlayer)
            {
                MoveTargetCursor(GameManager.Instance.FreeTargetVector);
            }
            if (ifSecondPlayer)
            {
                MoveTargetCursor(GameManager.Instance.FreeTargetVector_2);
            }
        }
        else
        {
            if (ifMove)
            {
                // The wall check comes before the normal move step. On a hit, the loot jumps a
                // double step, stops being usable and explodes, and the rest of the frame is
                // skipped.
                Vector3 ifFindWall = CheckWallInStep_normal(TargetVector * Time.deltaTime);
                if (ifFindWall != Vector3.zero)
                {
                    ifUsable = false;
                    this.transform.position = this.transform.position + TargetVector * speed * 2 * Time.deltaTime;
                    SpawnBoom();
                    return;
                }
            }


            if (ifSpawnMove)
            {
                // The factor shrinks with longer throws: a 10 unit throw gives speed*1, and from 18
                // units on it stays at speed*0.2.
                transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * (speed * Mathf.Max(2 - totalWay / 10, 0.2f)));

                if (ifSpawnMoveSin)
                {
                    float moveWay = Vector3.Distance(transform.position, targetPos);
                    currentLerpTime += Time.deltaTime;
                    float newSin;
                    // The arc phase grows by deltaTime plus a bonus of speed times
                    // Clamp(2/totalWay, 0.2, 1) times deltaTime, and the bonus is tripled while
                    // more than half the distance remains. A 4 unit throw gets 0.5 times speed.
                    float addTime = Time.deltaTime * (speed * Mathf.Clamp(2 / totalWay, 0.2f, 1));
                    if (moveWay > totalWay * 0.5f) addTime *= 3;

                    currentLerpTime += addTime;

                    newSin = Mathf.Sin(currentLerpTime * 2);
                    // sin(2t) turns negative once the phase passes about 1.57. The arc then ends
                    // at height 0, and only loot named bomb becomes usable.
                    if (newSin < 0)
                    {
                        if (lootName == "bomb")
                        {
                            green.SetActive(true);
                            ifUsable = true;
                        }

                        ifSpawnMoveSin = false;
                        newSin = 0;

                    }
                    // Peak height is half the throw distance, so a 10 unit throw peaks at 5 units.
                    art.transform.localPosition = Vector3.forward * (totalWay * 0.5f) * newSin;
                }

                



            }


            if (ifMove)
            {
                this.transform.position = this.transform.position + TargetVector * speed * Time.deltaTime;
                // Each frame speed grows by 5·deltaTime of itself, about 8% at 60 fps, and is
                // capped at speedMax.
                speed = Mathf.Clamp(speed * (1 + 5 * Time.deltaTime), 0, speedMax); //добавление максимально допустимого
            }

        }
    }

    private void SpawnBoom()
    {
        ifMove = false;
        SoundManager.Instance.PlaySoundByName("snd_frukt_boom", transform.position);
        GameManager.Instance.Camera.RemoveCameraTarget(transform, 0.5f);
        GameManager.Instance.Camera.AddCameraTarget(GameManager.Instance.Player.transform, 1);
        Instantiate(BoomObj, transform.position, new Quaternion(0f, 0f, 0f, 0f), transform.parent.transform);

        if(Vector3.Distance(bossController.transform.position, transform.position) < 4)
        {
            bossController.BombBombOnTron();
        }
        else
        {
            bossController.BombBombFarFromTron();
        }

        Destroy(this.gameObject, 0.1f);
    }


    public override void StartMove()
    {
        green.SetActive(false);
        TargetVector.y = 0;
        TargetVector = TargetVector.normalized;

        ifMove = true;
        ifUsable = false;
    }

    public void BoomMeBig()
    {
        if (BoomObjBig != null)
        {
            SoundManager.Instance.PlaySoundByName("snd_tronHitBombBoom", transform.position);
            Instantiate(BoomObjBig, this.transform.position,BoomObjBig.transform.rotation, this.transform.parent.transform);
        }
        Destroy(this.gameObject, 0.1f);
    }
}
