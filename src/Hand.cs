/*
 * Moves one boss hand. While idle, it drifts at random around its start point; on calls from the
 * boss controller, it heads for the player or sweeps across the arena. Each move records a start
 * and a target, splits the x and z distance into stepsAll parts and sets one state flag. Update
 * then adds stepVec times the current step each frame until that budget is spent. Event names
 * passed to DoSomeAnimaEvent switch the damage colliders, hit box, dust and bombs, and report back
 * to the boss before the hand returns to idle. After DoDeath, Update returns at once.
 */
using UnityEngine;
using System.Collections;

public class Hand : MonoBehaviour
{
    public BossController baseBoss;
    public Animator anima;

    private Vector3 idlePos;

    /// <summary>
    /// Direction sign, 1 or -1. Start copies it into the hit box, it sets which way the 15.5-unit
    /// sweep goes along x, and it tells the boss which hand reported (toRight == 1).
    /// </summary>
    public int toRight = 1;

    //идешь к точке - один хит
    private Vector3 basePos;
    private Vector3 posToHit;
    private Vector3 baseDistanse;
    /// <summary>
    /// Remaining movement budget in units of stepVec. Update subtracts the current step each frame,
    /// so the hand travels stepsAll times stepVec in total and stops at zero.
    /// </summary>
    public float stepsAll = 200;
    public float steps = 1;
    /// <summary>
    /// One stepsAll-th of the x and z distance to the target. Its y is zero, so these moves never
    /// change the hand's height.
    /// </summary>
    private Vector3 stepVec;

    private bool ifToIdle;
    /// <summary>
    /// Turns on the random drift in Update. GoToIdle sets it together with ifToIdle, so the drift
    /// and the return move run in the same frames.
    /// </summary>
    private bool ifNowIdle;
    public bool ifOneHit { set; get; }
    private bool ifToOnGround;

    //полет - хит на на вторую сторону
    private bool ifLineHit;
    private bool ifLineHitHorisontal;
    public Transform lineMovePos;

    public HitBox hitBox;

    public GameObject Bomb;
    public GameObject HandColl;

    /// <summary>
    /// Off from Start until the StartHandOneHitIdle event. The end, death and disable paths switch
    /// it off again.
    /// </summary>
    private BoxCollider hpCollider;

    private float smoothTime = 1;
    private float maxSpeed = 30;
    Vector3 velocity = Vector3.zero;
    private Vector3 startPos;
    private Vector3 newPos;

    public GameObject hitHorVfx;
    private GameObject hitHorVfx_obj;
    public Transform   p_horHit;

    public GameObject hitHorMoveVfx;
    private GameObject hitHorMoveVfx_obj;
    public Transform   p_hor;

    public bool isDead { get; set; }

    // Use this for initialization
    void Start()
    {
        isDead = false;
        ifOneHit = false;
        hpCollider = GetComponent<BoxCollider>();
        hpCollider.enabled = false;
        idlePos = transform.position;
        hitBox.toRight = toRight;

        startPos = transform.localPosition;
        ifNowIdle = true;
        SetNewButPositions();
    }

    public void DoOneHit()
    {
        if (isDead) { return; }
        steps = 1;
        stepsAll = 200;
        statesToFalse();
        ifNowIdle = false;
        ifOneHit = true;

        basePos = transform.position;
        // The target is the player's position pushed 0.8 forward and shifted up to 0.1 sideways at
        // random.
        posToHit = GameManager.Instance.Player.transform.position + Vector3.forward * 0.8f + Vector3.right * Random.Range(-0.1f, 0.1f);
        baseDistanse = posToHit - basePos;
        // With stepsAll 200 and a distance of (4, y, 2), stepVec is (0.02, 0, 0.01). Update's
        // growing steps then use up the 200 parts in 20 frames.
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
        anima.SetTrigger("HandOneHit");
    }

    public void DoLineHit()
    {
        if (isDead) { return; }
        steps = 1;
        stepsAll = 300;
        statesToFalse();
        ifNowIdle = false;
        ifLineHit = true;
        basePos = transform.position;
        posToHit = new Vector3(lineMovePos.position.x, 0, GameManager.Instance.Player.transform.position.z);
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
        anima.SetTrigger("HandHorHit");
    }

    /// <summary>
    /// Called only from the StartSlashLine event. It sweeps 15.5 units along x in the toRight
    /// direction over a budget of 200, with the step growing 1.4 times per frame.
    /// </summary>
    void DoLineHitHorisontal()
    {
        if (isDead) { return; }
        SoundManager.Instance.PlaySoundByName("snd_6boss_handLine", this.transform.position);
        steps = 1;
        stepsAll = 200;
        statesToFalse();
        ifNowIdle = false;
        ifLineHit = true;
        ifLineHitHorisontal = true;
        basePos = transform.position;
        posToHit = basePos + Vector3.right * 15.5f * toRight;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    public void GoToIdle()
    {
        if (isDead) { return; }
        // A constant step of 2 against a budget of 200 gives exactly 100 frames before Update
        // calls baseBoss.EndOfIdle.
        steps = 2;
        stepsAll = 200;
        statesToFalse();
        ifToIdle = true;
        ifNowIdle = true;
        basePos = transform.position;
        posToHit = idlePos;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);

    }

    public void GoToOnGround()
    {
        steps = 1;
        stepsAll = 200;
        statesToFalse();
        ifNowIdle = false;
        ifToOnGround = true;
        basePos = transform.position;
        posToHit = GameManager.Instance.Player.transform.position;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
        anima.SetTrigger("HandOneHit");
    }

    void statesToFalse()
    {
        ifLineHit = false;
        ifLineHitHorisontal = false;
        ifOneHit = false;
        ifToIdle = false;
        ifToOnGround = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(isDead){return;}
        // The drift runs apart from the else-if chain below. When the hand is within 0.2 of its
        // drift target, it picks a new one before damping toward it.
        if (ifNowIdle)
        {
            if((transform.localPosition - newPos).magnitude < 0.2f)
            {
                SetNewButPositions();
            }
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newPos, ref velocity, smoothTime, maxSpeed);
        }
        if (ifToIdle)
        {
            if (steps <= 1) { steps = 1; }
            transform.position += stepVec * steps;
            stepsAll -= steps;
            if (stepsAll <= 0)
            {
                statesToFalse();
                // The return is the only move that reports its own end; the hit moves wait for
                // event names such as EndOneHitAll instead.
                baseBoss.EndOfIdle();
            }
        }
        else if (ifOneHit)
        {
            if (stepsAll > 0)
            {
                if (stepsAll - steps < 0)
                {
                    // Clips the last step to the remaining budget. With 200, steps 1 to 19 use
                    // 190, so the 20th step becomes 10 and the hand lands on the target with
                    // stepsAll at 0.
                    steps = steps + (stepsAll - steps);
                }
                transform.position += stepVec * steps;
                stepsAll -= steps;
                steps += 1;
            }
        }
        else if (ifToOnGround)
        {
            if (stepsAll > 0)
            {
                if (stepsAll - steps < 0)
                {
                    steps = steps + (stepsAll - steps);
                }
                transform.position += stepVec * steps;
                stepsAll -= steps;
                steps += 1;
            }
        }
        else if (ifLineHit)
        {
            if (stepsAll - steps < 0)
            {
                steps = steps + (stepsAll - steps);
            }
            if (ifLineHitHorisontal)
            {
                if (stepsAll > 0)
                {
                    transform.position += stepVec * steps;
                    stepsAll -= steps;
                    // The step grows 1.4 times per frame. The first 13 steps sum to about 196 of
                    // the 200 budget, so the 14th is clipped to about 4 and the sweep lasts 14
                    // frames.
                    steps *= 1.4f;
                }
            }
            else if(stepsAll > 0){
                transform.position += stepVec * steps;
                stepsAll -= steps;
                steps *= 1.2f;
            }
        }
    }

    /// <summary>
    /// Setting isDead stops Update and the guarded entry points. The AfterDeath case below later
    /// hides the hand.
    /// </summary>
    public void DoDeath()
    {
        hpCollider.enabled = false;
        HandColl.SetActive(false);
        isDead = true;
        anima.SetBool("DoDeath", true);
    }

    public void DisableHpColliders()
    {
        hpCollider.enabled = false;
        HandColl.SetActive(false);
    }

    public void DoSomeAnimaEvent(string someAnimaEvent)
    {
        switch (someAnimaEvent)
        {
            case "StartHandOneHitIdle":
                // EndHandOneHitIdle turns off only the box collider; EndOneHitAll turns off both
                // the box collider and HandColl.
                hpCollider.enabled = true;
                HandColl.SetActive(true);
                break;
            case "EndHandOneHitIdle":
                SoundManager.Instance.PlaySoundByName("snd_6boss_handGoBack", this.transform.position);
                hpCollider.enabled = false;
                break;
            case "EndOneHitAll":
                hpCollider.enabled = false;
                HandColl.SetActive(false);
                // Reports which hand finished, true for toRight 1, before the hand starts its
                // return.
                baseBoss.EndOneHitAll(toRight == 1);
                GoToIdle();
                break;
            case "AfterDeath":
                SoundManager.Instance.PlaySoundByName("snd_6boss_handBoom", this.transform.position);
                baseBoss.DoGlichAfterHandDeath();
                this.gameObject.SetActive(false);
                break;

            case "AddHitHor":
                SoundManager.Instance.PlaySoundByName("snd_6boss_handHit", this.transform.position);
                AddParticleHitHorDust();
                break;
            case "RemoveMoveDust":
                RemoveParticleMoveDust();
                break;
            case "StartSlashLine":
                DoLineHitHorisontal();
                AddParticleMoveDust();
                break;
            case "EndSlashLine":
                baseBoss.EndOfLine(toRight == 1);
                RemoveParticleMoveDust();
                GoToIdle();
                break;
            case "HitBoxStart":
                hitBox.StartHit();
                break;
            case "HitBoxEnd":
                hitBox.EndHit();
                break;
            
            case "HitBoxOneStart":
                // The bomb drops at ground height under the hand.
                Vector3 bombPos = transform.position;
                bombPos.y = 0;
                GameObject newObj = (GameObject)Instantiate(Bomb,
                                                             bombPos,
                                                             Quaternion.identity);
                break;
            case "AddShake":
                GameManager.Instance.Camera.addCameraShake(1);
                break;
            default: break;
        }
    }

    private void AddParticleHitHorDust()
    {
        hitHorVfx_obj = (GameObject)Instantiate(hitHorVfx,
                                               p_horHit.position,
                                               hitHorVfx.transform.rotation);
    }

    private void AddParticleMoveDust()
    {
        hitHorMoveVfx_obj = (GameObject)Instantiate(hitHorMoveVfx,
                                       p_hor.position,
                                       hitHorMoveVfx.transform.rotation);
        hitHorMoveVfx_obj.transform.SetParent(this.transform);
    }

    private void RemoveParticleMoveDust()
    {
        // Reparenting to the GameManager's parent leaves the dust behind as the hand moves; the
        // coroutine destroys it 1.7 seconds later. AddParticleMoveDust must run first, because
        // this reads hitHorMoveVfx_obj.
        hitHorMoveVfx_obj.transform.SetParent(GameManager.Instance.transform.parent);
        StartCoroutine(WaitForRemoveParticle(hitHorMoveVfx_obj));
    }

    private IEnumerator WaitForRemoveParticle(GameObject someObj)
    {
        yield return new WaitForSeconds(1.7f);
        Destroy(someObj);
    }

    /// <summary>
    /// Picks a new drift target 0.1 to 0.7 units from startPos in a random horizontal direction,
    /// with new damping settings for the next leg.
    /// </summary>
    void SetNewButPositions()
    {
        smoothTime = Random.Range(0.1f, 0.3f);
        // Both bounds are ints, so Unity's integer overload with an exclusive maximum is used, and
        // maxSpeed is always 1.
        maxSpeed = Random.Range(1, 2);
        float rotY = Random.Range(0, 360);
        newPos = Quaternion.Euler(0, rotY, 0) * new Vector3(Random.Range(0.1f, 0.7f), 0, 0);
        newPos += startPos;
    }
}
