/*
 * Moves the boss head and runs its fire-line cycle. While idle it drifts around its start point,
 * and FireLineHit flies it to one of two anchors, alternating each call, while bullet clusters
 * spawn on a timer. Arrival starts a 15-unit horizontal sweep; the end of the sweep starts a
 * 3-second pause, and the pause calls FireLineHit again, so the cycle repeats until GoToIdle or
 * DoDeath. Moves use a stepVec budget like the hand's, but every step is scaled by frame time. On
 * death it spawns eight timed explosions, and on the AfterDeath event name it notifies the boss
 * and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class Head : MonoBehaviour
{
    public BossController baseBoss;

    private Vector3 idlePos;

    public bool isDead { set; get; }

    public Animator anima;

    //идешь к точке - один хит
    private Vector3 basePos;
    private Vector3 posToHit;
    private Vector3 baseDistanse;
    public float stepsAll = 200;
    public float steps = 1;
    private Vector3 stepVec;

    private bool ifToIdle;
    private bool ifFireLine;
    private bool ifFireLineHorisontal;
    private bool ifNowIdle;
    private bool ifAfterLaser;
    /// <summary>
    /// Seconds left in the pause after a sweep; GoToAfterLaser sets it to 3.
    /// </summary>
    private float afterLaserTimer = 3;

    private Vector3 startPos;
    private Collider hpCollider;

    private float smoothTime = 1;
    public float maxSpeed = 30;
    Vector3 velocity = Vector3.zero;
    private Vector3 newPos;

    public Transform lineMovePos;
    public Transform lineMovePos2;
    /// <summary>
    /// Flipped by each FireLineHit. Starting at 1, the first call sets -1 and flies to
    /// lineMovePos2, and the sweep after it runs 15 units toward negative x. The next call uses
    /// lineMovePos and positive x.
    /// </summary>
    private int toRight = 1;

    public GameObject ManyBullets;
    public float manyBulletsTime = 1f;
    /// <summary>
    /// Starts at 0, so the first cluster fires on the first frame of the first fire line. It only
    /// counts down while ifFireLine is set.
    /// </summary>
    private float manyBulletsTimer;

    public GameObject oneDeathBoom;
    /// <summary>
    /// FewDeathBooms reads indices 0 to 7, so at least eight points are needed.
    /// </summary>
    public Transform[] oneDeathBoomPoss;

    // Use this for initialization
    void Start()
    {
        isDead = false;
        idlePos = transform.position;
        hpCollider = GetComponent<Collider>();

        startPos = transform.localPosition;
        SetNewButPositions();
        // stepVec is still zero here, so this first return move stays in place while Update uses
        // up stepsAll, then notifies the boss only when fazaNum is 2.
        ifToIdle = true;
        ifNowIdle = true;
    }

    public void DoOneHit()
    {
        if (isDead) { return; }
        ifNowIdle = false;
        anima.SetTrigger("HandOneHit");
    }

    public void DoLineHit()
    {
        if (isDead) { return; }
        ifNowIdle = false;
        anima.SetTrigger("HandHorHit");
    }

    public void GoToIdle()
    {
        if (isDead) { return; }
        steps = 2;
        // A constant step of 2 against 300 lasts 150 frames at a framecoeff of 1.
        stepsAll = 300;
        statesToFalse();
        ifToIdle = true;
        ifNowIdle = true;
        basePos = transform.position;
        posToHit = idlePos;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);

    }

    public void GoToAfterLaser()
    {
        if (isDead) { return; }
        afterLaserTimer = 3;
        // Leaves ifNowIdle false, so the head holds still through the pause.
        statesToFalse();
        ifAfterLaser = true;
    }

    public void GoToOnGround()
    {
        if (isDead) { return; }
        ifNowIdle = false;
        anima.SetTrigger("HandHorHit");
    }

    public void FireLineHit()
    {
        if (isDead) { return; }
        statesToFalse();
        ifFireLine = true;
        ifNowIdle = false;
        steps = 1;
        stepsAll = 300;

        basePos = transform.position;

        if (toRight == 1)
        {
            toRight = -1;
            posToHit = new Vector3(lineMovePos2.position.x, 0, lineMovePos2.position.z);
        }
        else
        {
            toRight = 1;
            posToHit = new Vector3(lineMovePos.position.x, 0, lineMovePos.position.z);
        }
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    /// <summary>
    /// Reached from Update when the approach ends. It sweeps 15 units along x in the toRight
    /// direction at a constant step over a budget of 250.
    /// </summary>
    void DoLineHitHorisontal()
    {
        if (isDead) { return; }
        anima.SetTrigger("FireLineHit");
        steps = 1;
        stepsAll = 250;
        statesToFalse();
        ifFireLine = true;
        ifFireLineHorisontal = true;
        basePos = transform.position;
        posToHit = basePos + Vector3.right * 15 * toRight;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    void statesToFalse()
    {
        ifFireLine = false;
        ifFireLineHorisontal = false;
        ifToIdle = false;
        ifAfterLaser = false;
    }

    /// <summary>
    /// Setting isDead stops Update and the guarded movement entry points; the explosions run as a
    /// coroutine.
    /// </summary>
    public void DoDeath()
    {
        hpCollider.enabled = false;
        isDead = true;
        anima.SetBool("DoDeath", true);
        StartCoroutine(FewDeathBooms());
    }

    /// <summary>
    /// Eight explosions: three 0.5 s apart, then five 0.15 s apart, so the last one lands 2.25 s
    /// after DoDeath.
    /// </summary>
    IEnumerator FewDeathBooms()
    {
        yield return new WaitForSeconds(0.5f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[0].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion01", oneDeathBoomPoss[0].position);
        yield return new WaitForSeconds(0.5f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[1].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion02", oneDeathBoomPoss[1].position);
        yield return new WaitForSeconds(0.5f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[2].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion03", oneDeathBoomPoss[2].position);
        yield return new WaitForSeconds(0.15f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[3].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion02", oneDeathBoomPoss[3].position);
        yield return new WaitForSeconds(0.15f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[4].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion01", oneDeathBoomPoss[4].position);
        yield return new WaitForSeconds(0.15f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[5].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion03", oneDeathBoomPoss[5].position);
        yield return new WaitForSeconds(0.15f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[6].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion01", oneDeathBoomPoss[6].position);
        yield return new WaitForSeconds(0.15f);
        Instantiate(oneDeathBoom,
                                                             oneDeathBoomPoss[7].position,
                                                             new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion02", oneDeathBoomPoss[7].position);
    }

    // Update is called once per frame
    void Update()
    {
        if (isDead) { return; }
        // A zero animator speed also freezes the head's movement and timers here.
        if(anima.speed == 0) { return; } 
        // deltaTime divided by a fixed constant. A frame of exactly that length gives 1 and a
        // frame twice as long gives 2, so each step covers the same distance per second at any
        // frame rate.
        float framecoeff = Time.deltaTime / 0.016566349f;

        if (ifNowIdle)
        {
            if ((transform.localPosition - newPos).magnitude < 0.2f)
            {
                SetNewButPositions();
            }

            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newPos, ref velocity, smoothTime, maxSpeed);
        }
        if (ifToIdle)
        {
            if (steps <= 1) { steps = 1; }
            transform.position += stepVec * (steps * framecoeff);
            stepsAll -= steps * framecoeff;
            if (stepsAll <= 0)
            {
                statesToFalse();
                // When fazaNum is anything other than 2, the return ends without telling the boss.
                if (baseBoss.fazaNum == 2)
                {
                    baseBoss.EndOfIdle();//дальше проверка есть ли уже второй босс
                }
            }
        }
        else if (ifFireLine)
        {
            // Clusters fire every manyBulletsTime seconds during both the approach and the sweep.
            manyBulletsTimer -= Time.deltaTime;
            if (manyBulletsTimer < 0)
            {
                manyBulletsTimer = manyBulletsTime;
                AddManyBullets();
            }
            if (stepsAll - steps * framecoeff < 0)
            {
                // The last scaled step is the rest of the way, so it lands exactly on the target.
                steps = stepsAll / framecoeff;
            }
            if (ifFireLineHorisontal)
            {
                // The sweep keeps a constant step. With a budget of 250 it takes about 250 frames
                // at framecoeff 1, then hands over to the pause.
                if (stepsAll > 0)
                {
                    transform.position += stepVec * (steps * framecoeff);
                    stepsAll -= steps * framecoeff;
                }
                else
                {
                    GoToAfterLaser();
                }
            }
            else if (stepsAll > 0)
            {
                transform.position += stepVec * (steps * framecoeff);
                stepsAll -= steps * framecoeff;
                // The approach speeds up by about 10% per second, whatever the frame rate.
                steps *= (1f + 0.1f * Time.deltaTime);
            }
            else
            {
                // The frame after arrival starts the sweep, which turns ifFireLine back on
                // together with ifFireLineHorisontal.
                DoLineHitHorisontal();
            }
        }
        else if (ifAfterLaser)
        {
            afterLaserTimer -= Time.deltaTime;
            if (afterLaserTimer < 0)
            {
                afterLaserTimer = 1f;
                FireLineHit();
            }
        }
    }

    /// <summary>
    /// Unlike the hand, only the target is re-rolled here: 0.1 to 1 unit from startPos at a
    /// whole-degree heading. smoothTime and maxSpeed keep their values.
    /// </summary>
    void SetNewButPositions()
    {
        float rotY = Random.Range(0, 360);
        newPos = Quaternion.Euler(0, rotY, 0) * new Vector3(Random.Range(0.1f, 1f), 0, 0);
        newPos += startPos;
    }

    /// <summary>
    /// Only AfterDeath is handled; it calls baseBoss.DoGlichFinal and hides the head.
    /// </summary>
    public void DoSomeAnimaEvent(string someAnimaEvent)
    {
        switch (someAnimaEvent)
        {
            case "AfterDeath":
                baseBoss.DoGlichFinal();
                this.gameObject.SetActive(false);
                break;
            default: break;
        }
    }


    public void AddManyBullets()
    {
        SoundManager.Instance.PlaySoundByName("snd_babyFireBall", this.transform.position);
        GameObject newClone = (GameObject)Instantiate(ManyBullets,
                                                             transform.position + Vector3.forward * 0.88f,
                                                             new Quaternion(0, 0, 0, 0));
        int bulletCount = 3;
        float rnd = Random.value;
        // Values below 0.3 give 3 bullets, 0.3 up to 0.65 give 4, and the rest give 5, so the
        // chances are 30%, 35% and 35%.
        if ( rnd < 0.3f) { bulletCount = 3; }
        else if ( rnd < 0.65) { bulletCount = 4; }
        else { bulletCount = 5; }
        newClone.GetComponent<ManySideBullets>().StartBullet(bulletCount);
    }


}
