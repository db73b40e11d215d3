/*
 * Serializable bundle of tunable character numbers for speed, dash, health and stamina. The Header
 * and Space attributes group them in the Unity inspector. It holds only default values and has no
 * logic.
 */
using UnityEngine;

[System.Serializable]
public class CharacterBehaviorParameters
{
    [Space(10)]
    [Header("Speed")]
    public float MovementSpeed = 8f;
    public float vertSpeedKoef = 1f;
    [Space(10)]
    [Header("Dash")]
    public float DashDuration = .15f;
    public float DashForce = 100f;
    public float DashCooldown = 2f;
    public int DashCost = 15;

    [Space(10)]
    [Header("Health")]
    public int MaxHealth = 100;
    public float GettingDemageTimer = 0.5f;

    [Space(10)]
    [Header("Stamina")]
    public int MaxStamina = 100;
    public float StaminaRegenSpeed = 0.2f;
}
