/*
 * A key pickup. When a collider on a CollisionMask layer enters its trigger, it plays a sound,
 * adds keyColor to the GameManager's keys, spawns pickEffect if one is set and destroys itself, so
 * it is collected once.
 */
using UnityEngine;

public class KeyForDoor : MonoBehaviour
{
    public LayerMask CollisionMask;
    public GameObject pickEffect;
    public int keyColor;

    public void Awake()
    {
    }

    public void Start()
    {

    }

    private void PickUp()
    {
        SoundManager.Instance.PlaySoundByName("snd_ggGetCoin", this.transform.position);
        
        GameManager.Instance.AddKey(keyColor);

        if (pickEffect!=null)
        {
            Instantiate(pickEffect, this.transform.position, this.transform.rotation);
        }
        Destroy(this.gameObject);
    }

    void OnTriggerEnter(Collider coll)
    {
        if ((CollisionMask.value & (1 << coll.gameObject.layer)) == 0) { return; }

        PickUp();
    }
}
