/*
 * Boss variant of the bar QTE, gated by a start event and by distance. Update does nothing until
 * DoSomeAnimaEvent receives "StartQteFromAnima". After that, until the first push, the QTE is
 * registered with GameManager while the player is in range and ended when they leave. The first
 * push in range sends QteStartPushing to backScript. Filling the bar sends EndQte(true), and the
 * running out of the qteTime countdown sends EndQte(false).
 */
using UnityEngine;
using UnityEngine.UI;

public class QteOneButBoss : Qte
{
    public Animator anima;
    public int barNumMax = 50;
    public float barNum;

    private float speed = 4f;
    

    private bool ifStarted = false;
    private bool ifStartedPusshing = false;
    
    private bool ifInZone = false;


    public float qteTime = 2f;
    private float qteTimer;
    
    void Awake()
    {
		
    }

    public override void Start()
    {
        qteTimer = qteTime;
    }


    public override void PushButton()
    {
        // Pushes outside the zone are ignored, so the bar cannot rise before the player has
        // entered it.
        if (ifInZone == false)
            return;
        if (ifStartedPusshing == false)
        {
            backScript.SendMessage("QteStartPushing");
            ifStartedPusshing = true;
        }

        anima.SetTrigger("Pressing");
        // Unlike QteOneBut, nothing drains this bar, so every counted push brings it closer to
        // barNumMax.
        barNum += 4f;
        GameManager.Instance.Player._melee.MeleeQte();
        if (barNum >= barNumMax)
        {
            GameManager.Instance.EndQte();
            backScript.SendMessage("EndQte",true);
        }
    }

    public override void Update()
    {
        if (ifStarted == false)
            return;
        // Zone tracking stops once pushing has begun, so walking away afterwards no longer ends
        // the QTE.
        if (ifStartedPusshing == false)
        {
            if (CheckDistance())
            {
                if (ifInZone == false)
                {
                    ifInZone = true;
                    GameManager.Instance.StartQte(this);
                }
            }
            else
            {
                if (ifInZone)
                {
                    ifInZone = false;
                    GameManager.Instance.EndQte();
                }
            }
        }
        qteTimer -= Time.deltaTime;
        if (qteTimer < 0)
        {
            GameManager.Instance.EndQte();
            backScript.SendMessage("EndQte",false);
        }
    }

    public bool CheckDistance()
    {
        // The player is in range when within 3 units of a point 1.5 units back along z from this
        // object. For example, with the object at z=5, that point is at z=3.5.
        if ((this.transform.position - Vector3.forward*1.5f - GameManager.Instance.Player.transform.position).magnitude < 3f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the string "StartQteFromAnima" has an effect, and it lets Update begin its checks.
    /// </summary>
    public void DoSomeAnimaEvent(string someStr)
    {
        if (someStr == "StartQteFromAnima")
        {
            ifStarted = true;
            
        }
    }
}
