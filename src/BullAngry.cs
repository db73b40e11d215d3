/*
 * Until moveFlag is active in the hierarchy, Update does nothing. From then on, each frame the
 * bull plays its run animation and moves right, the trigger zoom target is set to 1, and the
 * object is destroyed after turnOfTimer seconds.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class BullAngry : MonoBehaviour
{
    public Animator m_Animator;
    public GameObject bull;
    public GameObject camera1;
    public ProCamera2DTriggerZoom zoomObj;

    public GameObject moveFlag;

    public float speed = 1f;

    bool ifEnd = false;

    float turnOfTimer = 1f;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (moveFlag.activeInHierarchy)
        {
            ifEnd = true;

            // The countdown runs only while the flag is active, so with the default of 1 the bull
            // runs for about one second after the flag appears.
            turnOfTimer -= Time.deltaTime;
            zoomObj.TargetZoom = 1;

            if (turnOfTimer < 0)
            {
                Destroy(this.gameObject);
                return;
            }

            m_Animator.SetBool("ifRun", true);
            // This move is not scaled by deltaTime, so speed is in units per frame and the
            // distance covered depends on the frame rate.
            bull.transform.position += Vector3.right * speed;
        }
    }
}
