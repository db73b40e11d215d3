/*
 * A one-shot zone: the first collider on a masked layer starts a long camera glitch of glitchTime
 * seconds.
 */
using UnityEngine;

public class GlitchZone : MonoBehaviour
{
    public LayerMask CollisionMask;
    public float glitchTime = 2.0f;
	public bool ifUsed;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
            return;

        // Layer check, for example layer 8 tests bit 256 of the mask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        ifUsed = true;
        GameManager.Instance.Camera.StartLongGlitch(glitchTime);
    }
}
