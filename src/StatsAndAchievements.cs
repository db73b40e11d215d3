using Steamworks;
using UnityEngine;

/// <summary>
/// Stores achievements and the arena score with Steam.
/// </summary>
public class StatsAndAchievements : MonoBehaviour
{
    public static StatsAndAchievements Instance { get; private set; }

    public string leaderboardName = "Arena";

    void Awake()
    {
        Instance = this;
    }

    public void UnlockAchievement(string achievementId)
    {
        SteamUserStats.SetAchievement(achievementId);
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// The arena time in whole seconds goes to the leaderboard.
    /// </summary>
    public void UpdateScore(int score)
    {
        SteamUserStats.UploadLeaderboardScore(leaderboardName, score);
    }
}
