/*
 * One-shot plate. The first collider on a masked layer carrying CanTakeDamage calls DestroyStone
 * on every StoneStanArena target, then the plate latches down.
 */
using UnityEngine;

public class GroundButtonStan : MonoBehaviour
{
    public StoneStanArena[] targets;
    public GameObject butUp;
    public GameObject butDown;
    public LayerMask CollisionMask;

    BoxCollider boxCollider;
    private bool ifUsed = false;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    void Start()
    {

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

        // After each call exactly one of butUp and butDown is active.
        butUp.SetActive(!someBool);
        butDown.SetActive(someBool);
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifUsed)
        {
            return;
        }

        if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
        {
            return;
        }//выходим из метода , если слой не в маске

        CanTakeDamage ctd = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (ctd != null)
        {
            foreach (StoneStanArena target in targets)
            {
                target.DestroyStone();
            }
            ifUsed = true;
            // ifUsed stops later entries before targets is read, so the nulled array is never
            // iterated. Nothing here calls PressBut(false), so the plate stays down.
            targets = null;
            PressBut(true);
        }
    }
}
