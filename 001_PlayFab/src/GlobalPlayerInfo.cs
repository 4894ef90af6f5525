using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's own profile: owned characters and cards, the loadout, the tournament, coins,
/// login details and one-time flags. Each logged-in user has a local save in PlayerPrefs ("" is
/// the guest/device profile); owned characters, cards, tournament and wins are also mirrored to
/// the server through GetUserData.
/// </summary>
public class GlobalPlayerInfo
{
    const string RatingUrl = "https://play.google.com/store/apps/details?id=com.example.basketball";

    static GlobalPlayerInfo _instance;
    public static GlobalPlayerInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                // Assigned before loading, so anything reached while loading finds this instance.
                _instance = new GlobalPlayerInfo();
                _instance.LoadLoginInfo();
                _instance.Load();
            }
            return _instance;
        }
    }

    // ---- Login ----

    /// <summary>
    /// The account whose local save is in use; empty when not logged in.
    /// </summary>
    public string CurrentLoggedInUser = string.Empty;
    public string AutoLoginUsername { get; private set; }
    public string AutoLoginPassword { get; private set; }
    public SocialUserStatus SocialLoginStatus { get; private set; }

    /// <summary>
    /// Stores the credentials after a login; a device login (empty name) keeps what was saved.
    /// </summary>
    public void Login(string user, string pw)
    {
        if (string.IsNullOrEmpty(user)) return;
        SaveLoginInfo(user, pw, SocialUserStatus.LOGGED_IN);
    }

    /// <summary>
    /// Forgets the credentials and stops the login dialog from opening by itself. A logged-in user's
    /// profile is swapped for the guest profile.
    /// </summary>
    public void Logout()
    {
        SaveLoginInfo(string.Empty, string.Empty, SocialUserStatus.CANCELED);

        if (!string.IsNullOrEmpty(CurrentLoggedInUser))
        {
            CurrentLoggedInUser = string.Empty;
            Load();
        }
    }

    /// <summary>
    /// Stores the credentials and clears a CANCELED status, so the next auto-login may ask again.
    /// </summary>
    public void SaveLoginInfo(string user, string pw)
    {
        SaveLoginInfo(user ?? string.Empty, pw ?? string.Empty, SocialUserStatus.NONE);
    }

    void SaveLoginInfo(string user, string pw, SocialUserStatus status)
    {
        AutoLoginUsername = user;
        AutoLoginPassword = pw;
        SocialLoginStatus = status;
        PlayerPrefs.SetString("Login/Username", AutoLoginUsername);
        PlayerPrefs.SetString("Login/Password", AutoLoginPassword);
        PlayerPrefs.SetInt("Login/Status", (int)SocialLoginStatus);
        PlayerPrefs.Save();
    }

    void LoadLoginInfo()
    {
        AutoLoginUsername = PlayerPrefs.GetString("Login/Username", string.Empty);
        AutoLoginPassword = PlayerPrefs.GetString("Login/Password", string.Empty);
        SocialLoginStatus = (SocialUserStatus)PlayerPrefs.GetInt("Login/Status", (int)SocialUserStatus.NONE);
    }

    // ---- Economy ----

    int _coinTotal;
    /// <summary>
    /// Every change is announced, so coin displays follow tallies and server updates.
    /// </summary>
    public int CoinTotal
    {
        get { return _coinTotal; }
        set
        {
            _coinTotal = value;
            GameEvents.Instance.Raise(new PlayerCoinsUpdatedEvent { Coins = value });
        }
    }

    public int Coins { get { return CoinTotal; } }
    public int CareerWins { get; set; }
    public int WinsToFreeGift { get; set; }
    public int CurWinsRequired { get; set; }
    /// <summary>
    /// Tells the prize wheel to grant one spin at no cost.
    /// </summary>
    public bool SpinIsFree { get; set; }

    // ---- Cards ----

    public List<BurnCard> MyCards = new List<BurnCard>();
    /// <summary>
    /// The three equipped slots as indices into MyCards; -1 is an empty slot.
    /// </summary>
    public int[] CurrentCards = new int[] { -1, -1, -1 };
    public List<BurnCard> OpponentCards = new List<BurnCard>();

    /// <summary>
    /// Removes this very card (not an equal one) from MyCards. A slot holding it becomes empty and
    /// slots after it move down one, so every slot keeps pointing at the same card. The removal is saved.
    /// </summary>
    public void RemoveBurnCard(BurnCard card)
    {
        int removed = MyCards.IndexOf(card);
        if (removed < 0) return;

        MyCards.RemoveAt(removed);
        for (int i = 0; i < CurrentCards.Length; i++)
        {
            if (CurrentCards[i] == removed) CurrentCards[i] = -1;
            else if (CurrentCards[i] > removed) CurrentCards[i]--;
        }
        Save();
    }

    /// <summary>
    /// A new list of the same cards, which the caller may change.
    /// </summary>
    public List<ICardInfo> CopyCardsAsCardInfo()
    {
        return MyCards.Cast<ICardInfo>().ToList();
    }

    // ---- Characters and match setup ----

    public List<PlayerInfo> MyPlayers = new List<PlayerInfo>();

    string _currentPlayer;
    /// <summary>
    /// The user's character; the first owned one until another is chosen.
    /// </summary>
    public string CurrentPlayer
    {
        get
        {
            if (string.IsNullOrEmpty(_currentPlayer) && MyPlayers.Count > 0) _currentPlayer = MyPlayers[0].PlayerName;
            return _currentPlayer;
        }
        set { _currentPlayer = value; }
    }

    public string CurrentOpponent { get; set; }
    public string CurrentMultiplayerOpponent { get; set; }

    /// <summary>
    /// The owned copy, with its boosts; null when no character is chosen.
    /// </summary>
    public PlayerInfo CurrentPlayerInfo
    {
        get { return GetMyPlayerInfo(CurrentPlayer) ?? GlobalContent.Instance.GetPlayerInfo(CurrentPlayer); }
    }

    public PlayerInfo CurrentOpponentInfo
    {
        get { return GlobalContent.Instance.GetPlayerInfo(CurrentOpponent); }
    }

    /// <summary>
    /// The owned copy of a character; null when it is not owned.
    /// </summary>
    public PlayerInfo GetMyPlayerInfo(string playerName)
    {
        return MyPlayers.FirstOrDefault(p => SameName(p.PlayerName, playerName));
    }

    public PlayerInfo GetNextPlayer()
    {
        return StepPlayer(1);
    }

    public PlayerInfo GetPrevPlayer()
    {
        return StepPlayer(-1);
    }

    /// <summary>
    /// Steps through the owned characters from the current one, wrapping at either end; the caller
    /// makes the result current.
    /// </summary>
    PlayerInfo StepPlayer(int step)
    {
        if (MyPlayers.Count == 0) return null;
        int index = MyPlayers.FindIndex(p => SameName(p.PlayerName, CurrentPlayer));
        index = index < 0 ? 0 : (index + step + MyPlayers.Count) % MyPlayers.Count;
        return MyPlayers[index];
    }

    /// <summary>
    /// "QuickGame", "Tournament", "Multiplayer" or "Options".
    /// </summary>
    public string CurrentGameMode = "QuickGame";
    /// <summary>
    /// Human players in a match: 1, or 2 on one device.
    /// </summary>
    public int CurPlayerCount = 1;
    public int CurTeamSize = 1;
    public bool VsCanChangePlayer;
    public bool VsCanChangeOpponent;
    /// <summary>
    /// 0 to 1; below 1 the odds favour the user. 1 gives no help.
    /// </summary>
    public float GameAssist = 1f;

    // ---- Tournament ----

    TournamentInfo _tournament;
    public TournamentInfo CurrentTournament
    {
        get { return GetOrCreateTournament(); }
    }

    public bool IsTourneyGame
    {
        get { return CurrentGameMode == "Tournament"; }
    }

    public TournamentGame LastGamePlayed { get; set; }

    /// <summary>
    /// Keeps the tournament until forceNew, or until the current character is not in it; a new one
    /// seats the current character and seven others at random.
    /// </summary>
    public TournamentInfo GetOrCreateTournament(bool forceNew = false)
    {
        string player = CurrentPlayer;
        if (forceNew || _tournament == null || (!string.IsNullOrEmpty(player) && !IsInBracket(_tournament, player)))
        {
            List<string> players = GlobalContent.Instance.AllPlayerNames
                .Where(n => !SameName(n, player))
                .OrderBy(n => Random.value)
                .Take(7).ToList();
            if (!string.IsNullOrEmpty(player)) players.Insert(Random.Range(0, players.Count + 1), player);
            while (players.Count < 8) players.Add(string.Empty);
            _tournament = new TournamentInfo(players);
        }
        return _tournament;
    }

    static bool IsInBracket(TournamentInfo tourney, string player)
    {
        return tourney.QuarterGame1.HasPlayer(player) || tourney.QuarterGame2.HasPlayer(player)
            || tourney.QuarterGame3.HasPlayer(player) || tourney.QuarterGame4.HasPlayer(player);
    }

    /// <summary>
    /// The champion's prize: the first character in the content order not owned yet, which is
    /// unlocked here. Null when every character is owned.
    /// </summary>
    public string GetNextUnlock()
    {
        string next = GlobalContent.Instance.AllPlayerNames.FirstOrDefault(n => GetMyPlayerInfo(n) == null);
        if (next != null) UnlockPlayer(next);
        return next;
    }

    // ---- Rating and unlocks ----

    public int SessionCount { get; set; }
    /// <summary>
    /// The session in which the rate-to-unlock prompt shows.
    /// </summary>
    public int NextRateToUnlockPrompt { get; set; }
    public bool PlayerRated { get; private set; }

    public static void GoToRating()
    {
        Application.OpenURL(RatingUrl);
        Instance.PlayerRated = true;
        Instance.Save();
    }

    /// <summary>
    /// Adds an owned copy of the character and saves; an owned or unknown name changes nothing.
    /// </summary>
    public static void UnlockPlayer(string playerName)
    {
        PlayerInfo info = GlobalContent.Instance.GetPlayerInfo(playerName);
        if (info == null || Instance.GetMyPlayerInfo(playerName) != null) return;

        Instance.MyPlayers.Add(PlayerInfo.DeserializeFromString(info.SerializeToString()));
        Instance.Save();
    }

    // ---- Tips ----

    /// <summary>
    /// The last loading-screen tip shown; -1000 before the first.
    /// </summary>
    public int LastTipID { get; set; }
    public bool ShowedPushTip { get; set; }
    public bool ShowedDunkTip { get; set; }

    // ---- Saving ----

    /// <summary>
    /// Server copy of the profile; each value reads back with the matching Deserialize method.
    /// </summary>
    public Dictionary<string, string> GetUserData()
    {
        var tournaments = new List<TournamentInfo>();
        if (_tournament != null) tournaments.Add(_tournament);

        return new Dictionary<string, string>
        {
            { "MyPlayers", IOUtil.SerializeToString(MyPlayers) },
            { "MyCards", IOUtil.SerializeToString(MyCards) },
            { "Tournaments", IOUtil.SerializeToString(tournaments) },
            { "TotalWins", CareerWins.ToString() },
        };
    }

    /// <summary>
    /// Unreadable data gives the starter cards. The slots are emptied, since old indices may not
    /// fit the new list.
    /// </summary>
    public void DeserializeMyCards(string data)
    {
        MyCards = IOUtil.DeserializeFromString<List<BurnCard>>(data);
        if (MyCards == null) SetToDefaultMyCards();
        CurrentCards = new int[] { -1, -1, -1 };
    }

    /// <summary>
    /// Unreadable data or an empty list gives the starter character.
    /// </summary>
    public void DeserializeMyPlayers(string data)
    {
        MyPlayers = IOUtil.DeserializeFromString<List<PlayerInfo>>(data);
        if (MyPlayers == null || MyPlayers.Count == 0) SetToDefaultMyPlayers();
    }

    public void DeserializeTournaments(string data)
    {
        List<TournamentInfo> tournaments = IOUtil.DeserializeFromString<List<TournamentInfo>>(data);
        _tournament = tournaments != null ? tournaments.FirstOrDefault() : null;
    }

    /// <summary>
    /// Starter cards: three powers and a jump booster.
    /// </summary>
    public void SetToDefaultMyCards()
    {
        MyCards = new List<BurnCard>
        {
            new BurnCard(BurnCardEffect.HOT_SHOT, 6),
            new BurnCard(BurnCardEffect.GROW_BIG, 8),
            new BurnCard(BurnCardEffect.SUPER_SPEED, 10),
            new BurnCard(BurnCardEffect.JUMP_BOOST, 0),
        };
        CurrentCards = new int[] { -1, -1, -1 };
    }

    /// <summary>
    /// The starter character is the first in the content list.
    /// </summary>
    public void SetToDefaultMyPlayers()
    {
        MyPlayers = GlobalContent.Instance.AllPlayers.Take(1)
            .Select(p => PlayerInfo.DeserializeFromString(p.SerializeToString())).ToList();
    }

    public void SetToDefaultTournaments()
    {
        _tournament = null;
    }

    /// <summary>
    /// Writes the current user's local save and announces it, which pushes it to the server.
    /// </summary>
    public void Save()
    {
        foreach (KeyValuePair<string, string> pair in GetUserData())
        {
            PlayerPrefs.SetString(Key(pair.Key), pair.Value);
        }
        PlayerPrefs.SetString(Key("CurrentPlayer"), _currentPlayer ?? string.Empty);
        PlayerPrefs.SetString(Key("CurrentOpponent"), CurrentOpponent ?? string.Empty);
        PlayerPrefs.SetInt(Key("CoinTotal"), CoinTotal);
        PlayerPrefs.SetInt(Key("WinsToFreeGift"), WinsToFreeGift);
        PlayerPrefs.SetInt(Key("CurWinsRequired"), CurWinsRequired);
        PlayerPrefs.SetInt(Key("SpinIsFree"), SpinIsFree ? 1 : 0);
        PlayerPrefs.SetInt(Key("SessionCount"), SessionCount);
        PlayerPrefs.SetInt(Key("NextRateToUnlockPrompt"), NextRateToUnlockPrompt);
        PlayerPrefs.SetInt(Key("PlayerRated"), PlayerRated ? 1 : 0);
        PlayerPrefs.SetInt(Key("LastTipID"), LastTipID);
        PlayerPrefs.SetInt(Key("ShowedPushTip"), ShowedPushTip ? 1 : 0);
        PlayerPrefs.SetInt(Key("ShowedDunkTip"), ShowedDunkTip ? 1 : 0);
        PlayerPrefs.Save();

        GameEvents.Instance.Raise(new PlayerInfoSavedEvent());
    }

    /// <summary>
    /// Reads the current user's local save; a profile never saved gets the starter characters and
    /// cards and first-run values.
    /// </summary>
    public void Load()
    {
        // Empty (never saved) data gives the defaults, as unreadable data does.
        DeserializeMyPlayers(PlayerPrefs.GetString(Key("MyPlayers"), string.Empty));
        DeserializeMyCards(PlayerPrefs.GetString(Key("MyCards"), string.Empty));
        DeserializeTournaments(PlayerPrefs.GetString(Key("Tournaments"), string.Empty));

        int wins;
        int.TryParse(PlayerPrefs.GetString(Key("TotalWins"), "0"), out wins);
        CareerWins = wins;

        _currentPlayer = PlayerPrefs.GetString(Key("CurrentPlayer"), string.Empty);
        CurrentOpponent = PlayerPrefs.GetString(Key("CurrentOpponent"), string.Empty);
        CoinTotal = PlayerPrefs.GetInt(Key("CoinTotal"), 0);
        WinsToFreeGift = PlayerPrefs.GetInt(Key("WinsToFreeGift"), 3);
        CurWinsRequired = PlayerPrefs.GetInt(Key("CurWinsRequired"), 3);
        SpinIsFree = PlayerPrefs.GetInt(Key("SpinIsFree"), 0) == 1;
        SessionCount = PlayerPrefs.GetInt(Key("SessionCount"), 0);
        NextRateToUnlockPrompt = PlayerPrefs.GetInt(Key("NextRateToUnlockPrompt"), 3);
        PlayerRated = PlayerPrefs.GetInt(Key("PlayerRated"), 0) == 1;
        LastTipID = PlayerPrefs.GetInt(Key("LastTipID"), -1000);
        ShowedPushTip = PlayerPrefs.GetInt(Key("ShowedPushTip"), 0) == 1;
        ShowedDunkTip = PlayerPrefs.GetInt(Key("ShowedDunkTip"), 0) == 1;
    }

    string Key(string name)
    {
        return "Profile/" + CurrentLoggedInUser + "/" + name;
    }

    static bool SameName(string a, string b)
    {
        return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
    }
}
