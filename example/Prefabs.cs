using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host plays the animation clips that the stand-in Animator does not: when a watched state of the animated
/// object starts, the clip's animation events are sent to it by SendMessage, each at its time in the clip.
/// </summary>
public class Clips : MonoBehaviour
{
    public string kind;
    readonly List<(Func<bool> start, (float at, string message, Func<object> arg)[] events)> clips = new List<(Func<bool>, (float, string, Func<object>)[])>();
    readonly List<bool> was = new List<bool>();
    int lastCombo;

    void Awake()
    {
        if (kind == "player")
        {
            var melee = GetComponent<CharacterMelee>();
            var state = GetComponentInParent<CharacterBehaviorState>();
            Add(() => { bool started = melee.comboNum > lastCombo; lastCombo = melee.comboNum; return started; },
                (0.05f, "AddStep", null), (0.1f, "HitStartEvent", null), (0.2f, "HitEndEvent", null),
                (0.25f, "EndOfAttack", null), (0.4f, "EndOfAnima", () => melee.comboNum));
            Add(() => state.MagicAttacking, (0.2f, "addMagic", null), (0.4f, "EndOfMagicAnima", null));
            Add(() => state.Kicking && !state.MagicTargeting, (0.05f, "addKick", null), (0.3f, "EndOfKickAnima", null));
        }
        else if (kind == "enemy")
        {
            var state = GetComponentInParent<AIState>();
            Add(() => !state.IsSpawned && !state.isDead, (0.5f, "spawned", null));
            Add(() => state.MeleeAttacking, (0.1f, "AddStep", null), (0.2f, "HitStartEvent", null), (0.35f, "HitEndEvent", null), (0.6f, "endOfCut", null));
        }
    }

    void Add(Func<bool> start, params (float, string, Func<object>)[] events) { clips.Add((start, events)); was.Add(false); }

    void OnEnable() { for (int i = 0; i < was.Count; i++) was[i] = false; }

    void Update()
    {
        for (int i = 0; i < clips.Count; i++)
        {
            bool now = clips[i].start();
            if (now && !was[i]) StartCoroutine(Play(clips[i].events));
            was[i] = now;
        }
    }

    // Arguments are read when the clip starts, as the clip's own events carry them.
    IEnumerator Play((float at, string message, Func<object> arg)[] events)
    {
        var args = Array.ConvertAll(events, e => e.arg?.Invoke());
        float t = 0f;
        for (int i = 0; i < events.Length; i++)
        {
            yield return new WaitForSeconds(events[i].at - t);
            t = events[i].at;
            if (args[i] == null) SendMessage(events[i].message); else SendMessage(events[i].message, args[i]);
        }
    }
}

public static partial class Scenes
{
    /// <summary>An effect with nothing to show: a sprite that keeps its sorting order, gone after a moment.</summary>
    public static GameObject Effect(string name)
    {
        var go = Template(name);
        Add<SpriteRenderer>(go);
        Add<TestScript>(go);
        Add<ChildRotator>(go, r => r.childToRotate = Obj("sprite", go.transform));
        return go;
    }

    static CherWeapon Weapon(string name, Transform fighter, GameObject owner, int colorNum, GameObject hit, GameObject big = null)
    {
        var go = Obj(name, fighter);
        go.layer = WeaponLayer;
        Box(go, new Vector3(3.5f, 2f, 3.5f));
        return Add<CherWeapon>(go, w =>
        {
            w.CollisionMask = (1 << EnemyLayer) | (1 << WallLayer);
            w.colorNum = colorNum; w.Owner = owner; w.RushFrontForce = 3f; w.KnockBackForce = 0.5f;
            w.SlashEffect = hit; w.PreSlashEffect = hit; w.HitEffect = hit; w.HitEffect_Big = big ?? hit;
        });
    }

    /// <summary>The player: controller, health and input on the root, the fighter (combos, Animator) as its child.</summary>
    public static GameObject PlayerPrefab(bool second = false)
    {
        var player = Template(second ? "Player_2" : "Player");
        player.layer = PlayerLayer;
        Add<CapsuleCollider>(player);
        Add<CharacterBehaviorState>(player);
        Add<PlayerCotroller>(player, p => { p.ifSecondPlayer = second; p.longLight = Obj("LongLight", player.transform); });
        Add<HealthPlayer>(player);
        Add<InputController>(player);
        var fighter = Obj("Fighter", player.transform);
        Add<Animator>(fighter);
        var hit = Effect("HitEffect");
        var big = Effect("BigHitEffect");
        Add<CharacterMelee>(fighter, m =>
        {
            GameObject[] Set(string button, int colorNum, int count) =>
                Array.ConvertAll(new int[count], i => Weapon(button, fighter.transform, player, colorNum, hit, big).gameObject);
            m.attacks_X_lv1 = Set("X", 2, 3);
            m.attacks_Y_lv1 = Set("Y", 1, 2);
            m.attacks_B_lv1 = Set("B", 0, 3);
            m.SwordColliders = m.attacks_X_lv1;
            m.QteAttack = Weapon("Qte", fighter.transform, player, 2, hit).gameObject;
            Arm(m);
        });
        Add<Clips>(fighter, c => c.kind = "player");
        return player;
    }

    /// <summary>A melee grunt: controller, AI state, agent, body and health on the root; the melee child with its weapon.</summary>
    public static GameObject GruntPrefab() => EnemyPrefab<EnemyController>("Grunt", 60, e => e.deathSoundName = "snd_enemyDeath");

    /// <summary>An enemy built like the grunt, with the given controller; clips play its spawn and attacks unless left out.</summary>
    public static GameObject EnemyPrefab<T>(string name, int health, Action<T> set = null, bool clips = true) where T : EnemyControllerBase
    {
        var enemy = Body<AIState, HealthEnemy>(name, health);
        Add<T>(enemy, e => { e.CollisionWallMask = 1 << WallLayer; e.Parameters.Speed = 3f; set?.Invoke(e); });
        var melee = Melee<EnemyMelee>(enemy, clips);
        Add<SpriteRenderer>(melee.gameObject);
        var weapon = Obj("MeleeColliderSmall", melee.transform);
        Box(weapon, new Vector3(2.5f, 2f, 2.5f));
        Add<EnemyWeapon>(weapon, w => { w.CollisionMask = 1 << PlayerLayer; w.Damage = 10; w.Owner = enemy; w.RushFrontForce = 0.1f; });
        melee.MeleeColliderSmall = weapon;
        return enemy;
    }
}
