using GooglePlayGames;

/// <summary>
/// Progress toward the incremental achievements of GPGSIds. Each Add call adds its amount to every
/// achievement of its group; an achievement unlocks when its steps reach its threshold. Progress
/// is kept by the service, so nothing counts while the player is not signed in.
/// </summary>
public class Achievements
{
    public static Achievements i = new Achievements();

    /// <summary>Games started: 10, 25, 50, 100, 250.</summary>
    public void AddGameRan()
    {
        Add(1, GPGSIds.achievement_interested, 10);
        Add(1, GPGSIds.achievement_engaged, 25);
        Add(1, GPGSIds.achievement_dedicated, 50);
        Add(1, GPGSIds.achievement_hooked, 100);
        Add(1, GPGSIds.achievement_addicted, 250);
    }

    /// <summary>Head starts used: 1, 10.</summary>
    public void AddHeadstart()
    {
        Add(1, GPGSIds.achievement_headstart, 1);
        Add(1, GPGSIds.achievement_impatient, 10);
    }

    /// <summary>No achievement of GPGSIds is about abilities, so a use counts toward none.</summary>
    public void AddUsedAbility()
    {
    }

    /// <summary>Revives: 10.</summary>
    public void AddRevive()
    {
        Add(1, GPGSIds.achievement_necromancer, 10);
    }

    /// <summary>Coins collected, all runs together: 1,000, 10,000, 100,000.</summary>
    public void AddCoins(int coins)
    {
        Add(coins, GPGSIds.achievement_greedy, 1000);
        Add(coins, GPGSIds.achievement_banker, 10000);
        Add(coins, GPGSIds.achievement_numismatist, 100000);
    }

    /// <summary>Score, all runs together: 10,000, 50,000, 100,000, 500,000, 1,000,000.</summary>
    public void AddScore(int score)
    {
        Add(score, GPGSIds.achievement_novice, 10000);
        Add(score, GPGSIds.achievement_skilled, 50000);
        Add(score, GPGSIds.achievement_experienced, 100000);
        Add(score, GPGSIds.achievement_master, 500000);
        Add(score, GPGSIds.achievement_grand_master, 1000000);
    }

    /// <summary>Metres run, all runs together: 5,000, 10,000, 42,195, 100,000.</summary>
    public void AddDistance(int metres)
    {
        Add(metres, GPGSIds.achievement_5k_runner, 5000);
        Add(metres, GPGSIds.achievement_10k_runner, 10000);
        Add(metres, GPGSIds.achievement_marathoner, 42195);
        Add(metres, GPGSIds.achievement_100k_runner, 100000);
    }

    void Add(int steps, string id, int threshold)
    {
        if (steps > 0) PlayGamesPlatform.Instance.IncrementAchievement(id, steps, threshold, null);
    }
}
