using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Damage number prefab: health scripts instantiate it and send it "SetNumber"; it shows the
/// size of the damage (a negative value marks a critical hit) and goes after lifeTime.
/// </summary>
public class DamageNumber : MonoBehaviour
{
    public Text numberText;
    public float lifeTime = 1f;

    public void SetNumber(int damage)
    {
        numberText.text = Mathf.Abs(damage).ToString();
        Destroy(gameObject, lifeTime);
    }
}
