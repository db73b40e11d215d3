using System.Collections;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// The game's own members on the ProCamera2D camera: the walk through a door into the next room,
/// and the screen effects (fade, shake, zoom, glitch), whose state ProCamera2DGameEffects keeps.
/// </summary>
public static class ProCamera2DGameAdditions
{
    /// <summary>
    /// Carries the player to secondDoor's room under a glitch, short or long.
    /// </summary>
    public static void NextRoom(this ProCamera2D camera, Door theDoor, Door secondDoor, GameObject firstRoomFloor, GameObject secondRoomFloor, RoomManager secondRoom, bool ifShortGlitch)
    {
        ProCamera2DGameEffects effects = Effects(camera);
        effects.glitchTime = ifShortGlitch ? ProCamera2DGameEffects.shortGlitch : ProCamera2DGameEffects.doorGlitch;
        GoToRoom(camera, theDoor, secondDoor, firstRoomFloor, secondRoomFloor, secondRoom);
        effects.StartCoroutine(effects.LeaveDoor(theDoor, effects.glitchTime));
    }

    /// <summary>
    /// Fades to black over fadeInOutTime, changes the room in the dark, stays dark darkTime and
    /// fades back.
    /// </summary>
    public static void NextRoomFadeInOut(this ProCamera2D camera, Door theDoor, Door secondDoor, GameObject firstRoomFloor, GameObject secondRoomFloor, RoomManager secondRoom, float fadeInOutTime, float darkTime)
    {
        ProCamera2DGameEffects effects = Effects(camera);
        effects.StartFade(effects.FadeInOut(fadeInOutTime, darkTime, () => GoToRoom(camera, theDoor, secondDoor, firstRoomFloor, secondRoomFloor, secondRoom), theDoor));
    }

    /// <summary>
    /// Fades to black over time, runs inDark, stays black for pause, then fades back over time.
    /// </summary>
    public static void DoFadeIn(this ProCamera2D camera, float time, float pause, System.Action inDark = null)
    {
        ProCamera2DGameEffects effects = Effects(camera);
        effects.StartFade(effects.FadeInOut(time, pause, inDark, null));
    }

    /// <summary>
    /// Starts black and fades back over time.
    /// </summary>
    public static void DoFadeOut(this ProCamera2D camera, float time)
    {
        ProCamera2DGameEffects effects = Effects(camera);
        effects.fade = 1;
        effects.StartFade(effects.Fade(0, time));
    }

    public static void TeleportCameraToPosition(this ProCamera2D camera, Vector3 position)
    {
        camera.MoveCameraInstantlyToPosition(new Vector2(position.x, position.z));
    }

    public static void ZoomFast(this ProCamera2D camera, float zoom)
    {
        Effects(camera).zoom = zoom;
    }

    /// <summary>
    /// A shake preset by name ("redHit", "StartNextEnemy").
    /// </summary>
    public static void addShake(this ProCamera2D camera, string shakeName)
    {
        Effects(camera).Shake(shakeName, 0);
    }

    public static void addCameraShake(this ProCamera2D camera, int strength)
    {
        Effects(camera).Shake("camera", strength);
    }

    /// <summary>
    /// The shake of a weapon's swing; weaponNum is the attack button's number.
    /// </summary>
    public static void AddShakeWeapon(this ProCamera2D camera, int weaponNum)
    {
        Effects(camera).Shake("weapon" + weaponNum, 0);
    }

    public static void StartLongGlitch(this ProCamera2D camera, float time)
    {
        Effects(camera).glitchTime = time;
    }

    public static void DoOnlyGlitch(this ProCamera2D camera)
    {
        Effects(camera).glitchTime = ProCamera2DGameEffects.shortGlitch;
    }

    static ProCamera2DGameEffects Effects(ProCamera2D camera)
    {
        ProCamera2DGameEffects effects = camera.GetComponent<ProCamera2DGameEffects>();
        if (effects == null)
        {
            effects = camera.gameObject.AddComponent<ProCamera2DGameEffects>();
        }
        return effects;
    }

    /// <summary>
    /// Switches the rooms, puts the player at secondDoor's exit point with the camera on it, and
    /// makes the second room the one the player is in.
    /// </summary>
    static void GoToRoom(ProCamera2D camera, Door theDoor, Door secondDoor, GameObject firstRoomFloor, GameObject secondRoomFloor, RoomManager secondRoom)
    {
        // Off first, so a door that leads into its own room leaves it on.
        firstRoomFloor.SetActive(false);
        secondRoomFloor.SetActive(true);

        GameManager.Instance.Player.transform.position = secondDoor.ExitPoint.position;
        GameManager.Instance.TeleportPlayerToPlayer();
        camera.MoveCameraInstantlyToPosition(new Vector2(secondDoor.ExitPoint.position.x, secondDoor.ExitPoint.position.z));

        // The floor's room is also the parent room its fights hand back to, and the room
        // GameManager.DoDeath switches off.
        GameManager.Instance.roomManager = secondRoom;
        GameManager.Instance.parentRoomManager = secondRoom;

        // The only readers of the door's world flags.
        if (theDoor.ifToDream || theDoor.ifToHospital)
        {
            GameManager.Instance.ChangeWorld(theDoor.ifToDream, theDoor.ifToHospital);
        }
    }
}

/// <summary>
/// The camera's screen effects as plain state: fade (0 clear .. 1 black), the last shake,
/// zoom, and the glitch time left.
/// </summary>
public class ProCamera2DGameEffects : MonoBehaviour
{
    public const float shortGlitch = 0.2f;
    public const float doorGlitch = 0.5f;

    public float fade;
    public string shakeName;
    public int shakeStrength;
    public int shakeCount;
    public float zoom = 1;
    public float glitchTime;

    private IEnumerator fadeRoutine;

    void Update()
    {
        glitchTime = Mathf.Max(0, glitchTime - Time.deltaTime);
    }

    public void Shake(string someName, int someStrength)
    {
        shakeName = someName;
        shakeStrength = someStrength;
        shakeCount++;
    }

    /// <summary>
    /// A new fade replaces the one running.
    /// </summary>
    public void StartFade(IEnumerator someFade)
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }
        fadeRoutine = someFade;
        StartCoroutine(fadeRoutine);
    }

    public IEnumerator Fade(float to, float time)
    {
        float from = fade;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            fade = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        fade = to;
    }

    public IEnumerator FadeInOut(float time, float darkTime, System.Action inDark, Door theDoor)
    {
        yield return Fade(1, time);
        if (inDark != null)
        {
            inDark();
        }
        yield return new WaitForSeconds(darkTime);
        yield return Fade(0, time);
        if (theDoor != null)
        {
            yield return LeaveDoor(theDoor, 0);
        }
    }

    /// <summary>
    /// Ends the walk through the door: the player moves again and the door can be taken again.
    /// </summary>
    public IEnumerator LeaveDoor(Door theDoor, float time)
    {
        yield return new WaitForSeconds(time);
        GameManager.Instance.Player.BehaviorState.InDoor = false;
        theDoor.Reboot();
    }
}
