/*
 * A white-tinted afterimage sprite whose alpha fades toward zero each physics step.
 */
using UnityEngine;

public class PostImage : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public float floatAlpha;
	public int speed = 1;

	 void Awake () {
		if (floatAlpha > 0f) {
			SetAlpha(floatAlpha);
		}
	
	}
	
	public void SetAlpha(float someAlpha){


		spriteRenderer.color = new Color(1f, 1f, 1f, someAlpha);
	}
	
	void FixedUpdate () {

		// Fades exponentially: at a 0.02 s step and speed 1, each step keeps 98% of the alpha.
		spriteRenderer.color = new Color(1f, 1f, 1f, Mathf.Lerp(spriteRenderer.color.a, 0f, Time.deltaTime*speed));
	}
}
