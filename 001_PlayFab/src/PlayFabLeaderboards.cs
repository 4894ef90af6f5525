using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Reports the leaderboard statistics. The server keeps the best "Points" and "MarginOfVictory"
/// and adds up "CareerWins" and "TourneyWins".
/// </summary>
public static class PlayFabLeaderboards
{
    public static void ReportPostGameStats(int homeScore, int awayScore, string player1Name, string player2Name, PlayFabClientAPI.UpdateUserStatisticsCallback onReported, ErrorCallback onError)
    {
        var stats = new Dictionary<string, int>() { { "Points", homeScore } };
        if (homeScore > awayScore)
        {
            stats.Add("MarginOfVictory", homeScore - awayScore);
            stats.Add("CareerWins", 1);
        }
        ReportStats(stats, onReported, onError);
    }

    // Only the final counts as a tournament win.
    public static void ReportTourneyWin(bool isChampionship)
    {
        if (isChampionship)
        {
            ReportStats(new Dictionary<string, int>() { { "TourneyWins", 1 } }, null, null);
        }
    }

    private static void ReportStats(Dictionary<string, int> stats, PlayFabClientAPI.UpdateUserStatisticsCallback onReported, ErrorCallback onError)
    {
        // Signing out clears only PlayFabManager's session, so it is checked here.
        if (PlayFabManager.IsAuthenticated)
        {
            PlayFabClientAPI.UpdateUserStatistics(new UpdateUserStatisticsRequest() { UserStatistics = stats }, onReported, onError);
        }
    }
}
