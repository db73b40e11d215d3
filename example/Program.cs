/*
 * Drives the game with simulated input. It registers the scenes, seeds the random generator with
 * 7, loads the main menu, and steps the engine with Run and RunUntil while feeding input through
 * Input.SetAxis and SetButton. Walk and Fight are the two input loops, and after each stage the
 * game state is logged. The exit code is 0 only when Engine.Errors is empty.
 */
using System;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads the main menu, presses New Game, plays through the intro into the first level, walks the
/// player into the fight room, fights, takes the door to the next room and prints what happened.
/// </summary>
public static class Program
{
    /// <summary>
    /// Prefixes the game time with one decimal, so 12.34 seconds prints as [12.3s].
    /// </summary>
    static void Log(string line) => Console.WriteLine("[" + Time.time.ToString("F1") + "s] " + line);

    public static int Main()
    {
        Scenes.Register();
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene("MainMenu");
        Engine.Run(1f);
        Log("scene " + SceneManager.GetActiveScene().name + ", continue shown: " + UnityEngine.Object.FindObjectOfType<MainMenu>().continueBut.activeSelf);

        UnityEngine.Object.FindObjectOfType<MainMenu>().StartGame();
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "intro", 10f);
        Log("New Game -> scene " + SceneManager.GetActiveScene().name);

        Engine.RunUntil(() => DialogueManager.isConversationActive, 20f);
        Log("intro conversation: " + DialogueManager.LastConversationStarted);
        // The conversation is stopped as soon as it is seen, and the wait for Level1 then allows
        // up to 30 seconds.
        DialogueManager.StopConversation();
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Level1", 30f);
        Log("portal -> scene " + SceneManager.GetActiveScene().name);

        var gm = GameManager.Instance;
        Engine.Run(3f);
        Log("player HP " + gm.healthNow + "/" + gm.GetMaxHeath() + ", slot 0 saved: " + PlayerPrefs.GetString("savedgame0").Contains("SavedLevelName"));

        var zone = UnityEngine.Object.FindObjectsOfType<DreamRoomManager>().First(r => r.name == "FightZone");
        // The player starts at x 0 and the zone at x 8, so holding right walks into it. The walk
        // ends once DoorsOpened becomes true or the limit runs out.
        Walk(() => Vector3.right, () => zone.DoorsOpened, 5f);
        Log("entered the fight room: doors closed " + zone.DoorsOpened + ", enemies " + zone.EnemyesNum);

        bool cleared = Fight(zone, 40f);
        Log((cleared ? "room cleared" : "room not cleared") + ": enemies left " + zone.EnemyesNum + ", doors closed " + zone.DoorsOpened
            + ", player HP " + gm.healthNow + ", money " + gm.dreamMoney + ", weapon xp " + gm.expa_Attack1 + " (level " + gm.levelOf_Attack1 + ")");

        var door = GameObject.Find("DoorToB").transform.position;
        // The direction is recomputed from the player's current position on every check, and the
        // walk ends when the GameManager's current room is RoomB.
        Walk(() => door - gm.Player.transform.position, () => gm.roomManager != null && gm.roomManager.name == "RoomB", 10f);
        Engine.Run(1f);
        Log("door -> room " + gm.roomManager.name + ", player at x " + gm.Player.transform.position.x.ToString("F1"));

        gm.GameSaver.SaveGame();
        Log("saved slot 0: level " + PlayerPrefs.GetString("savedgame0").Contains("\"Level1\"") + ", " + Engine.Errors.Count + " script errors");
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>Holds the stick toward where the player should go, until the condition holds.</summary>
    static void Walk(Func<Vector3> direction, Func<bool> until, float maxSeconds)
    {
        Engine.RunUntil(() =>
        {
            // Only x and z drive the stick; a zero vector normalizes to zero and leaves the stick
            // centred.
            var d = direction().normalized;
            Input.SetAxis("Horizontal", d.x);
            Input.SetAxis("Vertical", d.z);
            return until();
        }, maxSeconds);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    /// <summary>Aims at the nearest live enemy, walks up to it and presses X, until the zone is clear.</summary>
    static bool Fight(DreamRoomManager zone, float maxSeconds)
    {
        var player = GameManager.Instance.Player;
        // Each pass counts as a quarter second, so a limit of 40 allows at most 160 passes. The
        // loop also stops when the zone is empty or the player is dead.
        for (float t = 0; t < maxSeconds && zone.EnemyesNum > 0 && !player.BehaviorState.IsDead; t += 0.25f)
        {
            var target = UnityEngine.Object.FindObjectsOfType<EnemyControllerBase>().Where(e => !e.isDead)
                .OrderBy(e => (e.transform.position - player.transform.position).sqrMagnitude).FirstOrDefault();
            if (target == null) { Engine.Run(0.25f); continue; }
            var to = target.transform.position - player.transform.position;
            to.y = 0;
            Input.SetAxis("AimHorizontal", to.normalized.x);
            Input.SetAxis("AimVertical", to.normalized.z);
            // Farther than 1.5 units, the player walks toward the target without attacking;
            // closer, it stands still and presses X. For to = (3,0,4) the distance is 5, so the
            // stick is set to (0.6, 0.8).
            bool far = to.magnitude > 1.5f;
            Input.SetAxis("Horizontal", far ? to.normalized.x : 0);
            Input.SetAxis("Vertical", far ? to.normalized.z : 0);
            Input.SetButton("X", !far);
            Engine.Frame();
            // X is released after one frame so the next pass presses it anew, and then the rest of
            // the quarter second is run.
            Input.SetButton("X", false);
            Engine.Run(0.25f - Time.frameTime);
        }
        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
        return zone.EnemyesNum == 0;
    }
}
