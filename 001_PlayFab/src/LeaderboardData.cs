/// <summary>
/// One leaderboard row.
/// </summary>
public class LeaderboardData
{
    public int Rank;
    public string Name;
    public int Value;
}
