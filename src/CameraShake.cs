/*
 * Shakes the object vertically: each frame it moves by ShakeY and flips the sign, and the offset
 * shrinks by ShakeYSpeed every second frame.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    private float ShakeY = 0.8f;
    private float ShakeYSpeed = 0.8f;
    public void setShake(float someY){
        ShakeY = someY;
    }
    void Update(){
        Vector2 shakePos = new Vector2 (0, ShakeY);
        if (ShakeY < 0) ShakeY *= ShakeYSpeed;
        // Traced with the defaults: the object moves +0.8, -0.8, +0.64, -0.64, +0.512, and so on.
        // Each pair cancels out, so the object settles back where it began.
        ShakeY = -ShakeY;
        transform.Translate(shakePos, Space.Self);
    }
}
