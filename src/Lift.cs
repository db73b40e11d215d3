/*
 * A two-floor lift driven by the global "LiftButton" event. Each press plays the particles, shows
 * the button for the direction of travel and closes both doors. It then restarts a three-second
 * coroutine that pauses the particles, flips nowFloorNum, opens the arrival door and shows the
 * empty button. Floor 1 is the upper stop, because leaving it opens doorBottom on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LIft : MonoBehaviour
{
    public ParticleSystem Particles;
    public GameObject ButEmpty;
    public GameObject ButUp;
    public GameObject ButDown;

    public GameObject doorUp;
    public GameObject doorBottom;

    /// <summary>
    /// 1 means the upper floor and any other value the lower floor. A trip from 1 sets 0, and a
    /// trip from anything else sets 1.
    /// </summary>
    public int nowFloorNum = 1;

    void Awake()
    {
        Particles.Pause();
        EventManager.StartListening("LiftButton", LiftButton);
    }

    private void OnEnable()
    {
        // Re-enabling the object resets the visuals to the idle button, but nowFloorNum and the
        // door states are left as they were.
        Particles.Pause();
        showEmptyBut();
    }

    private void LiftButton()
    {
        StartLift();
    }

    private void StartLift()
    {
        Particles.Play();
        if (nowFloorNum == 1)
        {
            ButUp.SetActive(false);
            ButDown.SetActive(true);
            ButEmpty.SetActive(false);
        }
        else
        {
            ButUp.SetActive(true);
            ButDown.SetActive(false);
            ButEmpty.SetActive(false);
        }

        doorUp.SetActive(false);
        doorBottom.SetActive(false);


        // Only one arrival can be pending: a new press drops the previous countdown before
        // starting another.
        StopAllCoroutines();
        StartCoroutine(WaitSome());
    }

    /// <summary>
    /// Travel time is fixed at three seconds. nowFloorNum flips only when it ends, so a second
    /// press during travel reads the old floor and starts the same trip over.
    /// </summary>
    IEnumerator WaitSome()
    {
        yield return new WaitForSeconds(3);
        Particles.Pause();
        if (nowFloorNum == 1)
        {
            nowFloorNum = 0;
            doorBottom.SetActive(true);
            showEmptyBut();
        }
        else
        {
            nowFloorNum = 1;
            doorUp.SetActive(true);
            showEmptyBut();
        }
    }
    void showEmptyBut()
    {
        ButUp.SetActive(false);
        ButDown.SetActive(false);
        ButEmpty.SetActive(true);
    }
}
