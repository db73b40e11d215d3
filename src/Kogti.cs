/*
 * Flies a claw out, stops it, then sends it back to a player. SetVelosityAndRotate aims it from
 * the first or second player's target vector. In the outward phase (forvardMove -1) it slows until
 * beforeMoveTimer expires; in the return phase it accelerates backSpeed and re-steers toward a
 * player every frame. A FixedUpdate raycast pins it at a wall on the way out or ends it on the way
 * back. Ending stops particle emission, fades sprite1 and destroys the object a second later;
 * GameManager's IfRealWorld destroys it at once.
 */
using System;
using UnityEngine;

/// <summary>
/// My abilite claws
/// </summary>
public class Kogti : BaseMagic
{
    public float lifeTime = 1f;
    public float beforeMoveTimer = 0.5f;
    private bool ifCanMove = true;
    /// <summary>
    /// Also multiplies the facing vector in DoRotate, so outward the sprites face against travel
    /// and on the return they face along it.
    /// </summary>
    private int forvardMove = -1; // -1 - forvard, 1 - back

    private float fadeSpeed = -2f;

    public Sprite[] sprites;
    public SpriteRenderer[] spriteRen;


    public GameObject preHitKogti;

    public bool ifSecondPlayer { get; set; } = false;


    private float TargetAngle;

    public void SetVelosityAndRotate(Vector3 someVec, float someAngle)
    {
        Vector3 velosity;


        // The second player's claw aims along TargetVector_2; the 3.5 scale is lost when
        // setVelosity normalizes.
        if (ifSecondPlayer == false)
            velosity = Quaternion.Euler(0, someAngle, 0) * GameManager.Instance.TargetVector * 3.5f;
        else
            velosity = Quaternion.Euler(0, someAngle, 0) * GameManager.Instance.TargetVector_2 * 3.5f;

        setVelosity(velosity);
    }

    private bool ifEnd = false;

    public ParticleSystem[] particles;

    public SpriteRenderer sprite1;

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;

        TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), velosity);

        // false keeps the velosity just set and only updates rotation and sprites.
        DoRotate(false);
    }

    public float backSpeed = 1f;
    public int DamageBack = 1;
    public float ShockTimeBack = 1f;

    public override void Update()
    {
        if (GameManager.Instance.IfRealWorld == true)
        {
            Destroy(this.gameObject);
            return;
        }

        if (ifEnd == true)
        {
            if (sprite1.color.a > 0)
            {
                // Alpha falls 2 per second, so a fully opaque sprite is gone in 0.5 s, before the
                // 1 s delayed destroy.
                var alpha = Mathf.Clamp(sprite1.color.a + fadeSpeed * Time.deltaTime, 0, 1f);
                sprite1.color = new Color(1, 1, 1, alpha);
            }
            return;
        }

        if (forvardMove == -1)
        {
            beforeMoveTimer -= Time.deltaTime;
            // Speed shrinks by a factor of 1 - 6·dt each frame, e.g. 12% per frame at dt 0.02.
            speed *= 1 - Time.deltaTime * 6;

            if (beforeMoveTimer < 0)
            {
                forvardMove = 1;
                // Re-rolled at the turn, so hits on the return pass a different RandomNum to
                // TakeDamage than outward hits.
                RandomNum = UnityEngine.Random.value;
                SoundManager.Instance.PlaySoundByName("snd_XXB_move", gameObject.transform.position);
            }
            // A claw pinned at a wall still runs its timer and still turns back.
            if (ifCanMove == false)
                return;
            transform.position += velosity * speed * Time.deltaTime;
        }
        else
        {
            // Growth factor 1 + 3·dt per frame; DoRotate re-aims velosity at the target player
            // before each step.
            backSpeed *= 1 + Time.deltaTime * 3;
            var TargetVector = DoRotate();
            transform.position += velosity * backSpeed * Time.deltaTime;

            // Ends the claw once backSpeed passes 60 even if it never reached a player.
            if (backSpeed > 60)
            {
                DestroyAfterSomeTime();
                return;
            }

            // Restored so a claw pinned on the way out can hit and wall-check again while
            // returning.
            ifCanMove = true;
            if (TargetVector.magnitude < 0.2f)
            {
                DestroyAfterSomeTime();
                return;
            }
        }
    }

    private void DestroyAfterSomeTime()
    {
        ifEnd = true;
        ifCanMove = false;
        foreach (ParticleSystem parti in particles)
        {
            var emi = parti.emission;
            emi.enabled = false;
        }
        Destroy(this.gameObject, 1f);
    }

    /// <summary>
    /// In coop, someBool true (return phase) aims at Player when ifSecondPlayer is set and at
    /// Player_2 otherwise; someBool false picks the other way round, and only true overwrites
    /// velosity.
    /// </summary>
    private Vector3 DoRotate(bool someBool = true)
    {
        Vector3 TargetVector;
        if (GameManager.Instance.ifCoopMode)
        {
            if (someBool == true)
            {
                if (ifSecondPlayer == true)
                {
                    TargetVector = GameManager.Instance.Player.transform.position - transform.position;
                }
                else
                {
                    TargetVector = GameManager.Instance.Player_2.transform.position - transform.position;
                }
            }
            else
            {
                if (ifSecondPlayer == false)
                {
                    TargetVector = GameManager.Instance.Player.transform.position - transform.position;
                }
                else
                {
                    TargetVector = GameManager.Instance.Player_2.transform.position - transform.position;
                }
            }
        }
        else
        {
            TargetVector = GameManager.Instance.Player.transform.position - transform.position;
        }

        if (someBool == true)
        {
            velosity = TargetVector.normalized;
        }

        Vector3 velosityCopy = velosity;
        velosityCopy *= forvardMove;

        TargetAngle = Vector3.Angle(new Vector3(0, 0, 1), velosityCopy);
        // TargetAngle 0..180 maps to frames 0..8, so sprites needs nine entries, e.g. 45 degrees
        // gives (int)44 / 20 = 2.
        int spriteFrame = (int)(TargetAngle - 1) / 20;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        // The sign of x picks 90 + or 90 - the angle, because Vector3.Angle alone cannot tell left
        // from right.
        transform.Rotate(0, velosityCopy.x > 0 ? 90 + TargetAngle : 90 - TargetAngle, 0);

        foreach (SpriteRenderer spRend in spriteRen)
        {
            spRend.transform.rotation = new Quaternion(0, 0, 0, 0);

            spRend.transform.Rotate(90, velosityCopy.x > 0 ? -90 - TargetAngle : -90 + TargetAngle, 0);
            spRend.sprite = sprites[spriteFrame];
            // Sprites are mirrored when facing negative x, matching the mirrored Y turn above.
            spRend.flipX = (velosityCopy.x < 0) ? true : false;
        }
        return TargetVector;
    }

    private void FixedUpdate()
    {
        if (ifCanMove == false)
            return;

        if (ifEnd == true)
            return;

        // velosity is unit length, so the ray reaches 0.4 units ahead from 0.2 above the claw.
        Vector3 hitVec = CheckWallInStep_normal(velosity * 0.4f);
        if (hitVec != Vector3.zero)
        {
            if (forvardMove == -1)
            {
                // On the way out the claw is set 0.35 back from the wall hit and stops moving; on
                // the return a wall ends it.
                transform.position = hitVec - velosity * 0.35f;
                ifCanMove = false;
            }
            else
                DestroyAfterSomeTime();
        }
    }

    public Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, someVec.magnitude, CollisionWallMask.value))
        {
            return hit.point;
        }
        // Vector3.zero means no wall was found within someVec's length.
        return Vector3.zero;
    }

    /// <summary>
    /// Applyes damage to enemy
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        // No hits while pinned at a wall or after ending.
        if (ifCanMove == false)
            return;
        if (((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)) //self hit defence
            return;

        HealthEnemy healthEn = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEn != null) // если это враг
        {
            // Outward hits use Damage and ShockTime, return hits use DamageBack and ShockTimeBack.
            if (forvardMove == -1)
                healthEn.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false);
            else
                healthEn.TakeDamage(DamageBack, RandomNum, ShockTimeBack, colorNum, false);
            return;
        }

    }
}
