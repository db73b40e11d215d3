/*
 * Runs the door stage of a boss fight. StartNextFaza(0) opens the door QTE screen with this object
 * as its backScript, spawns the first knock and sets faza to 0. Update then spawns a knock every
 * second at the next point and fails the stage when the 4 s door timer expires. EndQte closes the
 * screen and, only in faza 0, moves on to faza 1. After a glitch and 0.2 s, it tells the boss
 * controller to start phase 1 with the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QteRoomController : MonoBehaviour
{
    public GameObject doorQte;

    private Animator anima;
    public BossControllerBase bossController;

    private float doorTimer = 4f;

    public Transform[] pointsToKnock;
    public GameObject knock;

    private int nowKnockNum = 0;

    private float knockTimer = 1f;
    
    private int faza = -1;

    void Awake()
    {
        anima = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (faza == 0)
        {
            doorTimer -= Time.deltaTime;
            if (doorTimer < 0)
            {
                EndQte(false);
            }
            knockTimer -= Time.deltaTime;
            if (knockTimer < 0)
            {
                // The index moves up one point per second while faza is 0. Without pushing, the
                // last knock at the 4 s timeout uses index 4, so pointsToKnock needs five entries.
                nowKnockNum += 1;
                knockTimer = 1f;
                AddKnock();
            }
            
        }
    }

    void EndAnima()
    {
        GUIManager.Instance.CloseQte();
        // Closes the QTE screen and, after the glitch and delay, starts boss phase 2 as a success.
        StartCoroutine(WaitGlitchAfterEndAnima(2,true));
    }

    IEnumerator WaitGlitchAfterEndAnima(int someFaza , bool ifTrue)
    {
        GameManager.Instance.Camera.DoOnlyGlitch();
        yield return new WaitForSeconds(0.2f);
        bossController.StartNextFaza(someFaza,ifTrue);
    }

    public void EndQte(bool ifGood)
    {
        GUIManager.Instance.CloseQte();
        // Only the first call while faza is 0 advances the boss. Later calls only close the
        // screen.
        if (faza == 0)
        {
            faza = 1;
            print("room");
            StartCoroutine(WaitGlitchAfterEndAnima(1,ifGood));
        }
    }

    /// <summary>
    /// QteOneButBoss (backScript) tells that the player started pushing: from then on its bar
    /// decides the stage, not the door timeout.
    /// </summary>
    void QteStartPushing()
    {
        doorTimer = Mathf.Infinity;
    }

    void AddKnock()
    {
        Instantiate(knock,pointsToKnock[nowKnockNum].position,new Quaternion(0, 0, 0, 0));
    }

    public void StartNextFaza(int someFaza)
    {
        if (someFaza == 0)
        {
            GUIManager.Instance.AddQteScren(doorQte);
            GUIManager.Instance.QteScr.backScript = this.gameObject;
            AddKnock();
        }
        // This runs for every phase number, which is stored in faza, but only faza 0 drives
        // Update.
        GameManager.Instance.Player.OnConversationStart(transform);
        faza = someFaza;
    }
}
