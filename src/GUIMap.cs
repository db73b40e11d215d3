using UnityEngine;

/// <summary>
/// Mini-map on the HUD. One tracked object at a time is marked with the marker of the kind
/// GUIManager.StartGuiMap names, placed at the object's x/z times scale.
/// </summary>
public class GUIMap : MonoBehaviour
{
    // One marker per kind, indexed by the number given to StartGuiMap.
    public RectTransform[] marks;
    public float scale = 1f;

    Transform target;
    int markNum;

    /// <summary>
    /// Hides the current marker; a non-null target shows the marker of kind someMark.
    /// </summary>
    public void SetTarget(Transform someTarget, int someMark)
    {
        marks[markNum].gameObject.SetActive(false);
        target = someTarget;
        markNum = someMark;
        marks[markNum].gameObject.SetActive(target != null);
    }

    /// <summary>
    /// Shows or hides the whole map (hidden in the real world).
    /// </summary>
    public void HideOrShow(bool show)
    {
        gameObject.SetActive(show);
    }

    void Update()
    {
        if (target != null)
        {
            marks[markNum].anchoredPosition = new Vector2(target.position.x, target.position.z) * scale;
        }
    }
}
