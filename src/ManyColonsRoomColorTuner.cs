/*
 * Counts the damageable children at Start and recolors the room once all of them have reported a
 * hit. For example, with three columns the third HitOne calls ChangeRoomColor.
 */
using UnityEngine;

public class ManyColonsRoomColorTuner : MonoBehaviour
{
    int totalColons;
    public int changeColorTo = -1;

    public void Start()
    {
        // GetComponentsInChildren also searches this object itself.
        totalColons = GetComponentsInChildren<CanTakeDamage>().Length;
    }

    public void HitOne()
    {
        // Once the count reaches zero, later calls do nothing, so the color change happens only
        // once.
        if (totalColons > 0)
        {
            totalColons--;
            if (totalColons == 0)
            {
                GameManager.Instance.roomManager.ChangeRoomColor(changeColorTo);

            }
        }
    }
}
