/*
 * The base puzzle zone. While the game is usable and not finished, a masked collider entering the
 * trigger registers the zone with GameManager as the current interactive object, and leaving the
 * trigger removes it. The game hooks (start, restart, freeze, reboot, finish, after-battle, hit
 * reporting) are empty virtuals for subclasses. FinishRoomSilent marks the zone finished and
 * unusable.
 */
using UnityEngine;

public class MGZoneBase : MonoBehaviour
{
    public GameObject doorToOpen;

    public LayerMask CollisionMask;
    public bool isCanUse { get; set; }
    public int totalSteps { get; set; }
	public bool ifGameFinished {get; set; }
    // Use this for initialization
    public virtual void Start()
    {
        // Subclasses that override Start must call base.Start to get these initial flags.
        isCanUse = true;
        ifGameFinished = false;
    }
    
    // Update is called once per frame
    void Update()
    {
    }
    
    public virtual void StartGame()
    {

    }
    
    public virtual void RestartGame()
    {

    }
    public virtual void FreezeGame()
    {

    }
    public virtual void RebootGame()
    {

    }

    public bool GetIfFinished()
    {
        return ifGameFinished;
    }
    
    public virtual void OnTriggerEnter(Collider collider)
    {
        if (ifGameFinished)
            return;

        if (!isCanUse)
            return;

        // Layer-mask test: the collider's layer bit must be set in CollisionMask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        GameManager.Instance.SetInteractiveObject(this);
    }
    
    public virtual void OnTriggerExit(Collider collider)
    {
        if (ifGameFinished)
            return;

        if (!isCanUse)
            return;

        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        GameManager.Instance.RemoveInteractiveObject(this);
    }
    public virtual void RemoveInteractiveObject()
    {
        GameManager.Instance.RemoveInteractiveObject(this);
    }

    public virtual void DoIt()
    {

    }

    /// <summary>
    /// The default refuses every hit report. Subclasses decide what the two flags mean.
    /// </summary>
    public virtual bool HitFromObject(int someNum, bool someBool, bool someBool2 = true)
    {
        return false;
    }
	
	public virtual void FinishGame()
	{
	}
    public virtual void DoSomeAfterBattle()
    {
    }
    public virtual void FinishRoomSilent()
    {
		ifGameFinished = true;
		isCanUse = false;
    }
}
