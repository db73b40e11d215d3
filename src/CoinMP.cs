/*
 * Coin variant whose pickup adds one experience point of expaColor.
 */
using UnityEngine;

public class CoinMP : Coin
{
    public int expaColor;

    public override void PickUp()
    {
        GameManager.Instance.AddWeaponExpa(expaColor, 1);
        Destroy(gameObject);
    }
}
