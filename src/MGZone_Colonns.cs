/*
 * Runs a memory game on a set of columns. Entering the trigger starts it directly, with no
 * interaction prompt. Each round picks distinct columns in random order and gives each one or two
 * random colors. Update plays them back one color at a time, then enables the columns for input.
 * Correct hits advance nowStep; finishing the sequence starts a longer round half a second later,
 * and when the round length would exceed the column count the game finishes. A wrong hit freezes
 * the game and spawns a battle room. When the battle ends, RebootGame makes the zone usable again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MGZone_Colonns : MGZoneBase
{
	public bool ifAbbys;
    public GameObject Key;
    public MGColonna[] colonns;

    /// <summary>
    /// Holds the column indices 0..n-1, filled in Start. It is reshuffled before each round's
    /// selection.
    /// </summary>
    ArrayList rulesBase = new ArrayList();
    /// <summary>
    /// rules[k] is the column used at step k. rulesColors[k] is that step's color list, one or two
    /// entries.
    /// </summary>
    int[] rules;
    int[][] rulesColors;
    public int startSteps = 3;
    /// <summary>
    /// The current round length. It starts at startSteps and grows by one per cleared round.
    /// </summary>
    int startStepsGame;
    /// <summary>
    /// Shared by playback and by player input: Update advances it while showing the sequence,
    /// StopGame resets it, and HitFromObject then advances it as the player answers.
    /// </summary>
    public int nowStep = 0;
    /// <summary>
    /// The position within the current step's color list during playback.
    /// </summary>
    int nowPodStep = 0;
    public float oneMoveTime = 1.0f;
    float oneMoveTimer;
    bool ifDoMove;
	bool ifPlayerMove;
    public GameObject mgBattle;

    public GameObject butUp;
    public GameObject butDown;
	
	public bool ifTwoColors;

	public bool ifUseRed = true;
	public bool ifUseGreen = true;
	public bool ifUseBlue = true;
	
    // Use this for initialization
    public override void Start()
    {
        base.Start();
		ShowButton(isCanUse);
        totalSteps = colonns.Length;
        for (int i = 0; i < totalSteps; i++)
        {
            MGColonna cn = colonns[i];
			cn.mgZone = this;
			cn.mgObjectNum = i;
            // Columns start unusable and only accept input after playback ends in StopGame.
            cn.ifUsable = false;
            rulesBase.Add(i);
        }
    }
    void ShowButton(bool someBool)
    {
        butUp.SetActive(someBool);
        butDown.SetActive(!someBool);
    }
    public override void StartGame()
    {
        isCanUse = false;
        ShowButton(isCanUse);
        // Overridden to do nothing in this class, so this call has no effect here.
        RemoveInteractiveObject();
        startStepsGame = startSteps;
        nowStep = 0;
        GenerateRules();
        StartColons();
        UpAllColonns();
    }

    public override void FreezeGame()
    {
        EnableColons(false);
        isCanUse = false;
        RemoveInteractiveObject();
        startStepsGame = startSteps;
        nowStep = 0;
    }
    public override void RebootGame()
    {
        EnableColons(false);
        // Unlike Restart, Reboot makes new rules but does not start playback. The button goes back
        // up, and the player must walk into the trigger again.
        isCanUse = true;
        ifGameFinished = false;
        RemoveInteractiveObject();
        startStepsGame = startSteps;
        nowStep = 0;
        GenerateRules();
        ShowButton(isCanUse);
    }
    public override void RestartGame()
    {
        EnableColons(false);
        isCanUse = false;
        RemoveInteractiveObject();
        startStepsGame = startSteps;
        nowStep = 0;
        GenerateRules();
        StartColons();
        UpAllColonns();
    }

    void UpAllColonns()
    {
        SoundManager.Instance.PlaySoundByName("snd_colonnaUp", transform.position);
        for (int i = 0; i < colonns.Length; i++)
        {
            colonns[i].UpIt();
        }
    }

    public void StopGame()
    {
        nowStep = 0;
        ifDoMove = false;
		ifPlayerMove = true;
        EnableColons(true);
    }
    public void StartNewRound()
    {
        EnableColons(false);
        isCanUse = false;
        startStepsGame++;
        nowStep = 0;
        // Example: 5 columns and startSteps 3 give rounds of 3, 4 and 5 steps. Clearing the 5-step
        // round makes this 6 == 5+1, so the game finishes.
        if(startStepsGame == totalSteps + 1)
        {
            FinishGame();
            return;
        }
        GenerateRules();
        UpAllColonns();
        StartColons();
    }

    void StartColons()
    {
        nowStep = 0;
        // The first light waits 1.5 times the step time. With oneMoveTime 1, lights come at 1.5 s,
        // 2.5 s, 3.5 s and so on.
        oneMoveTimer = oneMoveTime * 1.5f;
        ifDoMove = true;
    }
    void GenerateRules()
    {
        // The shuffle sets the order of the chosen columns, since ChooseSet keeps the list order.
        Shuffle(rulesBase);
        // Requires startStepsGame to be no larger than the column count so that every slot gets a
        // distinct column.
        rules = ChooseSet(startStepsGame);
		rulesColors = new int[startStepsGame][];
		
		ArrayList variants = new ArrayList();
		// Color numbers are 0, 1 and 2. At least one flag must be on; with none, variants is empty
		// and indexing it throws.
		if(ifUseRed)
			variants.Add(0);
		if(ifUseGreen)
			variants.Add(1);
		if(ifUseBlue)
			variants.Add(2);

        for (int i = 0; i < startStepsGame; i ++)
        {
            if (ifTwoColors)
                rulesColors[i] = new int[] { ((int)variants[Random.Range(0, variants.Count)]), ((int)variants[Random.Range(0, variants.Count)]) };
            else
                rulesColors[i] = new int[] { ((int)variants[Random.Range(0, variants.Count)]) };
        }
    }


    int[] ChooseSet( int numRequired)
    {
        int[] ret = new int[numRequired];

        int numToChoose = numRequired;

        // Selection sampling from the end of the list: each element is taken with probability
        // stillNeeded/remaining. When stillNeeded equals remaining the probability is 1, so
        // exactly numRequired distinct entries are chosen. For example, needing 2 of 4 gives 2/4
        // for the first element, then 2/3 or 1/3, and so on.
        for(int numLeft = rulesBase.Count; numLeft > 0; numLeft--)
        {
            float prob = ((float)numToChoose) / ((float)numLeft);
            if (Random.value <= prob)
            {
                numToChoose--;
                // Picks fill ret from its end, so ret holds them in list order.
                ret[numToChoose] = ((int)rulesBase[numLeft - 1]);
                if (numToChoose == 0)
                {
                    break;
                }
            }
        }
        return ret;
    }
    void Shuffle(ArrayList deck)
    {
        // Each position is swapped with a random position anywhere in the list.
        for (int i = 0; i < deck.Count; i++)
        {
            int temp = ((int)deck[i]);
            int randomIndex = Random.Range(0, deck.Count);
            deck[i] = deck[randomIndex];
            deck[randomIndex] = temp;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(ifGameFinished)
			return;
        if (!ifDoMove)
            return;

        oneMoveTimer -= Time.deltaTime;
        if (oneMoveTimer < 0.0f)
        {
            oneMoveTimer = oneMoveTime;

			// Shows one color of the current step on its column. nowPodStep picks which color of a
			// two-color step is shown.
			colonns[rules[nowStep]].DoMove(rulesColors[nowStep], nowPodStep);
            nowPodStep++;
			if(nowPodStep == rulesColors[nowStep].Length)
			{
				nowStep++;
				nowPodStep = 0;
				if(nowStep == startStepsGame)
				{
					// Playback is over: ifDoMove stops this loop, nowStep returns to 0 and the
					// columns take input.
					StopGame();
				}
			}
        }
    }

    public override void DoIt()
    {
        StartGame();
    }

    public override bool HitFromObject(int someNum, bool someBool, bool someBool2 = true)
    {
        if (ifGameFinished)
            return false;

        // Once the sequence is complete and the next round is pending, further hits are refused.
        if (nowStep == rules.Length)
            return false;

        // The hit counts only if it lands on the expected column with the expected color.
        // Otherwise the game freezes and a battle starts.
        if (rules[nowStep] == someNum && someBool)
        {
            // For two-color steps the first correct color returns true without advancing. Only the
            // step's last color moves nowStep on.
            if (someBool2)
            {
                nowStep++;
                if (nowStep == rules.Length)
                {
					// The short delay lets the last column's fall play before the next round
					// raises all columns.
					StartCoroutine(StartNewRoundTimer());
                }
            }
            return true;
        }
        else
        {
            FreezeGame();
			AddBattle();
            return false;
        }
    }
	
	IEnumerator StartNewRoundTimer()
	{
		yield return new WaitForSeconds(0.5f);
        StartNewRound();
	}

    void AddBattle()
    {
        GameObject go = Instantiate(mgBattle, transform.position, new Quaternion(0, 0, 0, 0));
        // The battle room reports back through AfterRoomAction, which leads to DoSomeAfterBattle
        // and a reboot.
        go.GetComponent<DreamRoomManager>().AfterRoomAction = this;
        go.transform.SetParent(transform.parent);
    }
    public override void FinishGame()
    {
        RemoveInteractiveObject();
		ifGameFinished = true;
        if (Key != null)
            Instantiate(Key, transform.position, new Quaternion(0, 0, 0, 0));
        if (doorToOpen != null)
            doorToOpen.SendMessage("openDoorFromPuzzle", true);
    }


    public override void DoSomeAfterBattle()
    {
        RebootGame();
    }
     void EnableColons(bool someBool)
    {
        foreach(MGColonna cln in colonns)
        {
            cln.ifUsable = someBool;
        }
    }




    public override void OnTriggerEnter(Collider collider)
    {
        if (ifGameFinished)
            return;

        if (!isCanUse)
            return;

        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        // Overrides the base registration: entering the trigger starts the game at once.
        // OnTriggerExit and RemoveInteractiveObject are emptied to match.
        DoIt();
    }


    public override void OnTriggerExit(Collider collider)
    {
    }

    public override void RemoveInteractiveObject()
    {
    }

    public override void FinishRoomSilent()
    {
        base.FinishRoomSilent();
        // Unlike FinishGame, the silent finish spawns no key, but it still opens the door.
        EnableColons(false);
        ifGameFinished = true;
        if (doorToOpen != null)
            doorToOpen.SendMessage("openDoorFromPuzzle", true);
    }

}
