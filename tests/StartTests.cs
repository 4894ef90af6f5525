/*
 * Covers the start of the game: the splash counting sessions, the main menu buttons setting mode
 * and player count before their scene loads, Escape quitting, the fade helper dropping a repeated
 * call, the click-to-load component, and a TextMeshPro example script creating its text objects.
 */
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashCountsTheSessionAndFadesToTheMainMenu()
    {
        // Each run starts at the splash, and the first session counts as 1.
        Assert.Equal("PrileRexLogo", EngineLoop.CurrentScene);
        Assert.Equal(1, GlobalPlayerInfo.Instance.SessionCount);
        // The splash holds for between 3.2 and 3.7 s.
        Do("wait 3.2");
        Assert.Equal("PrileRexLogo", EngineLoop.CurrentScene);
        Do("wait 0.5");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        // Restart begins a second session, and Space brings the menu within 2.6 s.
        Restart();
        Do("key Space", "wait 2.6");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Assert.Equal(2, GlobalPlayerInfo.Instance.SessionCount);
    }

    [Theory]
    [InlineData("QuickGame1PButton", "4VSScreen", "QuickGame", 1)]
    [InlineData("QuickGame2PButton", "4VSScreen", "QuickGame", 2)]
    [InlineData("OptionsButton", "7Options", "Options", 1)]
    [InlineData("TournamentButton", "2CharacterSelect", "Tournament", 1)]
    [InlineData("MultiplayerButton", "10Multiplayer", "Multiplayer", 1)]
    public void MainMenuButtonsSetTheModeAndLoadTheirScreenAfterThePopOut(string button, string scene, string mode, int players)
    {
        ToMainMenu();
        // After 0.6 s the logo pop-out has played but the scene is unchanged; the load follows by
        // 0.9 s.
        Do("click " + button, "wait 0.6");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Assert.Equal("LogoPopOut", Get<Animator>("Logo").LastPlayed);
        Do("wait 0.3");
        Assert.Equal(scene, EngineLoop.CurrentScene);
        Assert.Equal(mode, GlobalPlayerInfo.Instance.CurrentGameMode);
        Assert.Equal(players, GlobalPlayerInfo.Instance.CurPlayerCount);
    }

    [Fact]
    public void EscapeOnTheMainMenuQuits()
    {
        ToMainMenu();
        Assert.False(Commands.Run("press Escape"));
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void FadeToLevelLoadsAfterTheFadeAndDropsARepeat()
    {
        ToMainMenu();
        // The second call comes while the first fade runs and is dropped, so the return level
        // stays 1MainMenu.
        UIUtil.FadeToLevel("7Options", "1MainMenu");
        UIUtil.FadeToLevel("7Options");
        // The load comes between 0.25 and 0.55 s after the call.
        Do("wait 0.25");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Do("wait 0.3");
        Assert.Equal("7Options", EngineLoop.CurrentScene);
        Assert.Equal("1MainMenu", UIUtil.ReturnToLevel);
    }

    [Fact]
    public void LoadLevelOnClickFadesThenLoadsItsLevel()
    {
        ToMainMenu();
        // The collider lets the click hit the object.
        var go = new GameObject("LevelLink", typeof(BoxCollider2D));
        go.AddComponent<LoadLevelOnClick>().LevelName = "7Options";
        // The fade and then the load land between 0.9 and 1.1 s after the click.
        Do("click LevelLink", "wait 0.9");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Do("wait 0.2");
        Assert.Equal("7Options", EngineLoop.CurrentScene);
    }

    [Fact]
    public void Benchmark03CreatesItsTextObjects()
    {
        // Five NPCs give five TextMeshPro objects, each showing @.
        new GameObject("Benchmark").AddComponent<Benchmark03>().NumberOfNPC = 5;
        Do("wait 0.1");
        var texts = Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(5, texts.Length);
        Assert.All(texts, t => Assert.Equal("@", t.text));
    }
}
