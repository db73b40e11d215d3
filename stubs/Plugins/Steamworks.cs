// Stand-in for Steamworks.NET: the type names SteamScript declares, and SteamUserStats keeping achievements and
// leaderboard scores in memory for the process (no Steam).
using System.Collections.Generic;

namespace Steamworks
{
    public class Callback<T> { }

    public struct GameOverlayActivated_t { }

    public static class SteamUserStats
    {
        static readonly HashSet<string> achievements = new HashSet<string>();
        static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

        public static bool SetAchievement(string pchName) { achievements.Add(pchName); return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = achievements.Contains(pchName); return true; }

        public static bool StoreStats() => true;

        /// <summary>Keeps the board's best score, the lowest (the arena board ranks run times); answers whether this one is the new best.</summary>
        public static bool UploadLeaderboardScore(string leaderboardName, int score)
        {
            if (bestScores.TryGetValue(leaderboardName, out int best) && best <= score) return false;
            bestScores[leaderboardName] = score;
            return true;
        }

        /// <summary>The board's best score, 0 if it has none.</summary>
        public static int GetLeaderboardScore(string leaderboardName) => bestScores.TryGetValue(leaderboardName, out int best) ? best : 0;
    }
}
