using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A spell or combo prefab: a trigger on the weapon layer that hits enemies and knows the walls.</summary>
    public static T Spell<T>(string name, Action<T> set = null, bool sphere = false) where T : BaseMagic
    {
        var go = Template(name);
        go.layer = WeaponLayer;
        if (sphere) Add<SphereCollider>(go, c => { c.radius = 1.5f; c.isTrigger = true; });
        else Box(go, new Vector3(2, 2, 2));
        return Add<T>(go, m =>
        {
            m.CollisionMask = 1 << EnemyLayer; m.CollisionWallMask = 1 << WallLayer;
            m.anima = Obj("anima", go.transform); m.HitEffect = Effect(name + "Hit");
            set?.Invoke(m);
        });
    }

    /// <summary>The XXB claw: flies out, waits, then homes back to its player.</summary>
    public static Kogti Claw() => Spell<Kogti>("Kogti", k =>
    {
        k.speed = 20f; k.Damage = 10;
        k.sprites = new Sprite[9];
        k.sprite1 = Add<SpriteRenderer>(Obj("claw", k.transform));
        k.spriteRen = new[] { k.sprite1 };
        k.particles = new[] { Add<ParticleSystem>(Obj("trail", k.transform)) };
    });

    /// <summary>The sticky bomb of XBB/BXX/XBY (colour 0/2/1), which leaves a radius blast.</summary>
    public static StickyTimerBomb StickyBomb(int colorNum) => Spell<StickyTimerBomb>("StickyBomb" + colorNum, b =>
    {
        b.colorNum = colorNum; b.BoomTimer = 1f;
        b.Bomb = Spell<RadiusBoom>("RadiusBoom", r => { r.Damage = 25; r.colorNum = -1; }).gameObject;
    });

    /// <summary>The player's combos in the order of their rules, its spells and its kick.</summary>
    public static readonly string[] ComboRules = { "XXB", "XXA", "BBA", "XXY", "YXX", "XBB", "BXX", "XBY" };

    static void Arm(CharacterMelee m)
    {
        m.combosRules = ComboRules;
        m.combos = new[]
        {
            Claw().gameObject,
            Spell<FireLine>("FireLine", f => { f.Damage = 15; f.colorNum = 2; }).gameObject,
            Spell<FireOnGround>("FireOnGround", f => { f.Damage = 5; f.ifDoFirstDamage = true; f.EndTimer = 2f; }).gameObject,
            Spell<Frost>("Frost", f => { f.Damage = 10; f.CollideAfter = 0.1f; f.CollideEndAfter = 0.2f; }).gameObject,
            Spell<FrostOnGround>("FrostOnGround", f => { f.Damage = 5; f.ifDoFirstDamage = true; f.EndTimer = 2f; }).gameObject,
            StickyBomb(0).gameObject, StickyBomb(2).gameObject, StickyBomb(1).gameObject,
        };
        m.Magic = new[] { Spell<FireBall>("FireBall", f => { f.Damage = 10; f.speed = 10f; f.lifeTime = 2f; }, true).gameObject };
        m.kick = Spell<Kick>("Kick").gameObject;
    }
}
