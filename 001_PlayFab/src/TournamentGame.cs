/// <summary>
/// One bracket game. Player names are empty until the feeding games are decided; 0-0 is unplayed.
/// </summary>
[System.Serializable]
public class TournamentGame
{
    public string PlayerHome = string.Empty;
    public string PlayerAway = string.Empty;
    public int HomeScore;
    public int AwayScore;

    public TournamentGame()
    {
    }

    public TournamentGame(TournamentGame game)
    {
        PlayerHome = game.PlayerHome;
        PlayerAway = game.PlayerAway;
        HomeScore = game.HomeScore;
        AwayScore = game.AwayScore;
    }

    /// <summary>
    /// Equal scores, including an unplayed 0-0, have no winner.
    /// </summary>
    public bool HasWinner()
    {
        return HomeScore != AwayScore;
    }

    /// <summary>
    /// The winner's name, or "" when there is none.
    /// </summary>
    public string Winner()
    {
        if (HomeScore > AwayScore) return PlayerHome;
        if (AwayScore > HomeScore) return PlayerAway;
        return string.Empty;
    }

    public bool HasPlayer(string playerName)
    {
        return !string.IsNullOrEmpty(playerName) && (SameName(PlayerHome, playerName) || SameName(PlayerAway, playerName));
    }

    /// <summary>
    /// The same game, or the same pairing whatever the scores; false for null or another game whose
    /// players are not known yet. Names meet at most once in a bracket, so the pairing identifies the game.
    /// </summary>
    public bool IsSameAs(TournamentGame game)
    {
        return game == this || game != null
            && !string.IsNullOrEmpty(PlayerHome) && !string.IsNullOrEmpty(PlayerAway)
            && SameName(PlayerHome, game.PlayerHome) && SameName(PlayerAway, game.PlayerAway);
    }

    static bool SameName(string a, string b)
    {
        return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
    }
}
