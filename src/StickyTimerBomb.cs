/*
 * Sticks a timed bomb to the first collider on CollisionMask it touches within 0.1 s of Start, or
 * leaves it where it is. Start plays a sound chosen by colorNum 0, 1 or 2, none for other values,
 * and starts the coroutine that ends sticking. When BoomTimer runs out it spawns the Bomb prefab
 * at its position with y set to 0, then removes itself.
 */
using UnityEngine;

/// <summary>
/// bomb that steaks
/// </summary>
public class StickyTimerBomb : BaseMagic
{
    [Space(10)]
    public float BoomTimer;
    private bool ifBoom = false;
    public GameObject Bomb;

    private bool ifSteak = false;

    //Start func
    private void Start()
    {
        if (colorNum == 2)
        {
            SoundManager.Instance.PlaySoundByName("snd_BXX", gameObject.transform.position);
        }

        if (colorNum == 0)
        {
            SoundManager.Instance.PlaySoundByName("snd_XBB", gameObject.transform.position);
        }

        if (colorNum == 1)
        {
            SoundManager.Instance.PlaySoundByName("snd_XBY", gameObject.transform.position);
        }

        StartCoroutine(DisableSteak()); //after some time disable steak
    }

    /// <summary>
    /// after some time disables steak to other objects
    /// </summary>
    private System.Collections.IEnumerator DisableSteak()
    {
        yield return new WaitForSeconds(0.1f);
        // After 0.1 s sticking ends even without a hit, and the collider is turned off.
        ifSteak = true;
        gameObject.GetComponent<Collider>().enabled = false;
    }


    public override void Update()
    {
        if (ifBoom == true)
        {
            // Runs on every frame after the blast, so several removal coroutines may start; the
            // first to finish destroys the object.
            StartCoroutine(WaitForRemoveObj());
            return;
        }
        BoomTimer -= Time.deltaTime;
        if (BoomTimer < 0)
        {
            ifBoom = true;
            Vector3 placing = transform.position;
            // y 0 puts the spawned Bomb on the ground plane even when stuck to a raised object.
            placing.y = 0;
            Instantiate(Bomb, placing, transform.rotation);
        }
    }

    /// <summary>
    /// wait some time after boom
    /// </summary>
    private System.Collections.IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }
    public override void setVelosity(Vector3 someVec)
    {
        // Unlike the other spells this does not store velosity; it only offsets position by
        // someVec as given.
        transform.position += someVec * 1f;
    }

    /// <summary>
    /// Stiks to the hit object
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        if (ifSteak == true)
            return;
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) // self hit defence
            return;

        ifSteak = true;
        transform.SetParent(collider.transform);
        // Parenting at the local origin makes the bomb follow the hit object's movement.
        transform.localPosition = Vector3.zero;

        GetComponent<Collider>().enabled = false;
            return;
    }
}
