/*
 * Runs the single-player tournament from character select through the bracket, the simulated
 * computer games, the player's own games and the champion's rewards. Tourney, Games and Decided
 * read the seven games of the current tournament in quarter, semi and final order, so the number
 * decided tracks progress. ToBracket seeds Random before entering so that the draw and simulated
 * results repeat; WaitForPlay, StartOwnGame and WinOwnGame chain to reach and win the player's
 * next game. TourneyWins reads the leaderboard statistic so the tests can check that a title is
 * reported once.
 */
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TournamentTests : GameTest
{
    static TournamentInfo Tourney => Me.CurrentTournament;
    /// <summary>
    /// The order matters: Take(4) picks the quarter-finals.
    /// </summary>
    static TournamentGame[] Games => new[] { Tourney.QuarterGame1, Tourney.QuarterGame2, Tourney.QuarterGame3, Tourney.QuarterGame4, Tourney.SemiGame1, Tourney.SemiGame2, Tourney.ChampGame };
    static int Decided => Games.Count(g => g.HasWinner());

    // Main menu → Tournament → character select → Select → the bracket.
    void ToBracket(int seed)
    {
        // Seeding first repeats the draw and the scores; the tie check relies on seed 1.
        Random.InitState(seed);
        ToMainMenu();
        Do("click TournamentButton", "wait 1", "click SelectButton");
        // Polls up to 40 times in 0.05 s steps (2 s) for the bracket scene.
        for (int i = 0; i < 40 && EngineLoop.CurrentScene != "3Tournament"; i++) Do("wait 0.05");
        Assert.Equal("3Tournament", EngineLoop.CurrentScene);
    }

    // The bracket slot that offers Play, once the computer games before it are simmed.
    string WaitForPlay()
    {
        for (int i = 0; i < 60; i++)
        {
            // The playable slot is the one with an enabled Button; after 60 polls (30 s) without
            // one, the method returns null.
            var slot = Object.FindObjectsOfType<TourneyChar>().FirstOrDefault(t => t.GetComponent<Button>().enabled);
            if (slot != null) return slot.name;
            Do("wait 0.5");
        }
        return null;
    }

    // Play on the bracket, Start on the VS screen; waits for the jump ball.
    void StartOwnGame()
    {
        Do("click " + WaitForPlay(), "wait 1.1");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
        Do("click StartGameButton");
        // Up to 300 polls of 0.1 s (30 s), which also cover GameLogic not existing yet after the
        // scene load.
        for (int i = 0; i < 300 && (GameLogic.Instance == null || GameLogic.Instance.State != GameState.JUMP_BALL_IN_AIR); i++) Do("wait 0.1");
    }

    // Takes the jump ball, drops it through the away hoop and lets the clock run out: a 2-0 win.
    void WinOwnGame()
    {
        StartOwnGame();
        // The ball falls, player 1 jumps with UpArrow and heads it, and then it is moved above the
        // away hoop at x 270 and through it.
        Do("velocity basketball 0 -100", "wait 0.1", "press UpArrow", "wait 0.1", "release UpArrow", "hit basketball HeadCollider#1",
           "wait 1.2", "move basketball 270 80", "wait 0.1", "move basketball 270 20", "wait 0.1");
        // Runs out the clock in 0.5 s steps, at most 60 s.
        for (int i = 0; i < 120 && GameTime.Instance.TotalSecondsLeft > 0; i++) Do("wait 0.5");
        // The floor hit ends the game, and the results screen leads back to the bracket.
        Do("hit basketball Floor", "wait 8", "click TapToContinueButton", "wait 2", "click ContinueButton", "wait 1.1");
        Assert.Equal("3Tournament", EngineLoop.CurrentScene);
    }

    static int TourneyWins()
    {
        int wins = 0;
        // wins is returned right after the call, so it holds a value only if the callback has run
        // by then; it takes the first entry's value, or 0 for an empty leaderboard.
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = "TourneyWins" },
            r => wins = r.Leaderboard.Select(e => e.StatValue).FirstOrDefault(), e => { });
        return wins;
    }

    [Fact]
    public void CharacterSelectStepsThroughOwnedPlayersAndOpensTheBracket()
    {
        ToMainMenu();
        // Only Ace and Braaains are owned, so Next wraps from Braaains back to Ace.
        Do("click RateButton", "click TournamentButton", "wait 1");
        Assert.Equal("2CharacterSelect", EngineLoop.CurrentScene);
        Assert.Equal("ACE", TextOf("PlayerName"));
        Do("click PlayerNextButton");
        Assert.Equal("BRAAAINS", TextOf("PlayerName"));
        Do("click PlayerNextButton");
        Assert.Equal("ACE", TextOf("PlayerName"));
        // Prev leaves Braaains selected, and the selection is still there on the next visit.
        Do("click PlayerPrevButton", "click BackButton", "wait 1.1");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);

        Do("click TournamentButton", "wait 1");
        Assert.Equal("BRAAAINS", TextOf("PlayerName"));
        Do("click SelectButton", "wait 1.1");
        Assert.Equal("3Tournament", EngineLoop.CurrentScene);
        Assert.Equal("Braaains", Me.CurrentPlayer);
        // The chosen player sits in one of the four quarter-finals.
        Assert.Contains(Games.Take(4), g => g.HasPlayer("Braaains"));
    }

    [Fact]
    public void ANewBracketSeatsThePlayerAndSimsComputerGamesOneAtATime()
    {
        ToBracket(1);
        var names = Games.Take(4).SelectMany(g => new[] { g.PlayerHome, g.PlayerAway }).ToList();
        // Eight distinct names fill the four quarter-finals.
        Assert.Equal(8, names.Distinct().Count());
        Assert.Contains("Ace", names);
        // Ace is never in Q1, the first game simmed.
        Assert.Contains(Games.Take(4), g => g.HasPlayer("Ace") && !g.IsSameAs(Tourney.QuarterGame1));
        Assert.Equal(0, Decided);

        // Q1 is simmed 2 s after the bracket shows, its result shown and moved on 2.5 s later; the next sim 3 s after.
        Do("wait 1.9");
        Assert.Equal(0, Decided);
        Do("wait 0.2");
        Assert.Equal(1, Decided);
        Assert.Equal("", Tourney.SemiGame1.PlayerHome);
        Do("wait 2.5");
        string winner = Tourney.QuarterGame1.Winner();
        Assert.Equal(winner, Tourney.SemiGame1.PlayerHome);
        Assert.False(Get<TourneyChar>("SemiGame1Home").IsUnknown);
        // With this seed Q2's first draw is 15-15: the tie moves nobody on and the game is simmed again.
        Do("wait 3");
        Assert.Equal(1, Decided);
        Assert.Equal("", Tourney.SemiGame1.PlayerAway);
        // The new sim of Q2 finishes within 5.5 s more.
        Do("wait 5.5");
        Assert.Equal(2, Decided);

        // The winner and its place in the semi-final survive a restart.
        Restart();
        Assert.Equal(winner, Tourney.QuarterGame1.Winner());
        Assert.Equal(winner, Tourney.SemiGame1.PlayerHome);
    }

    [Fact]
    public void OwnGameOpensTheFixedVsScreenAndAQuitCountsAsALoss()
    {
        Random.InitState(5);
        ToMainMenu();
        // A two-player quick game before leaves two users counted; the tournament opponent must still be the computer.
        Do("click QuickGame2PButton", "wait 1", "click BackButton", "wait 2", "click TournamentButton", "wait 1", "click SelectButton", "wait 1");
        string slot = WaitForPlay();
        Do("click " + slot, "wait 1.1");
        TournamentGame mine = Tourney.GetNextGame();
        // The opponent is whichever side of the own game is not Ace.
        string opponent = mine.PlayerHome == "Ace" ? mine.PlayerAway : mine.PlayerHome;
        Assert.Equal("ACE", TextOf("Player1Name"));
        Assert.Equal(opponent.ToUpper(), TextOf("Player2Name"));
        // The tournament VS screen hides the selection panel, so the pairing cannot be changed.
        Assert.False(Active("SelectPanelLeft"));
        Do("click BackButton", "wait 2");
        Assert.Equal("3Tournament", EngineLoop.CurrentScene);

        StartOwnGame();
        // The opponent is computer-driven despite the earlier two-player game.
        Assert.NotNull(GameLogic.Instance.Player2.GetComponent<OpponentInput>());
        Do("click PauseButton", "click QuitFromPauseButton", "click ConfirmQuitButton", "wait 1.1");
        Assert.Equal("3Tournament", EngineLoop.CurrentScene);
        // The quit is recorded 2.1 s later as a loss for Ace, adding one decided game; the next
        // computer game follows within 5.6 s more.
        int before = Decided;
        Do("wait 2.1");
        Assert.Equal(opponent, Games.First(g => g.IsSameAs(mine)).Winner());
        Assert.False(Get<TourneyChar>(slot).IsUnknown);
        Assert.Equal(before + 1, Decided);
        Do("wait 5.6");
        Assert.Equal(before + 2, Decided);

        Do("click RestartButton");
        Assert.True(Active("NewTournamentButton"));
        Do("click BackButton", "wait 1.1");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
    }

    [Fact]
    public void AChampionUnlocksTheNextPlayerAndIsReportedOnce()
    {
        ToBracket(1);
        WinOwnGame();
        WinOwnGame();
        WinOwnGame();
        // Three wins take Ace through the quarter-final, semi-final and final.
        Do("wait 2.1");
        Assert.Equal("Ace", Tourney.ChampGame.Winner());
        Assert.True(Active("UnlockPanel"));
        string unlocked = Get<PlayerCardScrollable>("UnlockPanel").ItemName;
        // The unlocked player is the second entry of AllPlayerNames.
        Assert.Equal(GlobalContent.Instance.AllPlayerNames[1], unlocked);
        Assert.Equal(1, TourneyWins());

        Do("click UnlockContinueButton");
        Assert.True(Active("NewTournamentButton"));
        Do("click BackButton", "wait 1.1");
        Assert.Equal("2CharacterSelect", EngineLoop.CurrentScene);
        // Entering the finished bracket again shows no unlock panel and reports no second win.
        Do("click SelectButton", "wait 3.1");
        Assert.False(Active("UnlockPanel"));
        Assert.True(Active("NewTournamentButton"));
        Assert.Equal(1, TourneyWins());

        Do("click NewTournamentButton", "wait 1.1");
        // A new tournament starts with no decided games.
        Assert.Equal(0, Decided);
        Restart();
        // The unlock is saved: after a restart the player is owned and listed as unlocked.
        Assert.NotNull(Me.GetMyPlayerInfo(unlocked));
        Assert.Contains(unlocked, GlobalContent.Instance.UnlockedPlayerNames);
    }

    [Fact]
    public void AWinWithNothingLeftToUnlockIsReportedOnce()
    {
        // Every player owned: no unlock panel; later visits to the finished bracket must not report the win again.
        ToBracket(1);
        // With every player owned, the title has nothing to unlock.
        foreach (string name in GlobalContent.Instance.AllPlayerNames) GlobalPlayerInfo.UnlockPlayer(name);
        WinOwnGame();
        WinOwnGame();
        WinOwnGame();
        Do("wait 2.1");
        Assert.Equal("Ace", Tourney.ChampGame.Winner());
        Assert.False(Active("UnlockPanel"));
        // Two more visits to the finished bracket must leave the reported total at one.
        Do("click BackButton", "wait 1.1", "click SelectButton", "wait 1.1", "click BackButton", "wait 1.1", "click SelectButton", "wait 1.1");
        Assert.Equal(1, TourneyWins());
    }
}
