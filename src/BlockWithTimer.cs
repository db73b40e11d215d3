/*
 * Stationary bomb block. It ignores the player's capsule, counts BoomTimer down, spawns Bomb at
 * ground height once and then removes itself 0.1 seconds later. It takes no velocity and does not
 * react to triggers.
 */
using UnityEngine;
using System.Collections;

public class BlockWithTimer : BaseMagic
{
    [Space(10)]
    public float BoomTimer;
    public GameObject Bomb;
    bool ifBoom = false;
    // Use this for initialization
    void Start()
    {
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<BoxCollider>());
    }
    override public void Update()
    {
        if (ifBoom)
        {
            StartCoroutine(WaitForRemoveObj());
        }
        else
        {
            BoomTimer -= Time.deltaTime;
            if (BoomTimer < 0)
            {
                ifBoom = true;
                Vector3 newPos = transform.position;
                // Y is forced to 0 so Bomb spawns on the ground plane whatever the block's height.
                newPos.y = 0;
                Instantiate(Bomb, newPos, transform.rotation);

            }
        }
    }

    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }
    override public void setVelosity(Vector3 someVec)
    {

    }
    override public void OnTriggerEnter(Collider collider)
    {

    }
}
