/*
 * Shows a door barrier as two sprites that fade in when the door closes and fade out when it
 * opens. Two particle systems loop only while it is closed. When a fade reaches zero alpha, Reboot
 * hides the object, and trigger entries are ignored.
 */
using UnityEngine;

public class DoorZone : DoorBase
{
    public ParticleSystem part1;
    public ParticleSystem part2;
    public SpriteRenderer sprite1;
    public SpriteRenderer sprite2;

    private bool ifDoFade;

    private float fadeSpeed = 0.02f;

    public override void Awake ()
    {
        sprite1.color = new Color ( 1, 1, 1, 0 );
        sprite2.color = new Color ( 1, 1, 1, 0 );
        gameObject.SetActive ( !ifDoorOpened );
    }

    public override void openDoor ( bool someBool, bool someNow = true )
    {
        // A call with the current state does nothing, so a running fade is not restarted.
        if ( ifDoorOpened == someBool ) { return; }

        base.openDoor ( someBool, true );

        part1.loop = !ifDoorOpened;
        part2.loop = !ifDoorOpened;

        if ( ifDoorOpened )
        {
            ifDoFade = true;
            fadeSpeed = -0.02f;
        }
        else
        {
            ifDoFade = true;
            fadeSpeed = 0.02f;
            // The object must be active before fading in, since Update only runs on active
            // objects.
            gameObject.SetActive ( !ifDoorOpened );
        }

    }

    public override void OnTriggerEnter ( Collider collider )
    {
        return;
    }

    void Update ()
    {
        if ( ifDoFade )
        {
            if ( sprite1.color.a >= 0 )
            {
                // Alpha moves 0.02 per frame, so a full fade takes 50 frames. Clamping makes the
                // exact 0 and 1 checks below reachable.
                float newA = Mathf.Clamp ( sprite1.color.a + fadeSpeed, 0, 1 );
                sprite1.color = new Color ( 1, 1, 1, newA );
                sprite2.color = new Color ( 1, 1, 1, newA );
                if (newA == 0 || newA == 1 )
                {
                    ifDoFade = false;
                    if (newA == 0 )
                    {
                        Reboot();
                    }
                }
            }
        }
    }

    public void Reboot()
    {
        sprite1.color = new Color ( 1, 1, 1, 0 );
        sprite2.color = new Color ( 1, 1, 1, 0 );
        ifDoFade = false;
        gameObject.SetActive ( false );
    }
}
