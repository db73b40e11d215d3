/*
 * Places a short-lived pentagram that ignites only if a lit candle stands within 1 unit when its
 * pre-fire delay runs out; otherwise it removes itself. Once lit, the fire box stays active for
 * FireTime seconds before the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CandlePentagramFire : MonoBehaviour
{
    List<Candle> nearCandles = new List<Candle>();
    Candle[] candles;
    bool ifFire;
    public GameObject fireBox;
    public float preFireTime = 1;
    private float preFireTimer = 1;
    public float FireTime = 1;
    private float FireTimer = 1;



    private void Start()
    {
        FireTimer = FireTime;
        preFireTimer = preFireTime;
        SoundManager.Instance.PlaySoundByName("snd_babyCircle", transform.position);
    }

    /// <summary>
    /// Must be called before preFireTime elapses, since CheckCandles iterates this array.
    /// </summary>
    public void AddCandles(Candle[] someArray)
    {
        candles = someArray;
    }

    // Update is called once per frame
    void Update()
    {
        if (ifFire)
        {
            FireTimer -= Time.deltaTime;
            if (FireTimer < 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            preFireTimer -= Time.deltaTime;
            if (preFireTimer < 0)
            {
                if (CheckCandles())
                {
                    ifFire = true;
                    fireBox.SetActive(true);
                    SoundManager.Instance.PlaySoundByName("snd_babyCircleFire", transform.position);
                }
                else
                { Destroy(gameObject); }
            }
        }
    }

    /// <summary>
    /// Runs once, at the end of the pre-fire delay; distances are measured in 3D, so height
    /// differences count too.
    /// </summary>
    bool CheckCandles()
    {
        foreach (Candle item in candles)
        {
            if (Vector3.Distance(transform.position, item.transform.position) < 1)
            {
                nearCandles.Add(item);
            }
        }
        foreach (Candle item in nearCandles)
        {
            if (item.ifOn)
            {
                return true;
            }
        }
        return false;
    }
}
