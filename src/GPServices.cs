using System;
using System.Collections.Generic;
using GooglePlayGames;

/// <summary>
/// Google Play Games services: sign-in, the achievements screen and the two leaderboards of
/// GPGSIds. Lives for the whole session, across scene loads.
/// </summary>
public class GPServices
{
    public static GPServices i = new GPServices();

    /// <summary>Rows of the revive leaderboard, centred on the player; unfilled rows have rank 0.</summary>
    public int reviveLeaderboardRows = 5;
    /// <summary>The best-distance leaderboard around the player, as last loaded; null before the first load.</summary>
    public List<LeaderboardEntry> reviveLeaderboard;

    public bool signedIn { get { return PlayGamesPlatform.Instance.IsAuthenticated(); } }

    public void Login(Action onSuccess, Action onFailure)
    {
        PlayGamesPlatform.Instance.Authenticate(success =>
        {
            if (success) onSuccess?.Invoke();
            else onFailure?.Invoke();
        });
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public void ShowAchievements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// Loads the best-distance rows around the player into reviveLeaderboard, padded to
    /// reviveLeaderboardRows with blank rows, then calls onLoaded with it.
    /// </summary>
    public void LoadReviveLeaderboard(Action<List<LeaderboardEntry>> onLoaded = null)
    {
        PlayGamesPlatform.Instance.LoadScores(GPGSIds.leaderboard_best_distance, reviveLeaderboardRows, scores =>
        {
            var entries = new List<LeaderboardEntry>();
            foreach (var score in scores)
                entries.Add(new LeaderboardEntry(score.rank, score.userName, -1, (int)score.value, score.userId == PlayGamesPlatform.Instance.userId));
            while (entries.Count < reviveLeaderboardRows) entries.Add(new LeaderboardEntry(0, "", -1, -1));
            reviveLeaderboard = entries;
            onLoaded?.Invoke(entries);
        });
    }

    /// <summary>onDone runs once the post is answered, whether or not it went through.</summary>
    public void PostDistanceToLeaderboard(int distance, Action onDone = null)
    {
        PlayGamesPlatform.Instance.ReportScore(distance, GPGSIds.leaderboard_best_distance, success => onDone?.Invoke());
    }

    public void PostScoreToLeaderboard(int score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, GPGSIds.leaderboard_best_score, null);
    }
}
