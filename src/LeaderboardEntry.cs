/// <summary>
/// Holds one leaderboard row: rank, name, score, distance and a flag for the player's own row. The
/// empty constructor sets every number to -1 and the name to empty.
/// </summary>
public class LeaderboardEntry
{
    public int rank;
    public string name;
    public int score;
    public int distance;
    public bool isPlayer;

    public LeaderboardEntry()
    {
        rank = -1;
        name = "";
        score = -1;
        distance = -1;
        isPlayer = false;
    }

    public LeaderboardEntry(int rank, string name, int score, int distance, bool isPlayer = false)
    {
        this.rank = rank;
        this.name = name;
        this.score = score;
        this.distance = distance;
        this.isPlayer = isPlayer;
    }
}
