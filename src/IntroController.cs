/*
 * Runs the intro sequence: fades in two quote texts, then cuts to the kitchen scene, then the
 * boat, then shows a portal. Each stage starts a camera fade and a coroutine whose wait lets the
 * fade cover the cut before targets, music and scene objects swap. Start triggers the first stage,
 * and GoToBoat and GoToHub are the public entry points for the later two. IntroKitchenScript calls
 * GoToBoat when the kitchen conversation ends. While the kitchen is shown, Update repeats a
 * cooking sound.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

public class IntroController : MonoBehaviour
{
    public Text introText1;
    public Text introText2;

    public GameObject introKitchen;
    public ConversationTrigger introKitchen_trigger;

    public GameObject introBoat;
    public IntroBoat boat;

    public ProCamera2D camera2d;

    public Transform p1;
    public Transform p2;
    public Transform p3;

    public GameObject portal;

    private void Start()
    {
        SoundManager.Instance.StopBackgroundMusic();

        camera2d.DoFadeOut(1.5f);
        camera2d.RemoveAllCameraTargets();
        camera2d.AddCameraTarget(p1);

        introKitchen.SetActive(false);
        introBoat.SetActive(false);

        StartCoroutine(QuoteTimer());

        introText1.color = new Color(1, 1, 1, 0);
        introText2.color = new Color(1, 1, 1, 0);
    }

    IEnumerator QuoteTimer()
    {
        var someTime = 0f;
       
        
        // Alpha rises by frame time until it reaches 1, so the texts fade in over about one second
        // whatever the frame rate.
        while (someTime < 1)
        {
            someTime += Time.deltaTime;
            introText1.color = new Color(1, 1, 1, someTime);
            introText2.color = new Color(1, 1, 1, someTime);
            yield return 0;
        }

        yield return new WaitForSeconds(5);
        GoToIntroKitchen();
    }

    void GoToIntroKitchen()
    {
        camera2d.DoFadeIn(2, 1.5f);
        StartCoroutine(Timer2());
    }

    IEnumerator Timer2()
    {
        introText1.CrossFadeColor(Color.black, 1.5f, true, false);
        introText2.CrossFadeColor(Color.black, 1.5f, true, false);

        // Waits past the 1.5 second fade so the camera cut and scene swap happen while hidden.
        yield return new WaitForSeconds(1.8f);

        SoundManager.Instance.PlayIntroKitchen();
        SoundManager.Instance.PlaySoundByName("snd_coock", transform.position);

        camera2d.RemoveAllCameraTargets();
        camera2d.TeleportCameraToPosition(p2.position);
        camera2d.AddCameraTarget(p2);

        introKitchen.SetActive(true);
        introBoat.SetActive(false);

        introText1.gameObject.SetActive(false);
        introText2.gameObject.SetActive(false);

        // Starts the Update loop that repeats the cooking sound; GoToBoat clears it.
        ifCook = true;

        yield return new WaitForSeconds(3);

        // Starts the kitchen conversation three seconds after the cut.
        introKitchen_trigger.OnUse();


    }

    bool ifCook;
    float cookTimer = 4.5f;
    private void Update()
    {
        if (!ifCook) return;

        // Counts down from 4.5 and restarts there after each sound, so the first repeat plays 4.5
        // seconds after the one played on entering the kitchen.
        cookTimer -= Time.deltaTime;

        if(cookTimer <= 0)
        {
            cookTimer = 4.5f;

            SoundManager.Instance.PlaySoundByName("snd_coock", transform.position);
        }
    }

    public void GoToBoat()
    {
        ifCook = false;

        camera2d.DoFadeIn(2, 1.5f);
        StartCoroutine(Timer3());
    }

    IEnumerator Timer3()
    {
        // Waits out the two-second fade before swapping to the boat.
        yield return new WaitForSeconds(2);

        camera2d.ZoomFast(4);
        SoundManager.Instance.PlayIntroBoat();

        camera2d.RemoveAllCameraTargets();
        camera2d.AddCameraTarget(p3);

        introKitchen.SetActive(false);
        introBoat.SetActive(true);

        boat.StartMove();
    }

    public void GoToHub()
    {
        camera2d.DoFadeIn(2, 1.5f);
        StartCoroutine(TimerEnd());
    }

    IEnumerator TimerEnd()
    {
        yield return new WaitForSeconds(2);
        portal.SetActive(true);
    }
}
