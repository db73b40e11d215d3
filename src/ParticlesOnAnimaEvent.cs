/*
 * Spawns a copy of effect at effectPos, keeping the prefab's own rotation, whenever AddParticles
 * is invoked by name.
 */
using UnityEngine;

public class ParticlesOnAnimaEvent : MonoBehaviour
{

    public GameObject effect;
    public Transform effectPos;

    private void AddParticles()
    {
        Instantiate(effect, effectPos.position, effect.transform.rotation);
    }

}
