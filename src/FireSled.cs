/*
 * Fire trail effect: ChangeSize sets every child particle box to the given height. When lifeTime
 * runs out, the LavaZone hit zone and particle emission switch off, and the object is removed 3
 * seconds later.
 */
using UnityEngine;

public class FireSled : MonoBehaviour
{
    ParticleSystem[] someParticles;
    bool ifEnd = false;
    public float lifeTime = 1;
    public void ChangeSize(float someSize)
    {
        
        // Caches the particle list that is used when emission stops, so ChangeSize must run before
        // lifeTime ends.
        someParticles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particlesys in someParticles)
        {
            ParticleSystem.ShapeModule curShape = particlesys.shape;
            curShape.box = new Vector3(1.44f, someSize, 1);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (ifEnd)
        {
            lifeTime = lifeTime - Time.deltaTime;
            if (lifeTime < 0)
            {
                Destroy(gameObject);
            }
            return;
        }
        lifeTime = lifeTime - Time.deltaTime;
        if (lifeTime < 0)
        {
            ifEnd = true;
            lifeTime = 3;
            GetComponent<LavaZone>().ifEnableHitZone = false;
            foreach (ParticleSystem particlesys in someParticles)
            {
                ParticleSystem.EmissionModule curEmision = particlesys.emission;
                curEmision.enabled = false;
            }
        }
    }
}
