/*
 * A column in the color-sequence minigame run by MGZone_Colonns. During playback the zone calls
 * DoMove, which stores the column's color list for that step, fires the color animation and spawns
 * a matching light. During play, each hit is checked with the zone against the next expected
 * color. The column stays up while more colors remain and drops after the last one or a miss.
 * LateUpdate keeps the animator's stateUP in sync.
 */
using UnityEngine;
using UnityEngine.AI;

public class MGColonna : MGHitObject 
{
    private CapsuleCollider capCollider;
    private NavMeshObstacle navMesh;

    private int upState = 0;

	public GameObject[] lightsObj;

    /// <summary>
    /// The color list for this column's current step; the entries are 0, 1 or 2. It stays null
    /// until the first DoMove, and UpIt does not clear it.
    /// </summary>
    private int[] rulesColor;
    /// <summary>
    /// The index into rulesColor of the next color the player must hit. It is reset to 0 only in
    /// UpIt.
    /// </summary>
    private int nowHitNum;

    private void Awake()
    {
        capCollider = GetComponent<CapsuleCollider>();
        capCollider.isTrigger = true;

        navMesh = GetComponent<NavMeshObstacle>();
        navMesh.enabled = false;
    }

	// Update is called once per frame
	void LateUpdate () {
        anima.SetInteger("stateUP", upState);
    }

    public void UpIt()
    {
        upState = 1;
        nowHitNum = 0;
        capCollider.isTrigger = false;
        navMesh.enabled = true;
    }

    public override bool TakeDamage(int damage, float attackNum,float _stanTime, int someIntColor, bool ifFrost = false)
    {
        SoundManager.Instance.PlaySoundByName("snd_colonnaHit", transform.position);
        // With no colors assigned, a single hit simply lowers the column without asking the zone.
        if (rulesColor == null)
        {
            nowHitNum++;

            upState = -1;
			capCollider.isTrigger = true;
			navMesh.enabled = false;
            return true;
        }
        else if (nowHitNum == rulesColor.Length)
        {
            // All colors of this step are already done, so further hits are ignored.
            return false;
        }
		else{
			// The zone is told this column's index, whether the hit color matches the expected
			// one, and whether this is the step's last color. For example, with rulesColor {0,2}:
			// a hit with 0 returns true and nowHitNum goes 0→1, and the column stays up. A hit
			// with 2 is the last one, so the column falls.
			if(mgZone.HitFromObject(mgObjectNum, (rulesColor[nowHitNum] == someIntColor), nowHitNum == rulesColor.Length - 1))
			{
                if (nowHitNum < rulesColor.Length - 1)
                {
                    nowHitNum++;
                    return true;
                }
			}
            // Reached after a miss or after the final color. The index still advances, so a
            // correct final hit leaves nowHitNum equal to the length.
            nowHitNum++;
			upState = -1;
			capCollider.isTrigger = true;
			navMesh.enabled = false;
			
            return true;
		}
    }
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;

    }

	public void DoMove(int[] someInts, int someInt)
    {
        SoundManager.Instance.PlaySoundByName("snd_colonnaLight", transform.position);
        rulesColor = someInts;
		// someInt selects which color of the list to show now. For example, DoMove({1,2}, 1) fires
		// trigger "2" and spawns lightsObj[2]; lightsObj needs an entry for each color number.
		anima.SetTrigger(someInts[someInt].ToString());
		Instantiate(lightsObj[someInts[someInt]], transform.position + Vector3.forward * 1.5f, new Quaternion(0, 0, 0, 0));
        
    }

    public void ResetAllStates()
    {
        
    }
}
