/*
 * A fill-the-bar QTE. Each PushButton adds 4 to barNum, while Update drains 4 per second and
 * scales the foreground sprite to the filled share. Start registers this QTE with GameManager.
 * Reaching barNumMax ends the QTE and sends EndQte(true) to backScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class QteOneBut : Qte
{
    public Transform ForegroundSprite;
    public int barNumMax = 50;
    public float barNum;
    private float speed = 4f;
    
    
    void Awake()
    {
		butToHit = "Submit";
    }

    public override void Start()
    {
        GameManager.Instance.StartQte(this);
    }

    public override void PushButton()
    {
        barNum += 4f;
        if (barNum >= barNumMax)
        {
            GameManager.Instance.EndQte();
            backScript.SendMessage("EndQte",true); // если результат отрицательный, то отправляй false
        }
    }


    public override void Update()
    {
        barNum -= speed * Time.deltaTime;
        barNum = Mathf.Clamp(barNum, 0, barNumMax);
        // For example, with barNumMax 50 and barNum 25, t is 0.5 and the bar is drawn at half
        // width.
        float t = barNum / barNumMax;
        ForegroundSprite.localScale = new Vector3(t, 1, 1);
    }
}
