/*
 * A base for harpoon-like hit objects with a two-phase launch. A valid hit (color 1, a new attack
 * id, not moving) calls DoSomeWhenHit. It centres the camera on the object, slows time, spawns an
 * aim cursor and starts targeting, during which Update steers TargetVector from the first or
 * second player's free target vector. After 0.3 s, EndSlowMo removes the cursor, sets ifMove,
 * calls the overridable StartMove and returns the camera to the player. From then on Update moves
 * the object along TargetVector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveGarpunBase : HitObject
{
    protected bool ifMove;
    protected bool ifTargeting;
    protected UnityEngine.Vector3 TargetVector;
    GameObject TargetCursorObj;
    public GameObject TargetCursor;
    float TargetAngle;

    public GameObject CatchEffect;

    private UnityEngine.Vector3 basePos;
    public float speed = 3f;
    public float speedMax = 10f;

    protected bool ifSecondPlayer;

    public float LastHitObject { get; set; }

    public void Start()
    {
        basePos = this.transform.position;
    }

    public virtual void Update()
    {
        if (ifTargeting)
        {
            if (!ifSecondPlayer)
            {
                MoveTargetCursor(GameManager.Instance.FreeTargetVector);
            }
            if (ifSecondPlayer)
            {
                MoveTargetCursor(GameManager.Instance.FreeTargetVector_2);
            }
        }

        if (!ifMove)
        {
            return;
        }
        this.transform.position += TargetVector * speed * UnityEngine.Time.deltaTime;
        // Speed grows by a factor of 1 + 2·dt per frame up to speedMax. At dt 0.02, 3 becomes
        // 3.12, and reaching 10 takes about 0.6 s. A speed of 0 stays 0.
        speed = UnityEngine.Mathf.Clamp(speed * (1.0f + 2.0f * UnityEngine.Time.deltaTime), 0.0f, speedMax);
    }

    public virtual void addForce(UnityEngine.Vector3 some)
    {

    }

    public void SetIfSecondPlayer(bool someIsSecond)
    {
        ifSecondPlayer = someIsSecond;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (ifMove)
        {
            return false;
        }

        if (someIntColor != 1)
        {
            return false;
        }

        if (LastHitObject != attackNum)
        {
            LastHitObject = attackNum;
        }
        else
        {
            return false;
        }
        DoSomeWhenHit();
        return true;
    }

    public virtual void DoSomeWhenHit()
    {
        // A live cursor means targeting is already under way, so repeat hits do not restart the
        // slow motion.
        if (TargetCursorObj != null)
        {
            return;
        }
        GameManager.Instance.Camera.RemoveAllCameraTargets();
        GameManager.Instance.Camera.AddCameraTarget(this.transform);
        ifTargeting = true;
        SoundManager.Instance.PlaySoundByName("snd_green_bow_activate", this.transform.position);
        GameManager.Instance.StartTimeSlow(0.3f, 0.2f);
        // The coroutine ends targeting and launches the object. The cursor must exist before the
        // next Update, which is why AddTargetCursor runs in the same call.
        StartCoroutine(EndSlowMo(0.3f));
        AddTargetCursor();
    }

    IEnumerator EndSlowMo(float someFloat)
    {
        yield return new WaitForSeconds(someFloat);
        ifTargeting = false;
        if (TargetCursorObj != null)
        {
            Destroy(TargetCursorObj);
        }
        ifMove = true;
        StartMove();
        SoundManager.Instance.PlaySoundByName("snd_green_bow_shot", this.transform.position);
        GameManager.Instance.Camera.RemoveCameraTarget(this.transform,0.5f);
        GameManager.Instance.Camera.AddCameraTarget(GameManager.Instance.Player.transform);
    }

    public virtual void StartMove()
    {
    }

    public virtual void AddTargetCursor()
    {
        // The aim defaults to +X until input arrives.
        TargetVector = new UnityEngine.Vector3(1.0f, 0.0f, 0.0f);
        TargetCursorObj = Instantiate(TargetCursor, new UnityEngine.Vector3(1.0f, 0.0f, 0.0f), new Quaternion(0f, 0f, 0f, 0f));
        // Parenting the cursor and zeroing its local position keep it on the object.
        TargetCursorObj.transform.parent = transform;
        TargetCursorObj.transform.localPosition = new Vector3(0,0,0);
        GameObject effectivehit = Instantiate(CatchEffect, transform.position, new Quaternion(0f, 0f, 0f, 0f));
    }

    public virtual void MoveTargetCursor(UnityEngine.Vector3 someVec)
    {
        // A zero input keeps the previous aim instead of resetting it to an angle of 0.
        if(someVec == Vector3.zero)
        {
            return;
        }
        TargetVector = someVec;
        TargetVector.y = 0.0f;
        // Vector3.Angle is unsigned (0 to 180), so negating it for z < 0 gives a signed angle. For
        // example, (0,0,-1) gives -90.
        TargetAngle = UnityEngine.Vector3.Angle(new UnityEngine.Vector3(1, 0, 0), TargetVector);
        if (TargetVector.z < 0)
        {
            TargetAngle = -TargetAngle;
        }
        TargetCursorObj.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        TargetCursorObj.transform.Rotate(90f, 0f, TargetAngle);
    }

    public virtual void DestroyMe()
    {

    }

    public virtual void RotateBullet(GameObject someGO)
    {
        float angleBullet = UnityEngine.Vector3.Angle(new UnityEngine.Vector3(1, 0, 0), TargetVector);
        if (TargetVector.z < 0)
        {
            angleBullet = -angleBullet;
        }
        someGO.transform.rotation = new Quaternion(0, 0, 0, 0);
        // The bullet art is turned an extra 90 degrees compared with the cursor.
        someGO.transform.Rotate(90f, 0f, angleBullet + 90f);
    }

    public virtual void BoomMe()
    {
        Destroy(gameObject);
    }
}
