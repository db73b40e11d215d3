/*
 * Drifts a fog object to the right every frame. After a 4 s delay it also flickers two sprite
 * renderers between opaque white and fully transparent white with a glitch sound, and leaves them
 * hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class End_4_script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer spriteRenderer2;
    public float speed = 0.4f;
    public GameObject fog;
    private void Start()
    {
        StartCoroutine(Flicker(Color.white, new Color(1,1,1,0)));
    }

    private void Update()
    {
        // Scaled by deltaTime, so at speed 0.4 the fog moves 0.4 world units per second along +x,
        // with no stopping point.
        fog.transform.position += Vector3.right*speed*Time.deltaTime;
    }


    IEnumerator Flicker(Color colorOn, Color colorOff)
    {
        yield return new WaitForSeconds(4); 
        // The chained assignment gives both renderers the same color on every step.
        spriteRenderer2.color = spriteRenderer.color = colorOff;
        SoundManager.Instance.PlaySoundByName("glitch_tv1", transform.position);
       yield return new WaitForSeconds(0.05f);
        spriteRenderer2.color = spriteRenderer.color = colorOn;
        yield return new WaitForSeconds(0.1f);
        spriteRenderer2.color = spriteRenderer.color = colorOff;
        yield return new WaitForSeconds(0.1f);
        spriteRenderer2.color = spriteRenderer.color = colorOn;
        yield return new WaitForSeconds(0.1f);
        spriteRenderer2.color = spriteRenderer.color = colorOff;
        yield return new WaitForSeconds(0.15f);
        spriteRenderer2.color = spriteRenderer.color = colorOn;
        yield return new WaitForSeconds(0.17f);
        spriteRenderer2.color = spriteRenderer.color = colorOff;
        yield return new WaitForSeconds(0.1f);
        spriteRenderer2.color = spriteRenderer.color = colorOn;
        yield return new WaitForSeconds(0.1f);
        // After this step both sprites stay transparent; the flicker after the 4 s wait lasts 0.87
        // s in total.
        spriteRenderer2.color = spriteRenderer.color = colorOff;
    }
}
