/*
 * A stone block on a 2.56-unit grid that a valid hit launches in one of four axis directions.
 * DoSomeWhenHit locks the stone, centres the camera, slows time and shows a cursor aimed away from
 * the player. Player input, snapped by Set4SideVector, turns the cursor for 0.3 s, and then
 * EndSlowMo launches the stone. Update slides it until a wall ray hits, stops it in the cell
 * before the wall and makes it usable again. While moving, it damages and pushes what it touches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoneGarpun : HitObject
{
    private UnityEngine.Vector3 basePos;
    private bool ifMove;
    
    private bool ifTargeting;
    /// <summary>
    /// This is true from launch until the first player hit or the wall stop.
    /// </summary>
    private bool ifHurt;

    /// <summary>
    /// The launch speed is restored here at each wall stop.
    /// </summary>
    private float speedBase;

    public float speed = 3f;
    public float speedKoef = 0.9f;
    public LayerMask CollisionWallMask;
    public LayerMask CollisionMask;
    public float pushPower = 3f;

    private UnityEngine.Vector3 TargetVector;
    GameObject TargetCursorObj;
    public GameObject TargetCursor;
    float TargetAngle;

    public GameObject CatchEffect;

    private bool ifSecondPlayer;

    public float LastHitObject { get; set; }
    public void Start()
    {
        speedBase = speed;
        basePos = this.transform.position;
        // Snaps x and z to the nearest 2.56 multiple; e.g. x = 3.9 gives Floor((3.9+1.28)/2.56) =
        // 2, so x = 5.12.
        transform.position = new Vector3(2.56f * Mathf.Floor((transform.position.x + 1.28f) / 2.56f), 0.0f, 2.56f * Mathf.Floor((transform.position.z + 1.28f) / 2.56f));
    }

    public void SetIfSecondPlayer(bool someIsSecond)
    {
        ifSecondPlayer = someIsSecond;
    }

    // Update is called once per frame
    void Update()
    {
        if (ifTargeting)
        {
            if (!ifSecondPlayer)
            {
                // The raw input is normalized and then snapped to one of four axis directions.
                MoveTargetCursor(Set4SideVector(GameManager.Instance.FreeTargetVector.normalized));
            }
            if (ifSecondPlayer)
            {
                MoveTargetCursor(Set4SideVector(GameManager.Instance.FreeTargetVector_2.normalized));
            }
        }

        if(!ifMove)
        {
            return;
        }
        Vector3 moveVector = TargetVector * speed * Time.deltaTime;
        // The ray reaches 1.3 units ahead however small the step is, so the stone stops before it
        // touches the wall.
        Vector3 wallpos = CheckWallInStep(moveVector.normalized * 1.3f);
        if (wallpos != Vector3.zero)
        {
            transform.position = wallpos - moveVector.normalized * 1.25f;


            // For example, a wall face hit at x = 11.52 moving +x gives 10.27, then
            // Floor(11.55/2.56) = 4, so x = 10.24, the cell next to the wall.
            transform.position = new Vector3(2.56f * Mathf.Floor((transform.position.x + 1.28f) / 2.56f), 0.0f, 2.56f * Mathf.Floor((transform.position.z + 1.28f) / 2.56f));

            ifMove = false;
            ifTargeting = false;
            ifUsable = true;
            ifHurt = false;
            speed = speedBase;
        }
        else
        {
            // Only x and z change, so y stays at the 0 set by snapping.
            this.transform.position += new UnityEngine.Vector3(moveVector.x, 0.0f, moveVector.z);
        }
    }

    private UnityEngine.Vector3 Set4SideVector(UnityEngine.Vector3 someVec)
    {
        UnityEngine.Vector3 returnVec  = someVec;
        // z wins when its size is at least 0.5; otherwise x is rounded and z is cleared. So
        // (0.6,0,0.8) gives (0,0,1) and (0.9,0,0.44) gives (1,0,0). A zero input stays zero, and
        // MoveTargetCursor ignores it.
        if(returnVec.z>=0.5f)
        {
            returnVec.z = 1.0f;
        }
        else if(returnVec.z<=-0.5f)
        {
            returnVec.z = -1.0f;
        }
        if (returnVec.z != 1.0f && returnVec.z != -1.0f)
        {
            if (returnVec.x > 0.5f)
            {
                returnVec.x = 1.0f;
            }
            else if (returnVec.x < -0.5f)
            {
                returnVec.x = -1.0f;
            }

            returnVec.z = 0.0f;
        }
        else
        {
            returnVec.x = 0.0f;
        }
        return returnVec;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (ifMove)
        {
            return false;
        }

        if (ifTargeting)
        {
            return false;
        }

        if (!ifUsable)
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

    public void DoSomeWhenHit()
    {
        if (TargetCursorObj != null)
        {
            return;
        }
        ifUsable = false;
        GameManager.Instance.Camera.RemoveAllCameraTargets();
        GameManager.Instance.Camera.AddCameraTarget(this.transform);
        ifTargeting = true;
        SoundManager.Instance.PlaySoundByName("snd_green_bow_activate", this.transform.position);
        GameManager.Instance.StartTimeSlow(0.3f, 0.2f);
        StartCoroutine(EndSlowMo(0.3f));
        AddTargetCursor();
        // Before any input, the aim is the snapped direction from the player to the stone.
        MoveTargetCursor(Set4SideVector((this.transform.position - GameManager.Instance.Player.transform.position).normalized));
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
        // ifUsable stays false until the wall stop. This blocks TakeDamage and lets OnTriggerEnter
        // act, since it returns while the stone is usable.
        ifHurt = true;
        SoundManager.Instance.PlaySoundByName("snd_green_bow_shot", this.transform.position);
        GameManager.Instance.Camera.RemoveCameraTarget(this.transform,0.5f);
        GameManager.Instance.Camera.AddCameraTarget(GameManager.Instance.Player.transform);
    }

    public void AddTargetCursor()
    {
        TargetVector = new UnityEngine.Vector3(1.0f, 0.0f, 0.0f);
        TargetCursorObj = Instantiate(TargetCursor, new UnityEngine.Vector3(1.0f, 0.0f, 0.0f), new Quaternion(0f, 0f, 0f, 0f));
        TargetCursorObj.transform.parent = transform;
        TargetCursorObj.transform.localPosition = new Vector3(0,0,0);
        GameObject effectivehit = Instantiate(CatchEffect, transform.position, new Quaternion(0f, 0f, 0f, 0f));
    }

    public void MoveTargetCursor(UnityEngine.Vector3 someVec)
    {
        if(someVec == Vector3.zero)
        {
            return;
        }
        TargetVector = someVec;
        TargetVector.y = 0.0f;
        TargetAngle = UnityEngine.Vector3.Angle(new UnityEngine.Vector3(1, 0, 0), TargetVector);
        if (TargetVector.z < 0)
        {
            TargetAngle = -TargetAngle;
        }
        TargetCursorObj.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        TargetCursorObj.transform.Rotate(90f, 0f, TargetAngle);
    }

    private UnityEngine.Vector3 CheckWallInStep(UnityEngine.Vector3 someVec)
    {
        someVec.y = 0.0f;
        UnityEngine.RaycastHit WallRaycastHit;
        // The ray is at least 0.85 long, or longer when the step is.
        float maxDist = 0.85f;
        if(someVec.magnitude>maxDist)
        {
            maxDist = someVec.magnitude;
        }
        if (UnityEngine.Physics.Raycast(transform.position+ UnityEngine.Vector3.up*0.2f, someVec, out WallRaycastHit, maxDist, CollisionWallMask.value))
        {
            return WallRaycastHit.point;
        }
        return UnityEngine.Vector3.zero;
    }
    public void OnTriggerEnter(Collider collider)
    {
        if (ifUsable)
        {
            return;
        }

        if (!ifMove)
        {
            return;
        }
        if (!ifHurt)
        {
            return;
        }
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }

        HealthPlayer healthPlayer = collider.gameObject.GetComponent<HealthPlayer>();
        if (healthPlayer != null)
        {
            // Clearing ifHurt limits the stone to one player hit per launch. Enemy hits leave it
            // set, so several enemies can be hit.
            ifHurt = false;
            healthPlayer.TakeDamage(20, UnityEngine.Random.value, 0.5f, -1);
            // Euler(0,90,0) turns the travel direction 90 degrees about y, so the push is
            // sideways: +x travel pushes toward -z. The push goes to GameManager.Instance.Player,
            // not to the collider's object.
            GameManager.Instance.Player.addImpulseFromEnemy(Quaternion.Euler(0, 90, 0) * TargetVector.normalized * pushPower, UnityEngine.Random.value);
            return;
        }

        HealthEnemy healthEnemy = (HealthEnemy)(collider.gameObject.GetComponent(typeof(HealthEnemy)));
        if (healthEnemy != null)
        {
            if (healthEnemy.TakeDamage(20, UnityEngine.Random.value, 0.5f, -1))
            {
                EnemyControllerBase enemy = collider.gameObject.GetComponent<EnemyControllerBase>();
                // The enemy push is scaled by 0.0125, so the default pushPower of 3 gives 0.0375.
                enemy.addImpulseFromEnemy(Quaternion.Euler(0, 90, 0) * TargetVector.normalized * pushPower * 0.0125f, UnityEngine.Random.value, 0.0f);
            }
            return;
        }
    }


}
