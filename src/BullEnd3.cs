/*
 * Scripts a timed bull charge in three phases driven from Update: a wait of StartMoveTimer
 * seconds, a run to the left lasting stopMoveTimer seconds, then a coroutine of explosions. During
 * the run, once HitPlayerTimer expires, the player is put into the death animation and slides left
 * at a speed that decays every frame, and the kill sound plays once. When the run stops, ifEnd
 * freezes Update and EffectAfterSome spawns three effects with sounds, reveals the abyss object
 * and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class BullEnd3 : MonoBehaviour
{
    public Animator m_Animator;
    public Animator player_Animator;
    public GameObject bull;
    public GameObject player;

    public GameObject effect;
    public GameObject effect2;
    public GameObject effect3;
    public GameObject abbys;

    public float speed = 1f;
    public float speedPlayer = 1f;
    
    public float StartMoveTimer = 1f;
    public float stopMoveTimer = 1f;
    public float HitPlayerTimer = 1f;
    /// <summary>
    /// Set when the run ends. From then on Update returns at once, so EffectAfterSome is started
    /// only once.
    /// </summary>
    bool ifEnd = false;

    bool ifMove = false;

    bool ifWasSound = false;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (ifEnd == true)
        {
            return;
        }

        if (ifMove == false)
        {
            StartMoveTimer -= Time.deltaTime;
            if (StartMoveTimer < 0)
            {
                ifMove = true;
                m_Animator.SetBool("ifRun", true);
            }

            return;
        }

        // This timer counts only after ifMove is set, so HitPlayerTimer is measured from the start
        // of the run, not from scene start.
        HitPlayerTimer -= Time.deltaTime;
        if (HitPlayerTimer < 0)
        {
            if (ifWasSound == false)
            {
                ifWasSound = true;
                SoundManager.Instance.PlaySoundByName("snd_BullKillUs",this.transform.position);
            }
            player_Animator.SetBool("ifDeath", true);
            player.transform.position += Vector3.left*(speedPlayer* Time.deltaTime);
            // The speed is multiplied by 0.95 every frame, so the decay depends on the frame rate.
            // After 20 frames, speedPlayer is about 0.36 of its starting value.
            speedPlayer *= 0.95f;
        }

        // The stop check comes before the move, so the bull does not move in the frame in which
        // the timer expires.
        stopMoveTimer -= Time.deltaTime;
        if (stopMoveTimer < 0)
        {
            ifEnd = true;
            m_Animator.SetBool("ifRun", false);
            StartCoroutine(EffectAfterSome());
            return;
        }

        bull.transform.position -= Vector3.right * (speed * Time.deltaTime);
    }

    /// <summary>
    /// After 2 s, 2.5 s and 2.7 s it spawns effect, then effect2 (showing abbys at the same
    /// moment), then effect3, each at the bull's current position with its own sound. The object is
    /// then destroyed 0.01 s later.
    /// </summary>
    IEnumerator EffectAfterSome()
    {
        yield return new WaitForSeconds(2f);
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion02",this.transform.position);
        Instantiate(effect, bull.transform.position, effect.transform.localRotation);
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlaySoundByName("snd_6thboss_explosion03",this.transform.position);
        Instantiate(effect2, bull.transform.position, effect2.transform.localRotation);
        abbys.SetActive(true);
        yield return  new WaitForSeconds(0.2f);
        SoundManager.Instance.PlaySoundByName("snd_floorBoom_end2_4",this.transform.position);
        Instantiate(effect3, bull.transform.position, effect3.transform.localRotation);
        Destroy(this.gameObject,0.01f);
        yield return 0;
    }
}
