using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An eight-player knockout: four quarter-finals, two semi-finals and the final. Winners move on:
/// QuarterGame1/2 to SemiGame1 home/away, QuarterGame3/4 to SemiGame2, the semis to ChampGame.
/// </summary>
[System.Serializable]
public class TournamentInfo
{
    public TournamentGame QuarterGame1 = new TournamentGame();
    public TournamentGame QuarterGame2 = new TournamentGame();
    public TournamentGame QuarterGame3 = new TournamentGame();
    public TournamentGame QuarterGame4 = new TournamentGame();
    public TournamentGame SemiGame1 = new TournamentGame();
    public TournamentGame SemiGame2 = new TournamentGame();
    public TournamentGame ChampGame = new TournamentGame();

    /// <summary>
    /// A copy of the bracket game the player is playing; null when none is under way.
    /// </summary>
    public TournamentGame GameInProgress;

    public TournamentInfo()
    {
    }

    /// <summary>
    /// Pairs eight names in order: 0 v 1 in QuarterGame1, 2 v 3 in QuarterGame2, and so on.
    /// </summary>
    public TournamentInfo(IList<string> players)
    {
        QuarterGame1 = new TournamentGame { PlayerHome = players[0], PlayerAway = players[1] };
        QuarterGame2 = new TournamentGame { PlayerHome = players[2], PlayerAway = players[3] };
        QuarterGame3 = new TournamentGame { PlayerHome = players[4], PlayerAway = players[5] };
        QuarterGame4 = new TournamentGame { PlayerHome = players[6], PlayerAway = players[7] };
    }

    /// <summary>
    /// Bracket order; game i (below 6) feeds game 4 + i / 2, the home side for even i.
    /// </summary>
    TournamentGame[] Games
    {
        get { return new[] { QuarterGame1, QuarterGame2, QuarterGame3, QuarterGame4, SemiGame1, SemiGame2, ChampGame }; }
    }

    /// <summary>
    /// The first game in bracket order with both players known and no winner; null when the
    /// tournament is over.
    /// </summary>
    public TournamentGame GetNextGame()
    {
        return Games.FirstOrDefault(g => !string.IsNullOrEmpty(g.PlayerHome) && !string.IsNullOrEmpty(g.PlayerAway) && !g.HasWinner());
    }

    /// <summary>
    /// Copies the scores into the bracket game with the same pairing and moves its winner into the
    /// next round. A tie moves nobody on, so the game stays next.
    /// </summary>
    public void SetResult(TournamentGame result)
    {
        TournamentGame[] games = Games;
        for (int i = 0; i < games.Length; i++)
        {
            if (!games[i].IsSameAs(result)) continue;

            games[i].HomeScore = result.HomeScore;
            games[i].AwayScore = result.AwayScore;
            if (i < 6)
            {
                TournamentGame next = games[4 + i / 2];
                if (i % 2 == 0) next.PlayerHome = games[i].Winner();
                else next.PlayerAway = games[i].Winner();
            }
            return;
        }
    }
}
