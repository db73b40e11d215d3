/*
 * Arena finish trigger. The first collider on a masked layer submits the arena time as the score
 * and restores normal time scale. Seven seconds later it fires the SequenceTrigger on this object.
 */
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public class ArenaEnd : MonoBehaviour
{
	public GameObject leaderBoard;
	public LayerMask CollisionMask;
	public Text LeaderBoardText;
	private bool ifUsed;

	void Start () {

	}

	private void OnTriggerEnter(Collider collider) {
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
		{
			return;
		}
		// The first masked body ends the run; later ones submit nothing.
		if (ifUsed)
		{
			return;
		}
		ifUsed = true;
		
		// The cast truncates the time, so 93.8 seconds is submitted as 93.
		StatsAndAchievements.Instance.UpdateScore((int)GameManager.Instance.arenaTime);
		Time.timeScale = 1;
		StartCoroutine(WaitForEndGame());
	}

	private IEnumerator WaitForEndGame()
	{
		yield return new WaitForSeconds(7);
		GetComponent<SequenceTrigger>().OnUse();
	}
}
