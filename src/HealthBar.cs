using UnityEngine;

/// <summary>
/// HUD part on GUIManager.giu_HP: the three weapon experience bars, the icons of the weapons open
/// and the blood corners.
/// </summary>
public class HealthBar : MonoBehaviour
{
    // Bars scaled in x from 0 to 1 (as ManaBar): attack1 gold, attack2 red, attack3 blue.
    public Transform expaBar_Attack1;
    public Transform expaBar_Attack2;
    public Transform expaBar_Attack3;
    // Icon i is shown when GameManager.weaponsToUse is above i.
    public GameObject[] weaponIcons;
    public GameObject bloodCorners;

    /// <summary>
    /// Each bar is the experience held against the price of the next level.
    /// </summary>
    public void UpdateAllExpa()
    {
        GameManager gm = GameManager.Instance;
        expaBar_Attack1.localScale = new Vector3((float)gm.expa_Attack1 / gm.prices_attack1[gm.levelOf_Attack1 + 1], 1f, 1f);
        expaBar_Attack2.localScale = new Vector3((float)gm.expa_Attack2 / gm.prices_attack2[gm.levelOf_Attack2 + 1], 1f, 1f);
        expaBar_Attack3.localScale = new Vector3((float)gm.expa_Attack3 / gm.prices_attack3[gm.levelOf_Attack3 + 1], 1f, 1f);
    }

    public void CheckOpenWeapons()
    {
        for (int i = 0; i < weaponIcons.Length; i++)
        {
            weaponIcons[i].SetActive(i < GameManager.Instance.weaponsToUse);
        }
    }

    // Sent by GameManager.ChangeUISkin.
    void HideBloodCorners()
    {
        bloodCorners.SetActive(false);
    }
}
