/*
 * Pressure plate that counts qualifying occupants and drives GroundPeak targets and an optional
 * door from that count. Trigger callbacks on masked layers add or remove one for a CanTakeDamage
 * component and one for a MovingObject, so an object with both counts twice. Update acts only on
 * changes between empty and pressed: it calls UseIt on each target, swaps the up and down art and
 * messages the door.
 */
using UnityEngine;

public class GroundButton : MonoBehaviour
{
    public GroundPeak[] targets;
    public GameObject doorToOpen;
    public GameObject butUp;
    public GameObject butDown;
    public LayerMask CollisionMask;

    BoxCollider boxCollider;
    private int pushNum;
    private bool ifCanOnAgain = true;
    /// <summary>
    /// Starting at -1 makes the first Update differ from pushNum 0, so the released state, with its
    /// sound, is applied once.
    /// </summary>
    private int pushNumOld = -1;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    void Start()
    {
        foreach (GroundPeak target in targets)
        {
            target.UseIt(false);
        }
    }

    private void PressBut(bool someBool)
    {
        if (someBool)
        {
            SoundManager.Instance.PlaySoundByName("snd_puzzleButtonDown", transform.position);
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("snd_puzzleButtonUp", transform.position);
        }

        butUp.SetActive(!someBool);
        butDown.SetActive(someBool);
        if (doorToOpen != null)
        {
            // SendMessage passes the pressed state, true on press and false on release.
            doorToOpen.SendMessage("openDoorFromPuzzle", someBool);
        }
    }

    void Update()
    {
        // Applies changes only when the plate goes from empty to pressed or back, so sounds and
        // door messages are not repeated every frame or for a second occupant.
        if (pushNumOld == pushNum || (pushNumOld > 0 && pushNum > 0))
        {
            return;
        }

        bool ifDo = pushNum > 0;
        foreach (GroundPeak target in targets)
        {
            target.UseIt(ifDo);
        }

        // Clamps a negative count, such as an exit with no matching enter, back to 0 before it is
        // stored.
        if (pushNum <= 0)
        {
            pushNum = 0;
        }

        PressBut(ifDo);
        pushNumOld = pushNum;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Shifts 1 left by the collider's layer, so layer 8 tests mask bit 256.
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        CanTakeDamage ctd = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (ctd != null)
        {
            pushNum += 1;
        }

        MovingObject mo = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (mo != null)
        {
            pushNum += 1;
        }
    }
    public virtual void OnTriggerExit(Collider collider)
    {
        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        CanTakeDamage ctd = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (ctd != null)
        {
            pushNum -= 1;
        }

        MovingObject mo = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (mo != null)
        {
            pushNum -= 1;
        }
    }
}
