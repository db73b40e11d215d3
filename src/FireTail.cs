/*
 * Fading fire trail that damages the player. Every 0.3 seconds it drops its box collider for a
 * frame and redraws RandomNum, so overlapping targets are entered again. In the last third of
 * removeTime it stops colliding, fades the sprite's alpha and is destroyed once the timer passes
 * zero.
 */
using UnityEngine;

public class FireTail : BaseMagic
{
    public float removeTime = 3f;
    BoxCollider boxCollider;
    float rundomNumTimer = 0.3f;
    float removeTimer;
    public SpriteRenderer spriteRenderer;
    bool ifEnding;
    // Use this for initialization
    void Start()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        removeTimer = removeTime;
    }
    override public void Update()
    {
        if (!ifEnding)
        {
            rundomNumTimer -= Time.deltaTime;
            if (rundomNumTimer < 0)
            {
                rundomNumTimer = 0.3f;
                RandomNum = Random.value;
                boxCollider.enabled = false;
            }
            else
            {
                boxCollider.enabled = true;
            }
        }
        else
        {
            boxCollider.enabled = false;
        }
        removeTimer -= Time.deltaTime;
        // With removeTime 3, fading starts once removeTimer drops below 1.
        if (removeTimer < removeTime / 3f)
        {
            ifEnding = true;
            // Lerping by deltaTime times 2 each frame eases the sprite toward transparent rather
            // than reaching it by a set time.
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(1, 1, 1, 0), Time.deltaTime * 2f);
        }
        if (removeTimer < 0)
        {
            DestroyObject(gameObject);
        }
    }
    
    override public void OnTriggerEnter(Collider collider)
    {
        if (ifEnding)
        {
            return;
        }
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthPlayer healthPlayerScript = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (healthPlayerScript != null)
        {
            if (healthPlayerScript.TakeDamageBg(Damage, RandomNum))
            {
                // A successful hit sets the timer to 1, so the next collider toggle comes after a
                // second instead of 0.3.
                rundomNumTimer = 1;
            }
        }
    }
}
