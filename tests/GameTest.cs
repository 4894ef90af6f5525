using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base of the game's tests: starts the game as the host does (splash scene first) in a fresh data folder,
/// drives it with the host's commands and keeps the game's log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // The game's downloads (store pictures) go to a closed port of this machine: they fail at once.
        Environment.SetEnvironmentVariable("GAME_WWW_HOST", "http://127.0.0.1:9");
        Restart();
    }

    /// <summary>Starts the program again on the same data folder, as a new process would.</summary>
    protected void Restart()
    {
        NewProcess();
        Program.Start(DataFolder);
        EngineLoop.EchoLogs = false;
        EngineLoop.Logged += (type, message) => Log.Add(message);
    }

    /// <summary>Runs host commands, one a line, as typed into the host.</summary>
    protected void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            Commands.Run(c);
        }
    }

    /// <summary>Starts, leaves the splash and waits on the main menu.</summary>
    protected void ToMainMenu()
    {
        Do("wait 4");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
    }

    protected static GameObject Find(string name) => Commands.Find(name);

    protected static bool Active(string name) => GameObject.Find(name) != null;

    protected static T Get<T>(string name) where T : Component => Find(name).GetComponentInChildren<T>();

    protected static string TextOf(string name) => Get<Text>(name).text;

    protected bool Logged(string part) => Log.Any(l => l.Contains(part));

    protected static GlobalPlayerInfo Me => GlobalPlayerInfo.Instance;

    /// <summary>The signed-in player's coins on the server.</summary>
    protected static int ServerCoins()
    {
        int coins = -1;
        PlayFab.PlayFabClientAPI.GetUserCombinedInfo(new PlayFab.ClientModels.GetUserCombinedInfoRequest(), r => coins = r.VirtualCurrency["GC"], null);
        return coins;
    }

    /// <summary>Statics start anew in a new process; in one test process they are cleared here.</summary>
    static void NewProcess()
    {
        foreach (var (type, field) in new[]
        {
            (typeof(GlobalPlayerInfo), "_instance"), (typeof(GameEvents), "_instance"), (typeof(GameSounds), "_instance"),
            (typeof(PlayFabManager), "PlayFabID"), (typeof(PlayFabManager), "SessionTicket"), (typeof(PlayFabManager), "SessionUsername"),
            (typeof(UIUtil), "_returnToLevel"),
        })
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, null);
        }
        UIUtil.CurrentLoadLevel = string.Empty;
        UIUtil.CoinsEarned = 0;
        Reign.InAppPurchaseManager.TestPurchaseSucceeds = false;
        Analytics.gua.Hits.Clear();
        PhotonPeer.Reset();
        PlayFab.PlayFabServer.Reset();
    }

    public void Dispose()
    {
        EngineLoop.Reset(DataFolder);
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
