using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

/// <summary>
/// A leaderboard row in the scroller: rank, name and value.
/// </summary>
public class LeaderboardCellView : EnhancedScrollerCellView
{
    public Text RankText;
    public Text NameText;
    public Text ValueText;

    public void SetData(LeaderboardData data)
    {
        RankText.text = data.Rank.ToString();
        NameText.text = data.Name;
        ValueText.text = data.Value.ToString("N0");
    }
}
