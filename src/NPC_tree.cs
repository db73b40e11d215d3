/*
 * Shows one dialog object per accepted hit on a tree NPC and runs its death sequence on the third
 * hit. Death is stored in the Dialogue System quest field Tree_death, so Start can restore it
 * through SetDead. Awake hides every dialog first. TakeDamage refuses hits when ifDead is set or
 * the color argument is 1; otherwise it shows the next dialog and flashes the sprite red, except
 * on the third hit, which plays the glitch, quest and sound sequence.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// Contains NPC
/// </summary>
public class NPC_tree : HitObject, CanTakeDamage
{
    public GameObject[] dialogs;
    public bool ifDead = false;

    public int hitsNum = 0;

    public GameObject atrOn, atrDead;

    public NPC_questsStates npc_questStates;
    public bool ifFirstCamp = false;

    private void Awake()
    {
        foreach (GameObject dialog in dialogs)
        {
            dialog.SetActive(false);
        }
    }

    private void Start()
    {
        // A stored success state means the tree already died, so SetDead runs again to restore
        // visuals and disable use.
        if (DialogueLua.GetQuestField("Tree_death", "State").AsString == "success")
        {
            SetDead();
            return;
        }
        atrDead.SetActive(false);
    }

    public void SetDead()
    {
        DialogueLua.SetQuestField("Tree_death", "State", "success");
        atrDead.SetActive(true);
        ifDead = true;
        // Requires the parent to carry a CollideAndUseZone.
        transform.parent.GetComponent<CollideAndUseZone>().DisableUse();
        atrOn.SetActive(false);
    }

    /// <summary>
    /// тут проигрывается диалог при ударе
    /// </summary>
    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (ifDead == true)
            return false;

        if (someIntColor == 1) // anothet color defence YELLOW
            return false;

        PlayOneDialog();
        return true;
    }

    public virtual System.Collections.IEnumerator DoRedColor()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = Color.red;
        // The red flash lasts 0.03 s before the color returns to white.
        yield return new WaitForSeconds(0.03f);
        spriteRenderer.color = Color.white;
    }

    private void PlayOneDialog()
    {
        // dialogs needs an entry for every accepted hit: the first hit shows index 0, and the
        // third shows index 2 and then runs the block below.
        dialogs[hitsNum].SetActive(true);
        hitsNum += 1;
        if (hitsNum == 3)
        {
            if (ifFirstCamp == true)
                GameManager.Instance.SetAch_achive_startmad_5();
            GameManager.Instance.Camera.StartLongGlitch(2);
            npc_questStates.KillAllAfterTreeDeath();
            SoundManager.Instance.PlaySoundByName("snd_TreeDeath", gameObject.transform.position);
        }
        else
            StartCoroutine(DoRedColor());
    }
}
