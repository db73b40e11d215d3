/*
 * A mine cart that travels a chain of wayPoints one leg at a time. Awake places it on the current
 * point and computes the first leg. A valid hit calls DoSomeWhenHit, which starts or resumes
 * movement. Update then moves the cart until the leg's remaining distance is used up, snaps it to
 * the next point and stops it. Reaching GoldPointNum fills the cart, and reaching the last point
 * hands it to goldTronController, whose TronTakeIt fires a LuaTrigger and hides it. SetSavedState
 * restores the point, fill and motion flags.
 */
using UnityEngine;

public class MineTrack : HitObject
{
    public GameObject trackEmpty;
    public GameObject trackFull;
    public GameObject greenlight;
    public bool ifFull;
    private UnityEngine.Vector3 basePos;
    public bool ifMove;
    protected bool ifPause;
    protected bool ifTargeting;
    protected UnityEngine.Vector3 TargetVector;

    public Transform[] wayPoints;
    private int nowWayPoint;
    /// <summary>
    /// Distance still to travel on the current leg. Update subtracts the distance actually moved
    /// each frame.
    /// </summary>
    private float wayLeft;
    /// <summary>
    /// The default of -1 never equals a waypoint index, so the cart is only filled by travel if
    /// this is set.
    /// </summary>
    public int GoldPointNum = -1;
    public GoldTronController goldTronController;
    private float speed = 3f;
    public float speedMax = 3f;
    public float speedMin = 3f;

    private Vector3 prewPos = Vector3.zero;

    public float LastHitObject { get; set; }

    public int GetNowWayPoint()
    {
        return nowWayPoint;
    }

    public void SetSavedState(int somePoint, bool someIfFull, bool someIfUsable, bool someIfMove)
    {
        nowWayPoint = somePoint;
        ifFull = someIfFull;
        ifMove = someIfMove;
        ifUsable = someIfUsable;
        // The empty branch means a usable, full cart at point 0 gets no map marker. Any other cart
        // that is usable or past the start gets one.
        if (ifUsable && ifFull && nowWayPoint == 0)
        {
        }
        else if (ifUsable || nowWayPoint > 0)
        {
            GUIManager.Instance.StartGuiMap(this.gameObject.transform, 2);
        }
        trackEmpty.SetActive(!ifFull);
        trackFull.SetActive(ifFull);
        if (someIfUsable)
        {
            ActivateTruck();
            if (ifMove)
            {
                ifPause = true;
            }

        }
        else if (someIfMove)
        {
            // A non-usable cart restored mid-leg measures the leg from where it stands, so
            // wayPoints[nowWayPoint+1] must exist.
            TargetVector = wayPoints[nowWayPoint+1].position - transform.position;
            wayLeft = TargetVector.magnitude;
            ifMove = true;
            speed = speedMax;
        }
    }
    public void SetDefaultPos()
    {
        transform.position = wayPoints[nowWayPoint].position;
    }
    
    public void Awake()
    {
        speed = speedMax;
        greenlight.SetActive(false);
        ifUsable = false;
        transform.position = wayPoints[nowWayPoint].position;
        prewPos = transform.position;
        // The result is ignored here. With a single waypoint, CalcWay just clears ifMove.
        CalcWay();
        trackEmpty.SetActive(!ifFull);
        trackFull.SetActive(ifFull);
    }

    public void ActivateTruck()
    {
        SoundManager.Instance.PlaySoundByName("snd_MineTruckTurnOn", transform.position);
        ifUsable = true;
        greenlight.SetActive(true);
    }

    public void SetFull()
    {
        SoundManager.Instance.PlaySoundByName("snd_MineTruckGold", transform.position);
        ifFull = true;
        trackEmpty.SetActive(!ifFull);
        trackFull.SetActive(ifFull);
    }
    private bool CalcWay()
    {
        // At the last point there is no next leg. Returning false makes DoSomeWhenHit do nothing.
        if(nowWayPoint == wayPoints.Length-1)
        {
            ifMove = false;
            return false;
        }
        TargetVector = wayPoints[nowWayPoint+1].position - wayPoints[nowWayPoint].position;
        wayLeft = TargetVector.magnitude;
        return true;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (!ifMove)
        {
            return;
        }
        
        if(ifPause)
        {
            return;
        }
        Vector3 movevec = TargetVector.normalized * speed * Time.deltaTime;
        transform.position += movevec;
        // This uses the real displacement since prewPos, not movevec. A jump of more than 1 unit
        // in one frame counts as only 0.1. For reference, speed 3 at 60 fps moves 0.05 per frame.
        float movedMagnitude = (prewPos - this.transform.position).magnitude;
        if (movedMagnitude > 1f)
        {
            movedMagnitude = 0.1f;
        }
        wayLeft -= movedMagnitude;
        // On overshoot the cart snaps to the point it reached and stops. Each leg needs another
        // hit to start.
        if(wayLeft<0.0f)
        {
            wayLeft = 0.0f;
            nowWayPoint++;

            if(nowWayPoint==GoldPointNum)
            {
                SetFull();
            }

            transform.position = wayPoints[nowWayPoint].position;
            this.ifMove = false;
            // At the final point the cart stops being usable, the map marker is hidden and the
            // cart goes to goldTronController.
            if(nowWayPoint+1==wayPoints.Length)
            {
                ifUsable = false;
                greenlight.SetActive(false);
                GUIManager.Instance.HideGuiMap();
                StartTronTake();
            }
            else
            {
                GUIManager.Instance.StartGuiMap(this.gameObject.transform, 2);
                ifUsable = true;
                greenlight.SetActive(true);
            }
            SoundManager.Instance.PlaySoundByName("snd_MineTruckStop", transform.position);
            return;
        }
        else
        {
            // Within 3 units of the point, speed decays by 0.8% per frame (3 becomes 2.976) and is
            // then clamped to speedMin. With the defaults speedMax = speedMin = 3, so there is no
            // slowdown.
            if(wayLeft<3f)
            {
                if(speed>speedMin)
                {
                    speed *= 0.992f;
                }
                else
                {
                    speed = speedMin;
                }
            }
        }
        prewPos = transform.position;
    }

    private void StartTronTake()
    {
        goldTronController.TakeMineTruck(this.gameObject);
    }

    public void TronTakeIt()
    {
        // The LuaTrigger must be on the same object; otherwise GetComponent returns null here.
        this.gameObject.GetComponent<PixelCrushers.DialogueSystem.LuaTrigger>().OnUse();
        trackEmpty.SetActive(false);
        trackFull.SetActive(false);
        greenlight.SetActive(false);
        // Disabling every collider stops all further hits and triggers on the cart.
        foreach (Collider collider in this.gameObject.GetComponents<Collider>())
        {
            collider.enabled = false;
        }

    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        // This uses a non-short-circuit AND on bools. It rejects hits while the cart moves, unless
        // it is paused.
        if (ifMove & !ifPause)
        {
            return false;
        }

        if(!ifUsable)
        {
            return false;
        }
        if (someIntColor != 1)
        {
            return false;
        }

        // Repeating the last attack id is ignored, so one attack moves the cart at most once.
        if (LastHitObject != attackNum)
        {
            LastHitObject = attackNum;
        }
        else
        {
            return false;
        }

        greenlight.SetActive(false);
        ifUsable = false;
        DoSomeWhenHit();
        return true;
    }

    /// <summary>
    /// Besides setting the pause flag, this makes the cart usable and lights it, so the next valid
    /// hit resumes it.
    /// </summary>
    public void PauseMove(bool someBool = true)
    {
        ifPause = someBool;
        ifUsable = true;
        greenlight.SetActive(true);
    }

    public virtual void DoSomeWhenHit()
    {
        // Resuming from pause restores speed and continues the current leg from where the cart
        // stands; otherwise CalcWay computes the leg from the point just reached.
        if(ifPause)
        {
            GUIManager.Instance.StartGuiMap(this.gameObject.transform,2);
            ifPause = false;
            ifMove = true;
            speed = speedMax;
            TargetVector = wayPoints[nowWayPoint+1].position - transform.position;
            wayLeft = TargetVector.magnitude;
            SoundManager.Instance.PlaySoundByName("snd_MineTruckStartMove", transform.position);
        }
        else if (CalcWay())
        {

            GUIManager.Instance.StartGuiMap(this.gameObject.transform, 2);
            ifMove = true;
            speed = speedMax;
            SoundManager.Instance.PlaySoundByName("snd_MineTruckStartMove", transform.position);
        }
    }

    public virtual void StartMove()
    {
    }

}
