/*
 * Drives the game's account flow end to end against an account server whose data lives in a JSON
 * file in the data folder. Each test writes the starting accounts into that file, steps the game
 * through typed, clicked, keyed and waited commands, then checks panels, the profile in Me and the
 * file as the game left it. Server and Acc build that input; Account, Named and Device parse the
 * same file again to pick one account by a predicate, by username or by this device's identifier.
 * ToLoginDialog, SignIn and Register wrap the command sequences the dialog tests share, and
 * Restart within a test checks what carries over to the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
    // The server's accounts as the game finds them (input): every password is "secret1".
    void Server(params object[] accounts) => File.WriteAllText(Path.Combine(DataFolder, "playfab-accounts.json"), JsonSerializer.Serialize(accounts));

    /// <summary>
    /// Builds one account in the server's JSON shape. The id is "ID" plus the name, and the
    /// password is kept as the uppercase hex SHA-256 of "secret1". Coins sit under the "GC"
    /// currency, and this device's identifier is listed only when onThisDevice is true. Null data
    /// or stats become empty dictionaries, so every property is present.
    /// </summary>
    static object Acc(string name, int coins = 0, Dictionary<string, string> data = null, Dictionary<string, int> stats = null, bool onThisDevice = false) => new
    {
        PlayFabId = "ID" + name, Username = name, PasswordHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("secret1"))),
        DeviceIds = onThisDevice ? new[] { SystemInfo.deviceUniqueIdentifier } : new string[0], Data = data ?? new Dictionary<string, string>(),
        VirtualCurrency = new Dictionary<string, int> { { "GC", coins } }, Statistics = stats ?? new Dictionary<string, int>()
    };

    /// <summary>
    /// Rereads the file on every call, so it sees whatever the game wrote since the test began;
    /// First throws when nothing matches, which fails the test.
    /// </summary>
    JsonElement Account(Func<JsonElement, bool> which) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "playfab-accounts.json"))).RootElement.EnumerateArray().First(which);

    JsonElement Named(string name) => Account(a => a.GetProperty("Username").GetString() == name);

    /// <summary>
    /// After a first start this is the account the game created for the device; its Username stays
    /// null until Register names it.
    /// </summary>
    JsonElement Device() => Account(a => a.GetProperty("DeviceIds").EnumerateArray().Any(d => d.GetString() == SystemInfo.deviceUniqueIdentifier));

    // First start: the device login, then the login dialog LoginDelay later.
    void ToLoginDialog()
    {
        ToMainMenu();
        // Four seconds covers the device login plus the dialog's delay: the first-start test sees
        // the dialog still closed after one second and open after 3.5.
        Do("wait 4");
        Assert.True(Active("LoginPanel"));
    }

    /// <summary>
    /// The default password matches the hash every Acc account stores, so SignIn(name) succeeds for
    /// any account put on the server.
    /// </summary>
    void SignIn(string name, string password = "secret1") => Do("type LoginUsername " + name, "type LoginPassword " + password, "click LoginButton");

    /// <summary>
    /// Both password fields are typed separately, so a test can pass a confirmation that differs
    /// from the password.
    /// </summary>
    void Register(string name, string password, string confirm) =>
        Do("click RegisterButton", "type RegisterUsername " + name, "type RegisterPassword " + password, "type RegisterPassword2 " + confirm, "click CreateUserButton");

    [Fact]
    public void FirstStartLogsInWithANewDeviceAccountThenOpensTheLoginDialog()
    {
        ToMainMenu();
        Do("wait 1");
        Assert.True(PlayFabManager.IsAuthenticated);
        // A null Username marks the anonymous device account that the first start creates.
        Assert.Equal(JsonValueKind.Null, Device().GetProperty("Username").ValueKind);
        Assert.False(Active("LoginPanel"));
        // At 3.5 seconds after the menu the dialog is open, with the sign-in panel inside it.
        Do("wait 2.5");
        Assert.True(Active("LoginPanel"));
        Assert.True(Active("SignInPanel"));
    }

    [Fact]
    public void SignInClosesThePanelPullsTheProfileAndIsRememberedForTheNextStart()
    {
        Server(Acc("alice", 50));
        ToLoginDialog();
        // Return submits the form, as LoginButton does in SignIn.
        Do("type LoginUsername alice", "type LoginPassword secret1", "key Return");
        Assert.False(Active("LoginPanel"));
        Assert.False(Active("SignInPanel"));
        Assert.Equal("ALICE", TextOf("SignedInAs"));
        Assert.Equal(50, Me.CoinTotal);
        // The stored username is what the next start logs in with, as the log line after Restart
        // shows.
        Assert.Equal("alice", PlayerPrefs.GetString("Login/Username"));

        Restart();
        ToMainMenu();
        Do("wait 1");
        Assert.True(Logged("Attempting login with 'alice'"));
        Assert.Equal("ALICE", TextOf("SignedInAs"));
        Assert.Equal("alice", Me.CurrentLoggedInUser);
    }

    [Theory]
    [InlineData("alice", "wrongpw", "Invalid username or password")]
    [InlineData("alice", "abc", "Bad username or password.  Try again.")]
    public void AFailedSignInShowsWhy(string name, string password, string message)
    {
        Server(Acc("alice"));
        ToLoginDialog();
        SignIn(name, password);
        // The two passwords fail with different messages, yet in both cases the login and sign-in
        // panels stay open for another try.
        Assert.Equal(message, TextOf("LoginError"));
        Assert.True(Active("LoginPanel"));
        Assert.True(Active("SignInPanel"));
    }

    [Fact]
    public void RegisterNamesTheDeviceAccountWithoutCountingItsCoinsTwice()
    {
        ToLoginDialog();
        // What a match won while signed in with the device would leave: coins on the server and in the local save.
        PlayFabManager.Instance.AddCoins(40);
        Me.CoinTotal = 40;
        Me.Save();
        Register("alice", "secret1", "secret1");
        var device = Device();
        Assert.Equal("alice", device.GetProperty("Username").GetString());
        Assert.Equal(40, device.GetProperty("VirtualCurrency").GetProperty("GC").GetInt32());
        // Register also writes profile data such as MyCards to the now-named account.
        Assert.True(device.GetProperty("Data").TryGetProperty("MyCards", out _));
        Assert.False(Active("RegisterPanel"));
        Assert.Equal("ALICE", TextOf("SignedInAs"));
        // Once the account has a name, leaderboards open without the need-to-login notice.
        Do("click LeaderboardsButton");
        Assert.True(Active("LeaderboardPanel"));
        Assert.False(Active("NeedToLoginPanel"));
    }

    [Fact]
    public void RegisterMakesANewAccountWithTheLocalCoinsWhenTheDeviceAccountHasAName()
    {
        // alice already owns the device account with 5 coins, so registering bob must make a
        // second account holding the 40 local coins and leave alice's 5 untouched.
        Server(Acc("alice", 5, onThisDevice: true));
        ToLoginDialog();
        Me.CoinTotal = 40;
        Me.Save();
        Register("bob", "secret1", "secret1");
        Assert.Equal(40, Named("bob").GetProperty("VirtualCurrency").GetProperty("GC").GetInt32());
        Assert.Equal(5, Named("alice").GetProperty("VirtualCurrency").GetProperty("GC").GetInt32());
        Assert.Equal("BOB", TextOf("SignedInAs"));
    }

    [Theory]
    [InlineData("", "secret1", "secret1", "Please enter a username")]
    [InlineData("bob", "", "", "Please enter a password")]
    [InlineData("bob", "secret1", "secret2", "Confirm PW does not match Password")]
    [InlineData("taken", "secret1", "secret1", "Username not available")]
    public void RegisterRefusalsShowTheirMessage(string name, string password, string confirm, string message)
    {
        // The existing "taken" account causes the availability refusal. In every case the device
        // account keeps its null Username, so a refusal renames nothing.
        Server(Acc("taken"));
        ToLoginDialog();
        Register(name, password, confirm);
        Assert.Equal(message, TextOf("RegisterError"));
        Assert.True(Active("RegisterPanel"));
        Assert.Equal(JsonValueKind.Null, Device().GetProperty("Username").ValueKind);
    }

    [Fact]
    public void CancelSignOutAndTheirOkButtons()
    {
        Server(Acc("alice"));
        ToLoginDialog();
        // Cancelling closes the dialog, but the canceled notice is not yet active 1.4 seconds
        // later; its OK button is clicked 0.2 seconds after that.
        Do("click LoginCancelButton", "wait 1.4");
        Assert.False(Active("LoginPanel"));
        Assert.False(Active("LoginCanceledPanel"));
        Do("wait 0.2", "click LoginCanceledOKButton");
        // OK only starts the close animation; the panel goes inactive later, as checked after two
        // more seconds.
        Assert.Equal("LoginCanceledClose", Get<Animator>("LoginCanceledPanel").LastPlayed);
        Do("wait 2");
        Assert.False(Active("LoginCanceledPanel"));

        Restart();
        ToMainMenu();
        Do("wait 4");
        // After a cancel the next start does not reopen the dialog, even after four seconds.
        Assert.False(Active("LoginPanel"));
        // Leaderboards need a login, so the need-to-login notice appears. Its OK reuses the
        // LoginCanceledClose animation and takes the leaderboard panel down as well.
        Do("click LeaderboardsButton", "click NeedToLoginOKButton");
        Assert.Equal("LoginCanceledClose", Get<Animator>("NeedToLoginPanel").LastPlayed);
        Do("wait 2");
        Assert.False(Active("NeedToLoginPanel"));
        Assert.False(Active("LeaderboardPanel"));

        // SignInButton reruns the device login and then the dialog, hence the wait before typing.
        Do("click SignInButton", "wait 3");
        SignIn("alice");
        Do("click SignOutButton");
        Assert.True(Active("SignInPanel"));
        Assert.False(PlayFabManager.IsAuthenticated);
        // Sign-out empties both the remembered username and the current user.
        Assert.Equal("", PlayerPrefs.GetString("Login/Username"));
        Assert.Equal("", Me.CurrentLoggedInUser);

        // Sign in again: the device login, then the dialog, as at a first start.
        Do("click SignInButton", "wait 3");
        Assert.True(Active("LoginPanel") && Active("SignInPanel"));
    }

    [Fact]
    public void CancelWithTheDeviceAccountOfANamedUserSavesNoneOfWhatWasTyped()
    {
        Server(Acc("alice", onThisDevice: true));
        ToLoginDialog();
        // After typing and cancelling, the device account's user alice stays current. The canceled
        // status is saved, and bob is not stored as the remembered username.
        Do("type LoginUsername bob", "type LoginPassword typo12", "click LoginCancelButton");
        Assert.Equal("alice", Me.CurrentLoggedInUser);
        Assert.Equal("", PlayerPrefs.GetString("Login/Username"));
        Assert.Equal((int)SocialUserStatus.CANCELED, PlayerPrefs.GetInt("Login/Status"));
    }

    [Fact]
    public void TheProfileComesDownAtLoginAndSavesGoUpInLaterScenes()
    {
        var players = GlobalContent.Instance.AllPlayers.Take(2).ToList();
        // The bracket is Ace followed by the names from the tenth on. The four quarter-final games
        // must list them in this order, home before away.
        var bracket = GlobalContent.Instance.AllPlayerNames.Skip(9).Prepend("Ace").ToList();
        Server(Acc("alice", 120, new Dictionary<string, string>
        {
            { "MyPlayers", IOUtil.SerializeToString(players) },
            { "MyCards", IOUtil.SerializeToString(new List<BurnCard> { new BurnCard(BurnCardEffect.JUMP_BOOST, 0) }) },
            { "TotalWins", "7" },
            { "Tournaments", IOUtil.SerializeToString(new List<TournamentInfo> { new TournamentInfo(bracket) }) },
        }));
        ToLoginDialog();
        SignIn("alice");
        Assert.Equal(120, Me.CoinTotal);
        Assert.Equal(players.Select(p => p.PlayerName), Me.MyPlayers.Select(p => p.PlayerName));
        Assert.Equal(BurnCardEffect.JUMP_BOOST, Assert.Single(Me.MyCards).Effect);
        Assert.Equal(7, Me.CareerWins);
        var t = Me.CurrentTournament;
        Assert.Equal(bracket, new[] { t.QuarterGame1, t.QuarterGame2, t.QuarterGame3, t.QuarterGame4 }.SelectMany(g => new[] { g.PlayerHome, g.PlayerAway }));
        // The stat is kept from before the booster, so the uploaded profile can be checked for
        // exactly one more.
        int jump = Me.MyPlayers[0].Jump;

        // A match ends (its scene drops the match's listeners), then a booster is spent on the VS screen.
        Do("click QuickGame1PButton", "wait 1", "click StartGameButton", "wait 8");
        Assert.Equal("5BBall", EngineLoop.CurrentScene);
        Do("click PauseButton", "click QuitFromPauseButton", "click ConfirmQuitButton", "wait 3");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
        // In these tests #n picks the n-th entry the picker lists, with NONE first; here the
        // second entry is the account's only card, the jump booster.
        Do("click Player1Card0", "click CardScrollable(Clone)#2", "wait 2");
        var data = Named("alice").GetProperty("Data");
        // The server copy now has no cards and a first player with Jump one higher, so the spent
        // booster reached the server from the VS screen.
        Assert.Empty(IOUtil.DeserializeFromString<List<BurnCard>>(data.GetProperty("MyCards").GetString()));
        Assert.Equal(jump + 1, IOUtil.DeserializeFromString<List<PlayerInfo>>(data.GetProperty("MyPlayers").GetString())[0].Jump);
    }

    [Fact]
    public void AnAccountWithoutUserDataGetsTheStarterProfile()
    {
        Server(Acc("bob"));
        ToLoginDialog();
        // Emptying the local lists first means the one starter player and four cards seen after
        // sign-in come from the empty account, not from earlier local data.
        Me.MyCards.Clear();
        Me.MyPlayers.Clear();
        SignIn("bob");
        Assert.Equal(GlobalContent.Instance.AllPlayers[0].PlayerName, Assert.Single(Me.MyPlayers).PlayerName);
        Assert.Equal(4, Me.MyCards.Count);
    }

    /// <summary>
    /// Each visible cell becomes name=value, in the order FindObjectsOfType returns them; the
    /// expected strings put the higher value first.
    /// </summary>
    string Rows() => string.Join(" ", UnityEngine.Object.FindObjectsOfType<LeaderboardCellView>().Select(c => c.NameText.text + "=" + c.ValueText.text));

    [Fact]
    public void LeaderboardsShowTheReportedStatisticsBoardByBoard()
    {
        Server(Acc("bob", stats: new Dictionary<string, int> { { "Points", 30 }, { "MarginOfVictory", 2 }, { "CareerWins", 5 } }),
            Acc("alice", stats: new Dictionary<string, int> { { "Points", 21 }, { "MarginOfVictory", 6 }, { "TourneyWins", 1 }, { "CareerWins", 1 } }));
        ToLoginDialog();
        SignIn("alice");

        Do("click LeaderboardsButton");
        Assert.Equal("POINTS IN A GAME", TextOf("LeaderboardTitle"));
        Assert.Equal("bob=30 alice=21", Rows());
        Assert.Equal(16, Get<Endgame.ListView>("LeaderboardList").Items.Count);
        Do("click NextLeaderboardButton");
        Assert.Equal("MARGIN OF VICTORY", TextOf("LeaderboardTitle"));
        Assert.Equal("alice=6 bob=2", Rows());
        Do("click NextLeaderboardButton");
        Assert.Equal("TOURNAMENT WINS", TextOf("LeaderboardTitle"));
        // Only accounts that reported the statistic get a row: bob has no TourneyWins, so alice
        // stands alone.
        Assert.Equal("alice=1", Rows());
        // Two Next steps from Tournament Wins reach Points, and one Prev from Points reaches
        // Career Wins, so the four boards wrap around in both directions.
        Do("click NextLeaderboardButton", "click NextLeaderboardButton");
        Assert.Equal("POINTS IN A GAME", TextOf("LeaderboardTitle"));
        Do("click PrevLeaderboardButton");
        Assert.Equal("CAREER WINS", TextOf("LeaderboardTitle"));
        Assert.Equal("bob=5 alice=1", Rows());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LoadAllPlayersTakesThePlayersFromTheCatalogAndAlwaysCallsBack(bool signedIn)
    {
        // Without a login (at the splash) the catalog call fails.
        Server(Acc("alice"));
        // Signed in, the catalog replaces the names with Ace, Blaze and Bolt; without a login they
        // stay as they were. The callback is checked right after the call with no wait, so it has
        // run before LoadAllPlayers returns in both cases.
        if (signedIn)
        {
            ToLoginDialog();
            SignIn("alice");
        }
        var before = GlobalContent.Instance.AllPlayerNames.ToList();
        bool called = false;
        PlayFabTitleData.Instance.LoadAllPlayers(() => called = true);
        Assert.True(called);
        Assert.Equal(signedIn ? new List<string> { "Ace", "Blaze", "Bolt" } : before, GlobalContent.Instance.AllPlayerNames);
        if (signedIn) Assert.Equal(6, GlobalContent.Instance.GetPlayerInfo("Blaze").Speed);
    }
}
