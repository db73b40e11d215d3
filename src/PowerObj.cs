/*
 * A timed target for MGZone_Power. StartGame arms it and starts the countdown. If the countdown
 * runs out first, it refills health, disarms and sends "GameFail" to its parent. Taking MaxHealth
 * damage first disarms it and sends "GameWin". Each attack id counts once, and damage numbers are
 * spawned for hits.
 */
using UnityEngine;

public class PowerObj : HitObject, CanTakeDamage
{
    /// <summary>
    /// Refilled only in Awake and GameFail, not in StartGame.
    /// </summary>
    int CurrentHealth;
    public int MaxHealth = 100;
    float gameTimer;
    public float gameTime = 10;

    public GameObject DamageNumber;
    int rulesColor = -1;
    /// <summary>
    /// The attack id of the last counted hit, used to ignore repeats of the same attack.
    /// </summary>
    public float LastHitObject { get; set; }


    private void Awake()
    {
        CurrentHealth = MaxHealth;
    }

    public void StartGame()
    {
        gameTimer = gameTime;
        ifUsable = true;
    }


    void Update()
    {
        if (!ifUsable)
            return;

        gameTimer -= Time.deltaTime;

        // Fires once, because GameFail clears ifUsable and stops this countdown.
        if (gameTimer <= 0)
        {
            GameFail();
        }
    }


    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!ifUsable)
            return false;

        if (CurrentHealth == 0)
            return false;

        // A second call with the same attackNum is rejected, so a single attack damages only once.
        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        // At -1, its starting value, any color deals damage. A mismatching color shows a 0 number
        // and still reports the hit as taken.
        if (rulesColor == -1 || rulesColor == someIntColor)
        {
            CurrentHealth -= damage;

            AddDamageNumbers(damage);

            // Example: with MaxHealth 100 and hits of 30, health goes 70, 40, 10, then -20. That
            // triggers the win and is clamped to 0.
            if (CurrentHealth <= 0)
            {
                EndGame();

                CurrentHealth = 0;
                return true;
            }
            return true;
        }
        else
        {
            AddDamageNumbers(0, true);
            return true;
        }


    }

    void GameFail()
    {
        CurrentHealth = MaxHealth;
        ifUsable = false;
        transform.parent.SendMessage("GameFail");
    }

    void EndGame()
    {
        ifUsable = false;
        transform.parent.SendMessage("GameWin");
    }

    public void AddDamageNumbers(int damage, bool someBool = false)
    {
        // A zero number is shown only when forced by the flag, as for the wrong-color case.
        if (damage == 0 && !someBool)
            return;
        Quaternion newRot = new Quaternion(0, 0, 0, 0);
        GameObject go = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), newRot);
        go.SendMessage("SetNumber", damage);
    }

    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }
}
