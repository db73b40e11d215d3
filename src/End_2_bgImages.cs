/*
 * Reveals six background images one after another on a fixed schedule. Start hides every image in
 * bgImages and starts a timed coroutine. At each step that coroutine activates one image at zero
 * alpha and hands it to its own fade coroutine, which is driven by tweenCurve and speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class End_2_bgImages : MonoBehaviour
{

    public Image[] bgImages;
    public AnimationCurve tweenCurve;
     

    public float speed = 0.6f;


    private void Start()
    {
        // StartCoroutine runs only up to the first WaitForSeconds here, so the loop below still
        // hides the images before any is shown.
        StartCoroutine(WaitForImages());

        foreach(Image someImage in bgImages)
        {
            someImage.gameObject.SetActive(false);
        }

    }

   private IEnumerator WaitForImages()
    {
        yield return new WaitForSeconds(25);
        // Indexes 0 to 5 are read directly, so bgImages needs at least six entries; the first
        // image appears at 25 s and the last at 85 s (25+10+10+10+10+20).
        ShowNewImage(bgImages[0]);
        yield return new WaitForSeconds(10);
        ShowNewImage(bgImages[1]);
        yield return new WaitForSeconds(10);
        ShowNewImage(bgImages[2]);
        yield return new WaitForSeconds(10);
        ShowNewImage(bgImages[3]);
        yield return new WaitForSeconds(10);
        ShowNewImage(bgImages[4]);
        yield return new WaitForSeconds(20);
        ShowNewImage(bgImages[5]);
    }
    private void ShowNewImage(Image someImage)
    {
        someImage.gameObject.SetActive(true);
        someImage.color = new Color(1, 1, 1, 0);
        StartCoroutine(MoveThis(someImage));
    }

    public virtual IEnumerator MoveThis(Image someImage)
    {
        float i = 0.0f;
        while (i < 1.0)
        {
            someImage.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, tweenCurve.Evaluate(i)));
            yield return null;
            // At speed 0.6 a fade lasts about 1/0.6 ≈ 1.7 s, and the loop exits without sampling
            // the curve at 1.
            i += Time.deltaTime * speed;
        }

    }


}
