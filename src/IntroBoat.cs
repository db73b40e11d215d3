/*
 * Slides the boat right each frame and, once its next step would pass finalPoint's x, calls
 * GoToHub one time.
 */
using UnityEngine;

public class IntroBoat : MonoBehaviour
{
    public Transform finalPoint;
    public float speed = 1;
    private bool ifFinish;
    public IntroController introController;

    public void StartMove()
    {

    }

    void Update()
    {
        Vector3 step = Vector3.right * (speed * Time.deltaTime);
        transform.position += step;
        // The boat keeps moving after finishing; ifFinish only stops repeat calls.
        if (finalPoint.position.x - (transform.position.x + step.x) < 0)
        {
            if (ifFinish) return;
            DoFinish();
        }
    }

    private void DoFinish()
    {
        ifFinish = true;
        introController.GoToHub();
    }
}
