using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard panel: shows the top rows of one statistic in the scroller below it.
/// </summary>
public class PlayFabLeaderboardUI : MonoBehaviour
{
    public Text Title;
    public LeaderboardScrollerController Scroller;
    public int MaxRows = 100;

    void Awake()
    {
        if (Scroller == null)
            Scroller = GetComponentInChildren<LeaderboardScrollerController>();
    }

    public void Init(string statisticName, string title)
    {
        Title.text = title;

        var request = new GetLeaderboardRequest()
        {
            StatisticName = statisticName,
            StartPosition = 0,
            MaxResultsCount = MaxRows
        };
        PlayFabClientAPI.GetLeaderboard(request, onGetLeaderboard, onGetLeaderboardError);
    }

    private void onGetLeaderboard(GetLeaderboardResult result)
    {
        var rows = new List<LeaderboardData>();
        foreach (PlayerLeaderboardEntry entry in result.Leaderboard)
        {
            rows.Add(new LeaderboardData() { Rank = entry.Position + 1, Name = entry.DisplayName ?? entry.PlayFabId, Value = entry.StatValue });
        }

        // SetData needs at least one row, so an empty board hides the scroller.
        Scroller.gameObject.SetActive(rows.Count > 0);
        if (rows.Count > 0)
        {
            // The controller sets the delegate in Start, which may not have run yet.
            Scroller.myScroller.Delegate = Scroller;
            Scroller.SetData(rows);
        }
    }

    private void onGetLeaderboardError(PlayFabError error)
    {
        Debug.Log("Error getting leaderboard: " + error.ErrorMessage);
        Scroller.gameObject.SetActive(false);
    }
}
