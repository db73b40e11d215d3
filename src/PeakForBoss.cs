/*
 * A spike trap driven from outside through UseIt. Turning it on sets the animator's ifOpen flag
 * and starts a timeToStayON countdown, after which Update turns it off again. The BoxCollider is
 * enabled only by DoSomeAnimaEvent, which ignores its string, and is disabled each time the trap
 * turns off. Objects on CollisionMask layers that have a ShahmatController receive
 * DoPeakHit(Damage).
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class PeakForBoss : MonoBehaviour
{
    public Animator anima;
    private bool ifOn;
    public float timeToStayON = 1.0f;
    private float stayONTimer;

    public LayerMask CollisionMask;
    public int Damage;
    BoxCollider boxCollider;
    private float RandomNum;
    public GameObject HitEffect;

    public void UseIt(bool someIfOn)
    {
        if(someIfOn)
        {
            stayONTimer = timeToStayON;
        }
        ifOn = someIfOn;
        anima.SetBool("ifOpen", ifOn);
        if(!ifOn)
        {
            boxCollider.enabled = ifOn;
        }
    }

    private void Update()
    {
        if(ifOn)
        {
            stayONTimer -= UnityEngine.Time.deltaTime;
            if(stayONTimer<0.0f)
            {
                stayONTimer = timeToStayON;
                UseIt(false);
            }
        }
    }

    public void DoSomeAnimaEvent(string someStr)
    {
        boxCollider.enabled = true;
    }

    void Awake()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = this.GetComponent<BoxCollider>();
        // The animator is advanced 0.5 s before ifOn (false by default) is applied, so the trap
        // starts closed with its collider disabled.
        anima.Update(0.5f);
        UseIt(ifOn);
    }


    public void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }
        ShahmatController shahmatController = (ShahmatController)(collider.gameObject.GetComponent(typeof(ShahmatController)));
        if (shahmatController != null)
        {
            shahmatController.DoPeakHit(Damage);
        }
    }
}
