using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Slides this object from where it starts to the world origin, then waits pauseTime and opens the
/// mind conversation.
/// </summary>
public class End_1_script : MonoBehaviour
{

    public AnimationCurve tweenCurve;

    public float speed = 1f;
    public float pauseTime = 2f;
    public ConversationTrigger mindTrigger;


    private Vector3 lastPos;

    private void Start()
    {
        lastPos = transform.position;
        StartCoroutine(MoveThis());
    }

    public virtual IEnumerator MoveThis()
    {
        float i = 0.0f;
        while (i < 1.0)
        {
            // The curve is sampled with i in [0,1), then once at 1 after the loop; a curve that
            // does not reach 1 at its end leaves the object short of the origin.
            transform.position = Vector3.Lerp(lastPos, Vector3.zero, tweenCurve.Evaluate(i));
            yield return null;
            // Advancing after the yield means the first frame is drawn at i = 0. With speed 1 the
            // slide takes about one second, with speed 0.5 about two.
            i += Time.deltaTime * speed;
        }
        transform.position = Vector3.Lerp(lastPos, Vector3.zero, tweenCurve.Evaluate(1));
        // The dialogue only starts once the slide is done, so the pause is counted from arrival
        // and not from Start.
        StartCoroutine(StartDialoge());

    }

    private IEnumerator StartDialoge()
    {
        yield return new WaitForSeconds(pauseTime);
        SoundManager.Instance.StopBackgroundMusic();
        GameManager.Instance.SetAch_achive_alone_1();
        mindTrigger.OnUse();
    }
}
