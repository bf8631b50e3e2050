// Stand-in for the Google Play Games plugin (GooglePlayGames): sign-in works locally; posted scores and achievement steps are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GooglePlayGames
{
    /// <summary>One row of a loaded leaderboard.</summary>
    public class PlayGamesScore
    {
        public int rank;
        public string userId;
        public string userName;
        public long value;
    }

    /// <summary>Progress of one incremental achievement.</summary>
    public class PlayGamesAchievement
    {
        public string id;
        public int currentSteps;
        public int totalSteps;
        public bool unlocked => currentSteps >= totalSteps;
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>The local player, as the service would name them.</summary>
        public string userId = "local";
        public string userName = "Player";

        bool authenticated;
        // leaderboard id -> user id -> best posted score
        readonly Dictionary<string, Dictionary<string, PlayGamesScore>> boards = new Dictionary<string, Dictionary<string, PlayGamesScore>>();
        readonly Dictionary<string, PlayGamesAchievement> achievements = new Dictionary<string, PlayGamesAchievement>();

        public bool IsAuthenticated() { return authenticated; }

        /// <summary>Signs the local player in at once and reports success.</summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("[PlayGames] signed in as " + userName);
            callback?.Invoke(true);
        }

        public void SignOut()
        {
            authenticated = false;
            Console.WriteLine("[PlayGames] signed out");
        }

        /// <summary>Keeps the player's best score on the board; fails when not signed in.</summary>
        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (!authenticated) { callback?.Invoke(false); return; }
            if (!boards.TryGetValue(leaderboardId, out var board)) boards[leaderboardId] = board = new Dictionary<string, PlayGamesScore>();
            if (!board.TryGetValue(userId, out var row) || row.value < score)
                board[userId] = new PlayGamesScore { userId = userId, userName = userName, value = score };
            Console.WriteLine("[PlayGames] score " + score + " posted to " + leaderboardId);
            callback?.Invoke(true);
        }

        /// <summary>
        /// Loads up to rowCount rows ranked by value (highest first), the window centred on the
        /// local player when they have a score; an empty list when not signed in.
        /// </summary>
        public void LoadScores(string leaderboardId, int rowCount, Action<List<PlayGamesScore>> callback)
        {
            var rows = new List<PlayGamesScore>();
            if (authenticated && boards.TryGetValue(leaderboardId, out var board))
            {
                var ranked = board.Values.OrderByDescending(r => r.value).ToList();
                int player = ranked.FindIndex(r => r.userId == userId);
                int start = Math.Max(0, Math.Min(player - rowCount / 2, ranked.Count - rowCount));
                for (int n = start; n < ranked.Count && rows.Count < rowCount; n++)
                    rows.Add(new PlayGamesScore { rank = n + 1, userId = ranked[n].userId, userName = ranked[n].userName, value = ranked[n].value });
            }
            callback?.Invoke(rows);
        }

        /// <summary>
        /// Adds steps toward an achievement unlocked at totalSteps (steps stop there); fails when
        /// not signed in.
        /// </summary>
        public void IncrementAchievement(string achievementId, int steps, int totalSteps, Action<bool> callback)
        {
            if (!authenticated) { callback?.Invoke(false); return; }
            if (!achievements.TryGetValue(achievementId, out var a)) achievements[achievementId] = a = new PlayGamesAchievement { id = achievementId, totalSteps = totalSteps };
            bool wasUnlocked = a.unlocked;
            a.currentSteps = Math.Min(a.totalSteps, a.currentSteps + steps);
            if (a.unlocked && !wasUnlocked) Console.WriteLine("[PlayGames] achievement unlocked: " + achievementId);
            callback?.Invoke(true);
        }

        /// <summary>Stands in for the achievements screen: prints every achievement's progress.</summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("[PlayGames] achievements:" + (achievements.Count == 0 ? " none" : ""));
            foreach (var a in achievements.Values)
                Console.WriteLine("  " + a.id + " " + a.currentSteps + "/" + a.totalSteps + (a.unlocked ? " unlocked" : ""));
        }
    }
}
