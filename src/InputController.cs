using UnityEngine;

/// <summary>
/// Reads the input device for its player every frame and drives the player. Input names: axes
/// "Horizontal", "Vertical" (walk) and "AimHorizontal", "AimVertical" (aim; the walk direction
/// when released); buttons "X", "Y", "B", "A" (attacks 0..3), "Magic", "Kick", "Dash", "Use",
/// "Pause", and the QTE's own button (Qte.butToHit). The second player's names end in "_2".
/// </summary>
public class InputController : MonoBehaviour
{
    static readonly string[] attackButtons = { "X", "Y", "B", "A" };

    PlayerCotroller player;
    string suffix = "";

    void Start()
    {
        CheckControllers();
    }

    /// <summary>
    /// Picks this player's input names and notes whether a gamepad is connected.
    /// </summary>
    public void CheckControllers()
    {
        player = GetComponent<PlayerCotroller>();
        suffix = player.ifSecondPlayer ? "_2" : "";
        GameManager.Instance.ifGamepad = System.Array.Exists(Input.GetJoystickNames(), n => n != "");
    }

    void Update()
    {
        GameManager gm = GameManager.Instance;
        if (Input.GetButtonDown("Pause" + suffix))
        {
            gm.Pause();
        }
        if (gm.Paused || !gm.CanMove)
        {
            return;
        }

        Vector3 move = new Vector3(Input.GetAxis("Horizontal" + suffix), 0, Input.GetAxis("Vertical" + suffix));
        Vector3 aim = new Vector3(Input.GetAxis("AimHorizontal" + suffix), 0, Input.GetAxis("AimVertical" + suffix));
        if (aim == Vector3.zero)
        {
            aim = move;
        }
        if (player.ifSecondPlayer)
        {
            gm.FreeTargetVector_2 = aim;
        }
        else
        {
            gm.FreeTargetVector = aim;
        }
        gm.MoveTargetCursor(aim, player.ifSecondPlayer);
        // In fly mode the stick moves the fly object the camera follows, as it would the player,
        // and the player stays.
        if (gm.ifFlyMode)
        {
            gm.PlayerFly.transform.position += player.Step(move);
        }
        else
        {
            player.Move(move);
        }

        // During a QTE its button is pushed instead of fighting or using.
        if (gm.ifQteGame)
        {
            if (Input.GetButtonDown(gm.QteGame.butToHit + suffix))
            {
                gm.QteGame.PushButton();
            }
            return;
        }

        if (!gm.IfRealWorld)
        {
            for (int i = 0; i < attackButtons.Length; i++)
            {
                if (Input.GetButtonDown(attackButtons[i] + suffix))
                {
                    player._melee.Melee(i, 0);
                }
            }
            if (Input.GetButtonDown("Magic" + suffix))
            {
                player._melee.CastMagic(0);
            }
            if (Input.GetButtonDown("Kick" + suffix))
            {
                player._melee.PrepareKick();
            }
        }
        if (Input.GetButtonDown("Dash" + suffix))
        {
            player.Dash(move);
        }

        // The interactive objects (use zones, weapon shrines, mini-games) share no base class, so
        // they are reached by name.
        MonoBehaviour interactive = gm.GetInteractiveObject();
        if (interactive != null && Input.GetButtonDown("Use" + suffix))
        {
            interactive.SendMessage("DoIt");
        }
        if (interactive != null && Input.GetButtonUp("Use" + suffix))
        {
            interactive.SendMessage("ReleaseIt", SendMessageOptions.DontRequireReceiver);
        }
    }
}
