/*
 * A DreamRoomManager room in which every PowerObj must be destroyed before its timer runs out.
 * Each PowerObj reports to its parent by SendMessage: "GameWin" opens the room, spawns the key and
 * opens the door. "GameFail" only marks the failure, which takes effect when the room hands
 * control back in GoToParentZone. On a failure, the enemies are reset, control returns to the
 * parent room and, after restartTime seconds, RebootGame makes the start button and the entry
 * trigger available again.
 */
using UnityEngine;

public class MGZone_Power : DreamRoomManager
{
	public Transform PosToKey;
    public GameObject Key;
    public GameObject doorToOpen;
	
	public PowerObj[] powerObjects;

    public bool isCanUse { get; set; }
    public int totalSteps { get; set; }
    public bool ifGameFinished { get; set; }

    bool ifGameFailed;
    public GameObject butUp;
    public GameObject butDown;
    public float restartTime = 3.0f;
    float restartTimer;
    bool ifWaitForReboot;

    public override void StartZone()
    {
        // A second attempt resets the room before the base start runs.
        if (ifWasInUse)
        {
            RestartRoom();
        }
        base.StartZone();
        ShowButton(false);
        foreach (PowerObj obj in powerObjects)
            obj.StartGame();

        // Cleared on every start so that a failure from an earlier attempt does not carry over.
        ifGameFailed = false;
    }

    public override void KillAllAndOpenRoom()
    {
        base.KillAllAndOpenRoom();
    }

    public override void Start()
    {
        isCanUse = true;
        ifGameFinished = false;
        base.Start();
        ShowButton(isCanUse);
    }
    void ShowButton(bool someBool)
    {
        butUp.SetActive(someBool);
        butDown.SetActive(!someBool);
    }
    public void GameFail()
    {
        ifGameFailed = true;
    }

    public void GameWin()
    {
        ifGameFailed = false;
        print("GameWin");
        KillAllAndOpenRoom();
        FinishGame();
       
    }
    public override void GoToParentZone()
    {
        print("GoToParentZone");
        if (!ifGameFailed)
        {
            base.GoToParentZone();
            return; 
        }
        print("GoToParentZone2222");
        // The failure path replaces the base behavior: nothing after this line calls
        // base.GoToParentZone.
        if (svetofor != null)
            svetofor.StopZone();

        SoundManager.Instance.PlayBgMusicSilent();
        foreach (EnemyWaves ws in Waves)
        {
            for (int i = 0; i < ws.enemyes.Length; i++)
            {
                EnemyControllerBase ec = ws.enemyes[i];
                if (ec.CheckIfNoEnemyCount())
                {
                    // Each reset enemy is activated only for its Reboot call and then hidden
                    // again.
                    ec.gameObject.SetActive(true);
                    ec.Reboot();
                    ec.gameObject.SetActive(false);
                }
            }
        }
        SoundManager.Instance.PlaySoundByName("snd_openRoom", transform.position);


        // Hands room control back to the DreamRoomManager on the parent object, which must have
        // one.
        GameManager.Instance.roomManager = transform.parent.GetComponent<DreamRoomManager>();

        ifWaitForReboot = true;
        // With restartTime 3, RebootGame runs in the first Update after three seconds have passed.
        restartTimer = restartTime;
    }

    protected override void Update()
    {
        base.Update();
        if (ifWaitForReboot)
        {
            restartTimer -= Time.deltaTime;
            if (restartTimer < 0)
            {
                restartTimer = restartTime;
                ifWaitForReboot = false;
                RebootGame();
            }
        }
    }
    #region tuneer

    public void RebootGame()
    {

        isCanUse = true;
        ifGameFinished = false;
        ShowButton(isCanUse);
        // Requires an EnterZoneTrigger on this object; its Reboot lets the zone be entered again.
        GetComponent<EnterZoneTrigger>().Reboot();
    }
	public void RestartGame()
    {
        isCanUse = false;
	}

    public void HitFromObject(int someNum, bool someBool)
    {
        if (ifGameFinished)
            return;
    }

    public void FinishGame()
    {
        ifGameFinished = true;
        // The key is placed at PosToKey, and nothing is spawned without it.
        if (PosToKey != null)
            Instantiate(Key, PosToKey.position, Quaternion.identity);
        if (doorToOpen != null)
            doorToOpen.SendMessage("openDoorFromPuzzle", true);
    }

    public void DoSomeAfterBattle()
    {
        RebootGame();
    }
    #endregion




}
