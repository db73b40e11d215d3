using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-up popup spawned by GameManager.AddLvlUPAnima; names the combos the level unlocked.
/// </summary>
public class LvlUP : MonoBehaviour
{
    public Text comboText;
    public Text anotherComboText;

    /// <summary>
    /// anotherCombo is empty when the level unlocked only one combo.
    /// </summary>
    public void SetNewCombo(string comboName, string anotherCombo)
    {
        comboText.text = comboName;
        anotherComboText.text = anotherCombo;
    }
}
