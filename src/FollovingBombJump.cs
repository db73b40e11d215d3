using UnityEngine;

/// <summary>
/// Bomb minion of BombSpawner: it hops toward the nearest player and blows up beside it. A kick
/// (ifKicked, set by addImpulseFromEnemy) sends it flying; a kicked bomb that reaches its spawner
/// knocks the spawner out (BombSpawner.OnTriggerEnter). Dying tells parentSpawner (base DoDeath).
/// </summary>
public class FollovingBombJump : EnemyControllerBase
{
    /// <summary>Seconds between hops; each hop pushes it Parameters.Speed / 10 per reference frame.</summary>
    public float jumpTime = 0.8f;
    public float boomDistance = 1f;
    /// <summary>Explosion left where it blows up (e.g. a RadiusBomb prefab).</summary>
    public GameObject BoomObj;
    float jumpTimer;

    public override void Awake()
    {
        base.Awake();
        State.Initialize();
        State.IsSpawned = true;
    }

    public override void Update()
    {
        if (isPaused || isDead) return;
        base.Update();
        if (isDead || ifKicked) return;
        if ((GetPlayerTransform().position - transform.position).magnitude < boomDistance)
        {
            DoDeath();
            return;
        }
        jumpTimer -= Time.deltaTime;
        if (jumpTimer < 0)
        {
            jumpTimer = jumpTime;
            GetDirection();
            ImpulseForce = _direction * Parameters.Speed * 0.1f;
        }
    }

    /// <summary>Moves by the hop or kick and decays it as the other enemies do; walls stop it.</summary>
    public override void LateUpdate()
    {
        if (isPaused || isDead) return;
        float koef = Time.deltaTime / 0.01656635f;
        Vector3 step = ImpulseForce * koef;
        step.y = 0;
        if (CheckWallInStep(step) != Vector3.zero) ImpulseForce = Vector3.zero;
        else transform.position += step;
        ImpulseForce *= 1f - (1f - ImpulseForceKoef) * koef;
        if (ImpulseForce.magnitude < 0.1f) ifKicked = false;
    }

    public override void DoDeath()
    {
        if (isDead) return;
        isDead = true;
        State.isDead = true;
        if (BoomObj != null) Instantiate(BoomObj, transform.position, transform.rotation);
        base.DoDeath();
        Destroy(gameObject);
    }
}
