/*
 * Drives the online lobby and the shared match through commands that make the peer join, leave,
 * send calls, spawn objects and stream positions. PhotonPeer.Sent records each outgoing call by
 * method, arguments and view, and the Sent and Last helpers read those records. ToLobby reaches
 * the lobby and MeetAndStart goes on from there into the match, so most tests call them in that
 * order. The checks cover status text, UI labels, scene changes and the GlobalPlayerInfo fields
 * the match reads.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The online lobby (10Multiplayer) and the shared match (5BBall), with the host's peer as the other player.
/// </summary>
public class MultiplayerTests : GameTest
{
    /// <summary>
    /// Counts recorded calls across the whole test so far, so an expected count includes calls from
    /// every earlier step.
    /// </summary>
    static int Sent(string method) => PhotonPeer.Sent.Count(m => m.Method == method);

    /// <summary>
    /// Arguments of the most recent call with this method; Last throws when none was sent, which
    /// fails the test.
    /// </summary>
    static object[] Last(string method) => PhotonPeer.Sent.Last(m => m.Method == method).Args;

    /// <summary>
    /// The status log joins its lines with \r\n, so tests compare either the whole text or its
    /// ending.
    /// </summary>
    static string Status => TextOf("StatusText");

    /// <summary>
    /// The steps in first run on the main menu before the Multiplayer button; for example, letting
    /// the peer join first makes this side join that room instead of creating one.
    /// </summary>
    void ToLobby(params string[] first)
    {
        ToMainMenu();
        Do(first);
        // The two-second wait covers the scene change before the check.
        Do("click MultiplayerButton", "wait 2");
        Assert.Equal("10Multiplayer", EngineLoop.CurrentScene);
    }

    // Bob, playing Blaze, meets this side in the lobby; both are ready and the match loads.
    void MeetAndStart()
    {
        // The peer announces its player, this side readies, and then the peer reports ready; the
        // 1.5 s wait covers the start countdown, which the first test brackets between 0.9 and 1.1
        // s.
        Do("peer rpc MultiplayerScreen OnPlayerJoinedNotification Bob player:Blaze", "click ReadyButton",
            "peer rpc MultiplayerScreen OnOpponentReadyChanged player:Blaze True", "wait 1.5");
        Assert.Equal("5BBall", EngineLoop.CurrentScene);
    }

    [Fact]
    public void LobbyMeetsTheOtherPlayerChatsSendsChangesAndStartsWhenBothAreReady()
    {
        ToLobby("click RateButton");
        // No peer is in a room yet, so this side creates one and reports that it is waiting.
        Assert.Equal("Connected, looking for a game...\r\nGame created, waiting for an opponent...", Status);
        Assert.True(Active("FindingOpponent"));

        // peer join only enters the room; the opponent's user name and player come from the
        // OnPlayerJoinedNotification call.
        Do("peer join Bob", "peer rpc MultiplayerScreen OnPlayerJoinedNotification Bob player:Blaze");
        Assert.EndsWith("\r\nBob joined", Status);
        Assert.Equal("Bob", TextOf("OpponentName"));
        Assert.Equal("BLAZE", TextOf("Player2Name"));
        Assert.False(Active("FindingOpponent"));
        // The room's master answers with its own player, so the other side learns it too.
        Assert.Equal(2, Sent("OnPlayerJoinedNotification"));
        // Argument 1 carries this side's player as XML, here the default Ace.
        Assert.Contains("<PlayerName>Ace</PlayerName>", (string)Last("OnPlayerJoinedNotification")[1]);

        // Chat from the peer and from this side land in the same log; this side signs as Unknown
        // User, and the sent call carries the name and then the text.
        Do("peer rpc MultiplayerScreen OnChatMessage Bob hello", "type ChatInput good luck", "click SendChatButton");
        Assert.EndsWith("\r\nBob: hello\r\nUnknown User: good luck", Status);
        Assert.Equal(new object[] { "Unknown User", "good luck" }, Last("OnChatMessage"));

        // Player1NextButton steps this side from Ace to Braaains and sends the new player as XML
        // in argument 0; the peer's change to Zip updates Player2Name.
        Do("click Player1NextButton", "peer rpc MultiplayerScreen OnOpponentPlayerChanged player:Zip");
        Assert.Equal("BRAAAINS", TextOf("Player1Name"));
        Assert.Contains("<PlayerName>Braaains</PlayerName>", (string)Last("OnOpponentPlayerChanged")[0]);
        Assert.Equal("ZIP", TextOf("Player2Name"));

        // Ready alone waits; the other side hears each change.
        Do("click ReadyButton", "wait 1.5");
        Assert.Equal("READY TO START!", TextOf("ReadyButtonText"));
        Assert.Equal(true, Last("OnOpponentReadyChanged")[1]);
        // A second Ready click while both are ready withdraws it: the sent flag turns false, the
        // scene stays and the button text resets.
        Do("peer rpc MultiplayerScreen OnOpponentReadyChanged player:Zip True", "click ReadyButton", "wait 1.5");
        Assert.Equal("10Multiplayer", EngineLoop.CurrentScene);
        Assert.Equal(false, Last("OnOpponentReadyChanged")[1]);
        Assert.Equal("CLICK WHEN READY!", TextOf("ReadyButtonText"));

        // With both sides ready the scene switches between 0.9 and 1.1 s later, as the two waits
        // show.
        Do("click ReadyButton", "wait 0.9");
        Assert.Equal("10Multiplayer", EngineLoop.CurrentScene);
        Do("wait 0.2");
        Assert.Equal("5BBall", EngineLoop.CurrentScene);
        var info = GlobalPlayerInfo.Instance;
        // The match reads the mode, the opponent's user name and both player names from
        // GlobalPlayerInfo.
        Assert.Equal(("Multiplayer", "Bob", "Braaains", "Zip"), (info.CurrentGameMode, info.CurrentMultiplayerOpponent, info.CurrentPlayer, info.CurrentOpponent));
    }

    [Fact]
    public void MatchWaitsForBothCourtsPlacesTheOtherPlayerFollowsItAndEndsWhenItLeaves()
    {
        ToLobby();
        Do("peer join Bob");
        MeetAndStart();
        // Once loaded, this side reports its court ready once and spawns nothing until the peer's
        // court is ready too.
        Do("wait 2");
        Assert.True(Active("WaitingForOpponentPanel"));
        Assert.Equal(1, Sent("OnOpponentCourtReady"));
        Assert.Equal(0, Sent("Instantiate"));

        // The master spawns the ball and each side its own player.
        Do("peer rpc PhotonManager OnOpponentCourtReady", "wait 1");
        var gl = GameLogic.Instance;
        // As room master this side instantiates the ball first and then its own player.
        Assert.Equal(new object[] { "Ball", "Player" }, PhotonPeer.Sent.Where(m => m.Method == "Instantiate").Select(m => m.Args[0]));
        Assert.NotNull(gl.Ball);
        var me = gl.Players[0];
        Assert.True(PhotonView.Get(me).isMine);
        // Slot 1 stays empty until the peer's player arrives, so the waiting panel stays up.
        Assert.Null(gl.Players[1]);
        Assert.True(Active("WaitingForOpponentPanel"));

        // The peer's player spawns at 60,-24; the game names it as the remote player, gives it the
        // away basket and a 180 degree turn, and pairs the two players as opponents.
        Do("peer spawn Player 60 -24", "wait 1");
        var other = gl.Players[1];
        Assert.False(PhotonView.Get(other).isMine);
        Assert.Equal(("Player2_AIorRemote_Multiplayer", GameLogic.AWAYBASKET, "Blaze", 180), (other.name, other.Basket, other.GetPlayerName(), Mathf.RoundToInt(other.transform.eulerAngles.y)));
        Assert.Same(me, other.MyOpponent);
        Assert.Same(other, me.MyOpponent);
        // A remote player moves by the stream, so it carries no OpponentInput.
        Assert.Null(other.GetComponent<OpponentInput>());
        Assert.False(Active("WaitingForOpponentPanel"));
        // The own player aims at the right hoop as the home player, though the match set-up waited.
        var aim = typeof(Player).GetField("vMyHoopTarget", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(me);
        Assert.Equal((Vector2)GameObject.Find("HoopRightTarget").transform.position, aim);

        // Positions follow the other side's stream; this side streams its own player.
        Do("peer stream Player2_AIorRemote_Multiplayer Bob 40,-24,5", "wait 0.1");
        Assert.Equal(new Vector3(40f, -24f, 5f), other.transform.position);
        Do("move " + me.name + " -30 -24", "wait 0.2");
        // This side's stream for its own view carries the player name and then the position, with
        // z at 0.
        var mine = PhotonPeer.Sent.Last(m => m.Method == "OnPhotonSerializeView" && m.ViewID == PhotonView.Get(me).viewID);
        Assert.Equal(new object[] { "Ace", new Vector3(-30f, -24f, 0f) }, mine.Args);

        // When the peer leaves, the match ends in the lobby and the status log starts again with
        // only the waiting line.
        Do("peer leave", "wait 0.1");
        Assert.Equal("10Multiplayer", EngineLoop.CurrentScene);
        Assert.Equal("Game created, waiting for an opponent...", Status);
    }

    /// <summary>
    /// Texture name of the head sprite, or null through the null-conditional when no sprite is set.
    /// </summary>
    static string Face(Player p) => p.GetComponent<PlayerDefinition>().Look.Head.Sprite.sprite?.texture.name;

    // Both players start before they are named; named, they wear their own heads, which react to a basket.
    [Fact]
    public void BothPlayersFacesReactToABasket()
    {
        ToLobby();
        Do("peer join Bob");
        MeetAndStart();
        Do("peer rpc PhotonManager OnOpponentCourtReady", "wait 1", "peer spawn Player 60 -24", "wait 1");
        var gl = GameLogic.Instance;
        // Polls in 0.05 s steps, at most 200 times (10 s), until the jump ball is in the air.
        for (int i = 0; i < 200 && gl.State != GameState.JUMP_BALL_IN_AIR; i++) Do("wait 0.05");
        // The ball is pushed down, then moved above the right hoop at x 240 and through it,
        // scoring for the home player: the scorer smiles and the other player frowns.
        Do("velocity basketball 0 -100", "wait 0.05", "move basketball 240 80", "wait 0.05", "move basketball 240 20", "wait 0.05");
        Assert.Equal(("HeadBigSmile", "HeadUnhappy"), (Face(gl.Players[0]), Face(gl.Players[1])));
    }

    [Fact]
    public void AfterA2PGameTheJoiningSideBuildsOnlyItsPlayerWaitsForTheMastersBallAndQuitsToTheLobby()
    {
        // After a two-player quick game, the peer creates the room first, so this side joins it
        // and is not master.
        ToLobby("click QuickGame2PButton", "wait 1.5", "click BackButton", "wait 2", "peer join Bob");
        Assert.Equal("Connected, looking for a game...\r\nJoined a game", Status);
        Assert.False(PhotonNetwork.isMasterClient);
        MeetAndStart();
        // Back in a match after the two-player game, the local player count is 1.
        Assert.Equal(1, GlobalPlayerInfo.Instance.CurPlayerCount);

        Do("peer rpc PhotonManager OnOpponentCourtReady", "wait 1", "peer spawn Player 60 -24", "wait 1");
        var gl = GameLogic.Instance;
        // As the joining side it instantiates only its own player; the ball comes from the master.
        Assert.Equal(new object[] { "Player" }, PhotonPeer.Sent.Where(m => m.Method == "Instantiate").Select(m => m.Args[0]));
        Assert.False(PhotonView.Get(gl.Players[1]).isMine);
        // A single PlayerInput means the earlier two-player game left no second local player.
        Assert.Single(Object.FindObjectsOfType<PlayerInput>());
        Assert.True(Active("WaitingForOpponentPanel"));
        // The waiting panel stays until the master's ball arrives.
        Do("peer spawn Ball 0 0", "wait 1");
        Assert.False(Active("WaitingForOpponentPanel"));

        // Quitting goes back to the lobby, still in the room, and announces this side again.
        Do("click PauseButton", "click QuitFromPauseButton", "click ConfirmQuitButton", "wait 2");
        Assert.Equal("10Multiplayer", EngineLoop.CurrentScene);
        Assert.Equal("Joined a game", Status);
        // The count covers the whole test, so 2 means one more announcement was sent after the
        // quit.
        Assert.Equal(2, Sent("OnPlayerJoinedNotification"));
    }

    [Fact]
    public void AfterA2PGameTwoEqualCardsFillTwoSlotsAndTheStartButtonPlaysOneLocalPlayer()
    {
        ToLobby("click QuickGame2PButton", "wait 1.5", "click BackButton", "wait 2", "peer join Bob");
        // Two identical cards must still fill separate slots, so CurrentCards becomes 0 and 1,
        // with -1 for the empty third slot.
        GlobalPlayerInfo.Instance.MyCards = new[] { new BurnCard(BurnCardEffect.HOT_SHOT, 6), new BurnCard(BurnCardEffect.HOT_SHOT, 6) }.ToList();
        Do("click Player1Card0", "click CardScrollable(Clone)#2", "click Player1Card1", "click CardScrollable(Clone)#2");
        Assert.Equal(new[] { 0, 1, -1 }, GlobalPlayerInfo.Instance.CurrentCards);

        // StartGameButton starts without the ready exchange; after 6 s and the peer's court ready,
        // the match runs with one local player.
        Do("click StartGameButton", "wait 6", "peer rpc PhotonManager OnOpponentCourtReady", "wait 1");
        Assert.Equal("5BBall", EngineLoop.CurrentScene);
        Assert.Single(Object.FindObjectsOfType<PlayerInput>());
    }

    [Fact]
    public void BackInTheLobbyAgainItAnnouncesOnceAndShowsTheOtherLeaving()
    {
        ToLobby();
        Do("click BackButton", "wait 2", "click MultiplayerButton", "wait 2");
        // Two lobby visits give two announcements, one for each visit.
        Assert.Equal(2, Sent("OnPlayerJoinedNotification"));
        Do("peer join Bob", "peer rpc MultiplayerScreen OnPlayerJoinedNotification Bob player:Blaze", "peer leave");
        // The second visit resets the log, which then shows only the waiting line, the join and
        // the leave.
        Assert.Equal("Game created, waiting for an opponent...\r\nBob joined\r\nBob left", Status);
    }

    [Fact]
    public void EachSideShowsAndPlaysTheCardsTheOtherPicked()
    {
        ToLobby();
        GlobalPlayerInfo.Instance.MyCards = new[] { new BurnCard(BurnCardEffect.HOT_SHOT, 6) }.ToList();
        // The peer's three slots hold a 4, a NONE card of value 0 that shows as blank, and an 8.
        var bobs = new[] { new BurnCard(BurnCardEffect.GROW_BIG, 4), new BurnCard(BurnCardEffect.NONE, 0), new BurnCard(BurnCardEffect.SUPER_SPEED, 8) }.ToList();
        Do("peer join Bob", "peer rpc MultiplayerScreen OnPlayerJoinedNotification Bob player:Blaze", "click Player1Card0", "click CardScrollable(Clone)#2",
            "peer rpc MultiplayerScreen OnOpponentCardsChanged " + IOUtil.SerializeToString(bobs), "peer rpc MultiplayerScreen OnOpponentPlayerChanged player:Zip");
        // This side's pick goes out as serialized XML in argument 0.
        Assert.Contains("<Effect>HOT_SHOT</Effect>", (string)Last("OnOpponentCardsChanged")[0]);
        Assert.Equal(new[] { "4", "", "8" }, new[] { 0, 1, 2 }.Select(i => Get<TMPro.TextMeshProUGUI>("Player2Card" + i).text));

        MeetAndStart();
        Do("peer rpc PhotonManager OnOpponentCourtReady", "wait 1", "peer spawn Player 60 -24", "wait 1");
        var panel = GameLogic.Instance.Player2BurnCards;
        // The peer's match panel keeps only its real cards, in order, dropping the NONE slot, so
        // it holds GROW_BIG then SUPER_SPEED.
        Assert.Equal(new[] { BurnCardEffect.GROW_BIG, BurnCardEffect.SUPER_SPEED }, new[] { panel.Card1, panel.Card2 }.Select(c => c.CardInfo.Effect));
    }
}
