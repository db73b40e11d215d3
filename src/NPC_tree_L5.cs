/*
 * A tree NPC that answers each accepted hit with its conversation and a short red flash. Start
 * reads quest "Tree_death": on "success" the tree goes straight to its dead state through SetDead,
 * otherwise the dead attribute is hidden. Once ifDead is set, TakeDamage refuses every hit.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public class NPC_tree_L5 : HitObject, CanTakeDamage
{
    public ConversationTrigger dialog;
    public bool ifDead = false;
    public GameObject atrOn;
    public GameObject atrDead;
    public int camp5Num;

    void Awake()
    {
    }

    void Start()
    {
        if (DialogueLua.GetQuestField("Tree_death", "State").AsString == "success")
        {
            SetDead();
        }
        else
        {
            atrDead.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the dead attribute, hides the living one and disables use. It expects a
    /// CollideAndUseZone component on this same object.
    /// </summary>
    public void SetDead()
    {
        atrDead.SetActive(true);
        ifDead = true;
        this.transform.GetComponent<CollideAndUseZone>().DisableUse();
        atrOn.SetActive(false);
    }

    /// <summary>
    /// Returns false when the tree is dead or when someIntColor is 1, and those hits have no
    /// effect. Any other hit starts the conversation and the flash, and returns true.
    /// </summary>
    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor,
        bool ifFrost = false)
    {
        if (ifDead == true)
        {
            return false;
        }

        if (someIntColor == 1)
        {
            return false;
        }

        PlayOneDialog();
        StartCoroutine(DoRedColor());
        // код мигайния компонента красный
        return true;
    }

    /// <summary>
    /// The sprite stays red for 0.03 s, which is about two frames at 60 fps, and is then set to
    /// white rather than to its earlier color.
    /// </summary>
    public virtual IEnumerator DoRedColor()
    {
        SpriteRenderer rend = GetComponent<SpriteRenderer>();
        rend.color = Color.red;
        yield return new WaitForSeconds(0.03f);
        rend.color = Color.white;
    }

    /// <summary>
    /// Each accepted hit starts the conversation and passes camp5Num to GameManager's achievement
    /// method.
    /// </summary>
    void PlayOneDialog()
    {
        dialog.OnUse();
        GameManager.Instance.SetAch_achive_nottodaystan_14(camp5Num);
    }
}
