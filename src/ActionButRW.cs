using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of MindCarousel: butName identifies it, butText is shown on it, button is the object
/// the event system selects, ZoneObj the zone it acts for.
/// </summary>
public class ActionButRW : MonoBehaviour
{
    public string butName;
    public string butText;
    public GameObject button;
    public CollideAndUseZone ZoneObj;

    public void setText()
    {
        GetComponentInChildren<Text>().text = butText;
    }
}
