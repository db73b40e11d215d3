/*
 * Coin variant whose pickup adds cost as player health.
 */
using UnityEngine;

public class CoinHP : Coin
{
    public override void PickUp()
    {
        GameManager.Instance.Player._HealthPlayer.AddHP(cost);
        Destroy(gameObject);
    }
}
