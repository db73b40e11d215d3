/*
 * Uses the same phase timers as BullEnd3, but everything happens when the run begins. As soon as
 * StartMoveTimer runs out, the bull starts running left, the kill and strafe sounds play, the
 * player object is hidden, and playerONTrigger and the dash effect are shown. When stopMoveTimer
 * runs out, Update stops for good and one effect with a sound follows 2 s later before the object
 * is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class BullEnd4 : MonoBehaviour
{
    public Animator m_Animator;
    public Animator player_Animator;
    public GameObject bull;
    public GameObject player;
    public GameObject playerONTrigger;
    public GameObject dashEff;
    public GameObject effect;

    public float speed = 1f;
    public float speedPlayer = 1f;
    
    public float StartMoveTimer = 1f;
    public float stopMoveTimer = 1f;
    public float HitPlayerTimer = 1f;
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
                SoundManager.Instance.PlaySoundByName("snd_BullKillUs",this.transform.position);
                SoundManager.Instance.PlaySoundByName("Hero_strafe",this.transform.position);
                // The player is swapped for playerONTrigger in the same frame the run animation
                // starts, before the bull has moved.
                player.SetActive(false);
                playerONTrigger.SetActive(true);
                dashEff.SetActive(true);
                
            }

            return;
        }

        HitPlayerTimer -= Time.deltaTime;
        if (HitPlayerTimer < 0)
        {
            if (ifWasSound == false)
            {
                ifWasSound = true;
            }
        }

        // stopMoveTimer starts counting only after the run begins, so the run lasts stopMoveTimer
        // seconds after the StartMoveTimer wait.
        stopMoveTimer -= Time.deltaTime;
        if (stopMoveTimer < 0)
        {
            ifEnd = true;
            m_Animator.SetBool("ifRun", false);
            StartCoroutine(EffectAfterSome());
            return;
        }

        // The bull moves left at speed units per second, scaled by deltaTime.
        bull.transform.position -= Vector3.right * (speed * Time.deltaTime);
    }

    /// <summary>
    /// Two seconds after the bull stops, this plays the floor sound, spawns effect at the bull's
    /// position and destroys this object 0.1 s later.
    /// </summary>
    IEnumerator EffectAfterSome()
    {
        yield return new WaitForSeconds(2f);
        SoundManager.Instance.PlaySoundByName("snd_floorBoom_end2_4",this.transform.position);
        Instantiate(effect, bull.transform.position, effect.transform.localRotation);
        Destroy(this.gameObject,0.1f);
        yield return 0;
    }
}
