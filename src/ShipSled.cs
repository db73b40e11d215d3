/*
 * Lays a hazard that damages the player through TakeDamageBg for removeTime seconds. Every 0.3 s
 * it re-rolls RandomNum and disables its box collider for one frame, re-enabling it on the next,
 * so overlapping colliders can enter again with a new value. In the last third of its life it
 * fades and stops hitting; at zero it sets the animator's ifDestroy and is destroyed 0.5 s later.
 */
using System;
using UnityEngine;

/// <summary>
/// My abilite IceFoodTrack
/// </summary>
public class ShipSled : BaseMagic
{
    public float removeTime = 3f;

    private BoxCollider boxCollider;

    private float rundomNumTimer = 0.3f;

    private float removeTimer;

    public SpriteRenderer spriteRenderer;
    private bool ifDestroy;
    private bool ifEnding;

    //add animator
    public Animator animator;

    //start func
    private void Start()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = GetComponent<BoxCollider>();
        removeTimer = removeTime;
    }

    public override void Update()
    {
        if (ifDestroy == true)
            return;

        rundomNumTimer -= Time.deltaTime;
        if (rundomNumTimer < 0)
        {
            rundomNumTimer = 0.3f;
            RandomNum = UnityEngine.Random.value;
            // Off for this one frame only; the else branch turns it back on next frame.
            boxCollider.enabled = false;
        }
        else
            boxCollider.enabled = true;

        removeTimer -= Time.deltaTime;
        // With removeTime 3 the fade starts once fewer than 1 s remain.
        if (removeTimer < removeTime / 3)
        {
            ifEnding = true;
            // Lerping by 5·dt toward transparent each frame approaches zero alpha gradually.
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(1, 1, 1, 0), Time.deltaTime * 5);
        }
        if (removeTimer < 0)
        {
            // ifDestroy stops further Update work so the destroy runs once.
            ifDestroy = true;
            animator.SetBool("ifDestroy", true);
            Destroy(this.gameObject, 0.5f);
        }
    }

    /// <summary>
    /// Applyes damage
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        // No damage once the fade has begun.
        if (ifEnding == true)
            return;
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        HealthPlayer healthPl = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (healthPl != null) // если это игрок
        {
            if (healthPl.TakeDamageBg(Damage, RandomNum, false) == true)
            {
            }
            return;
        }
    }
}
