/*
 * Adds popUp_obj as a GUI pop-up the first time a collider on a CollisionMask layer enters.
 */
using UnityEngine;

public class PopUpZone : MonoBehaviour
{
    public GameObject FirstBut;
    public bool ifUsed;
    public LayerMask CollisionMask;
    public GameObject popUp_obj;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        GUIManager.Instance.AddPopUpScreen(popUp_obj);
        // ifUsed is public and can already be true, which disables the zone entirely.
        ifUsed = true;
    }
}
