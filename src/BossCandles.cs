/*
 * Watches the child candles for the baby boss and tells it when too few are lit; BurnAll relights
 * all of them and arms the check.
 */
using UnityEngine;

public class BossCandles : MonoBehaviour {

    public BossBabyController bossBabyController;
	Candle[] candles;
	public float updateTime = 1;
	// Use this for initialization
    float updateTimer = 1;
    /// <summary>
    /// Starts true, so no darkness check runs before the first BurnAll.
    /// </summary>
    bool ifWaitForFire = true;
	void Start () {
		candles = GetComponentsInChildren<Candle>();
        updateTimer = updateTime;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(ifWaitForFire){
            return;
        }
	    if(updateTimer < 0)
        {
            int numeringOn = 0;
            foreach (Candle someCandle in candles)
            {
                if (someCandle.ifOn)
                {
                    numeringOn++;
                }
            }
            // This is integer division: with 10 candles the limit is 2, so the fall starts at one
            // lit candle or none, and with fewer than 4 candles the limit is 0, so it never fires.
            if (numeringOn < candles.Length / 4)
            {
                ifWaitForFire = true;
                bossBabyController.TooDarkStartFall();
            }
            updateTimer = updateTime;
        }else{
            updateTimer -= Time.deltaTime;
        }
	}

	public Candle[] GetCandles()
	{
		return candles;
	}

    public void BurnAll()
    {
        ifWaitForFire = false;
        foreach (Candle someCandle in candles)
        {
            someCandle.TurnOn(true);
        }
    }
}
