/*
 * Wall spell that snaps to a 2.56 grid and drops its wallArt child from local z 30 toward the
 * base, speeding up as it falls. Awake makes it a trigger with its NavMeshObstacle off. When
 * BoomTimer expires it spawns Bomb and switches both, so the wall then blocks movement and
 * navigation. It stands for LiveTimer seconds and removes itself 0.1 seconds after that.
 */
using UnityEngine;
using System.Collections;

public class FallenWall : BaseMagic
{
    [Space(10)]
    public float BoomTimer = 0.7f;
    public float LiveTimer = 20f;
    public GameObject Bomb;
    public GameObject wallArt;
    public Collider coll;
    public UnityEngine.AI.NavMeshObstacle navMeshObst;
    bool ifBoom = false;
    bool ifEnd = false;
    // Use this for initialization
    private void Awake()
    {
        coll.isTrigger = true;
        navMeshObst.enabled = false;
    }
    void Start()
    {
        // Snaps to a 2.56 grid by rounding to the nearest cell; e.g. x 3.9 gives
        // Floor(5.18/2.56)=2, so x 5.12.
        transform.position = new Vector3(2.56f * Mathf.Floor((transform.position.x + 1.28f) / 2.56f), 0, 2.56f * Mathf.Floor((transform.position.z + 1.28f) / 2.56f));
        wallArt.transform.localPosition = new Vector3(0, 0, 30);
    }
    override public void Update()
    {
        if (!ifBoom)
        {
            BoomTimer -= Time.deltaTime;
            wallArt.transform.localPosition -= Vector3.forward * speed * Time.deltaTime;
            // Speed grows by about 5% per second, compounding every frame.
            speed *= 1 + 0.05f * Time.deltaTime;
            if (BoomTimer < 0)
            {
                // Pins the art at its resting offset instead of wherever the last frame's step
                // left it.
                wallArt.transform.localPosition = new Vector3(0, 0, 1.33f);
                ifBoom = true;
                Instantiate(Bomb, transform.position, transform.rotation);
                coll.isTrigger = false;
                navMeshObst.enabled = true;
            }
        }
        else 
        if (!ifEnd)
        {
            LiveTimer -= Time.deltaTime;
            if (LiveTimer < 0)
            {
                ifEnd = true;
                StartCoroutine(WaitForRemoveObj());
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
