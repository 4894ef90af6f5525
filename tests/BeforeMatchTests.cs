/*
 * Drives, through scripted commands, the screens a player passes before a match: options, the VS
 * screen with its card slots and picker, the rate-to-unlock prompt, the store and billing, the
 * loading screen and ads. Most tests reach the VS screen through ToVs, from the main menu's
 * quick-game button, then check the scene name, which objects are active and the profile in Me.
 * Several restart the game to check what was saved. Register and ToStore build the signed-in store
 * state, while PickerCards and Streak read the picker list and a slot's label.
 */
using System.Linq;
using System.Threading;
using Lean;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Options, the VS screen and its cards, rate to unlock, the store, the loading screen, ads.</summary>
public class BeforeMatchTests : GameTest
{
    /// <summary>
    /// Extra commands run only after the scene is confirmed to be the VS screen, so callers can
    /// open slots or wait there.
    /// </summary>
    void ToVs(params string[] vsCommands)
    {
        ToMainMenu();
        Do("click QuickGame1PButton", "wait 2");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
        Do(vsCommands);
    }

    /// <summary>
    /// Reads a card slot's label, which shows the placed card's RequiredPoints, for example "6"
    /// after HOT SHOT is picked.
    /// </summary>
    static string Streak(int slot) => Get<TextMeshProUGUI>("Player1Card" + slot).text;

    static string[] PickerCards() => Get<CardInfoScrollPanel>("CardScrollPanel").Cards.Select(c => c.ItemName).ToArray();

    // Registers a user through the main menu's login panel (opened by the auto-login).
    void Register(string user)
    {
        // The eight-second wait lets the auto-login open the login panel first. An active
        // SignOutButton confirms the account was made and signed in.
        Do("wait 8", "click RegisterButton", "type RegisterUsername " + user, "type RegisterPassword pw12345",
            "type RegisterPassword2 pw12345", "type RegisterEmail " + user + "@example.com", "click CreateUserButton", "wait 1");
        Assert.True(Active("SignOutButton"));
    }

    // The store waits for the product pictures (a real download, which fails here) before it shows the cards.
    void ToStore()
    {
        Do("click QuickGame1PButton", "wait 2", "click ShopButton", "wait 1");
        Assert.Equal("9Store", EngineLoop.CurrentScene);
        // Stops once a product card shows, after 100 rounds, or at once without a session. Each
        // round advances game time by half a second and sleeps 10 ms of real time, so the
        // background download can finish or fail.
        for (int i = 0; i < 100 && PlayFabManager.IsAuthenticated && !Active("CardScrollable(Clone)"); i++)
        {
            Do("wait 0.5");
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void OptionsCycleLanguagesSetVolumesAndKeepThemAfterARestart()
    {
        ToMainMenu();
        Do("click OptionsButton", "wait 1");
        Assert.Equal("ENGLISH", TextOf("Language"));
        // Left from English reaches German, and two steps right reach Spanish. The label is upper
        // case, while the localization and the saved language use "Spanish".
        Do("click LanguageLeftButton");
        Assert.Equal("GERMAN", TextOf("Language"));
        Do("click LanguageRightButton", "click LanguageRightButton");
        Assert.Equal("SPANISH", TextOf("Language"));
        Assert.Equal("Spanish", LeanLocalization.Instance.CurrentLanguage);
        // Typing into a slider sets its value: music goes to MusicVolume, effects to
        // AudioListener.volume.
        Do("type MusicSlider 0.25", "type SFXSlider 0.5");
        Assert.Equal(0.25f, GlobalContent.Instance.MusicVolume);
        Assert.Equal(0.5f, AudioListener.volume);
        Do("click BackButton", "wait 0.1");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Assert.Equal("Spanish", GlobalContent.Instance.CurrentLanguage);

        Restart();
        ToMainMenu();
        Do("click OptionsButton", "wait 1");
        Assert.Equal("SPANISH", TextOf("Language"));
        Assert.Equal(0.25f, Get<Slider>("MusicSlider").value);
        Assert.Equal(0.5f, Get<Slider>("SFXSlider").value);
        // Escape leaves the options the same way the Back button does.
        Do("key Escape", "wait 0.1");
        Assert.Equal("1MainMenu", EngineLoop.CurrentScene);
        Assert.Equal("Spanish", GlobalContent.Instance.CurrentLanguage);
    }

    [Fact]
    public void VsScreenCyclesPlayersDealsOpponentCardsAndStartsTheMatch()
    {
        ToMainMenu();
        // Rating from the menu makes Braaains available, so the player arrows switch between Ace
        // and Braaains, and two Next steps return to Ace.
        Do("click RateButton");
        ToVs();
        Assert.Equal("ACE", TextOf("Player1Name"));
        Assert.Equal("BRAAAINS", TextOf("Player2Name"));
        // The opponent is dealt three cards, none empty and none a booster, and slot 0 shows the
        // first card's RequiredPoints.
        Assert.Equal(3, Me.OpponentCards.Count);
        Assert.All(Me.OpponentCards, c => Assert.True(c.Effect != BurnCardEffect.NONE && !c.IsBooster()));
        Assert.Equal(Me.OpponentCards[0].RequiredPoints.ToString(), Get<TextMeshProUGUI>("Player2Card0").text);

        Do("click Player1NextButton");
        Assert.Equal("BRAAAINS", TextOf("Player1Name"));
        Do("click Player1NextButton");
        Assert.Equal("ACE", TextOf("Player1Name"));
        Do("click Player1PrevButton");
        Assert.Equal("Braaains", Me.CurrentPlayer);

        var dealt = Me.OpponentCards;
        Do("click Player2NextButton");
        Assert.Equal("ACE", TextOf("Player2Name"));
        // A new opponent means a newly dealt list, checked by reference rather than by content.
        Assert.NotSame(dealt, Me.OpponentCards);
        // Prev from Ace goes back to Braaains, the default, and one more reaches Zip.
        Do("click Player2PrevButton", "click Player2PrevButton");
        Assert.Equal("ZIP", TextOf("Player2Name"));
        Assert.Equal("Zip", Me.CurrentOpponent);

        Do("click StartGameButton", "wait 0.6");
        Assert.Equal("8Loading", EngineLoop.CurrentScene);
    }

    [Fact]
    public void PickerFillsASlotAndABoosterRaisesTheStatOnce()
    {
        ToVs("click Player1Card0");
        Assert.True(Active("CardPickerPanel"));
        Assert.Equal(new[] { "NONE", "HOT SHOT", "GROW BIG", "SUPER SPEED", "JUMP BOOST" }, PickerCards());
        // The second entry is HOT SHOT. It fills slot 0 with card index 0, and the other slots
        // stay -1.
        Do("click CardScrollable(Clone)#2");
        Assert.False(Active("CardPickerPanel"));
        Assert.Equal(new[] { 0, -1, -1 }, Me.CurrentCards);
        Assert.Equal("6", Streak(0));

        Do("click Player1Card1");
        // A card already in a slot leaves the picker, so HOT SHOT is gone for slot 1.
        Assert.Equal(new[] { "NONE", "GROW BIG", "SUPER SPEED", "JUMP BOOST" }, PickerCards());
        // JUMP BOOST is spent rather than placed: slot 1 stays -1, Jump rises to 6 and the star
        // bar shows 0.6.
        Do("click CardScrollable(Clone)#4", "wait 2.5");
        Assert.Equal(-1, Me.CurrentCards[1]);
        Assert.Equal(6, Me.CurrentPlayerInfo.Jump);
        Assert.Equal(0.6f, Get<VsPlayerPanel>("Player1Panel").JumpStars.fillAmount, 3);

        // Both the raised stat and the removed booster survive the restart, leaving three of the
        // four starter cards.
        Restart();
        Assert.Equal(6, Me.MyPlayers[0].Jump);
        Assert.DoesNotContain(Me.MyCards, c => c.Effect == BurnCardEffect.JUMP_BOOST);
        Assert.Equal(3, Me.MyCards.Count);
    }

    [Theory]
    [InlineData(BurnCardEffect.JUMP_BOOST, "JUMP")]
    [InlineData(BurnCardEffect.SHOOT_BOOST, "SHOOT")]
    [InlineData(BurnCardEffect.SPEED_BOOST, "SPEED")]
    public void BoosterStopsAtTheLimitAndIsKept(BurnCardEffect booster, string stat)
    {
        ToMainMenu();
        var pi = Me.MyPlayers[0];
        // Each stat starts one below its limit, so the first booster reaches the limit and the
        // second has nothing to raise.
        pi.Jump = pi.JumpLimit - 1;
        pi.Shoot = pi.ShootLimit - 1;
        pi.Speed = pi.SpeedLimit - 1;
        Me.MyCards = new[] { new BurnCard(booster, 0), new BurnCard(booster, 0) }.ToList();
        ToVs("click Player1Card0", "click CardScrollable(Clone)#2", "wait 2");
        Assert.Single(Me.MyCards);
        // The three boosters are consecutive enum values, in the order jump, shoot, speed, so the
        // difference indexes the stat arrays.
        int i = booster - BurnCardEffect.JUMP_BOOST;
        Assert.Equal(new[] { pi.JumpLimit, pi.ShootLimit, pi.SpeedLimit }[i], new[] { pi.Jump, pi.Shoot, pi.Speed }[i]);

        // The second booster is refused: the can't-upgrade panel names the stat and the card stays
        // in MyCards.
        Do("click Player1Card0", "click CardScrollable(Clone)#2", "wait 2");
        Assert.True(Active("CantUpgradePanel"));
        Assert.Equal("REACHED HIS MAX " + stat, Get<TextMeshProUGUI>("CantUpgradeText2").text);
        Assert.Single(Me.MyCards);
        Do("click CantUpgradeContinueButton", "wait 1.1");
        Assert.False(Active("CantUpgradePanel"));
    }

    [Fact]
    public void TwoEqualCardsFillTwoSlotsWithTwoCards()
    {
        ToMainMenu();
        Me.MyCards = new[] { new BurnCard(BurnCardEffect.HOT_SHOT, 6), new BurnCard(BurnCardEffect.HOT_SHOT, 6) }.ToList();
        ToVs("click Player1Card0", "click CardScrollable(Clone)#2", "click Player1Card1");
        Assert.Equal(new[] { "NONE", "HOT SHOT" }, PickerCards());
        // With two equal cards, each slot takes its own card index, 0 and 1, even after slot 0 is
        // picked again.
        Do("click CardScrollable(Clone)#2", "click Player1Card0", "click CardScrollable(Clone)#2");
        Assert.Equal(new[] { 0, 1, -1 }, Me.CurrentCards);
    }

    [Theory]
    [InlineData("Braaains", "ACE", "BLAZE")]
    public void DefaultOpponentDiffersFromThePlayerAndTheArrowsStepOnFromIt(string player, string opponent, string next)
    {
        ToMainMenu();
        // Braaains must be unlocked before it can be the current player. The default opponent then
        // differs from it, and Next steps on from Ace to Blaze.
        GlobalPlayerInfo.UnlockPlayer("Braaains");
        Me.CurrentPlayer = player;
        ToVs();
        Assert.Equal(opponent, TextOf("Player2Name"));
        Do("click Player2NextButton");
        Assert.Equal(next, TextOf("Player2Name"));
    }

    [Theory]
    [InlineData("QuickGame", "click BackButton", "1MainMenu")]
    [InlineData("QuickGame", "key Escape", "1MainMenu")]
    [InlineData("Tournament", "click BackButton", "3Tournament")]
    public void VsBackReturnsToTheMenuOrTheTournament(string mode, string command, string scene)
    {
        ToVs();
        // The mode is set after arriving, so Back reads it when pressed.
        Me.CurrentGameMode = mode;
        Do(command, "wait 0.6");
        Assert.Equal(scene, EngineLoop.CurrentScene);
    }

    [Fact]
    public void RatingOnThePromptOpensTheRatingPageAndUnlocksBraaains()
    {
        // Two restarts make the third session, and the prompt appears on the VS screen in that
        // session.
        Restart();
        Restart();
        Assert.Equal(3, Me.SessionCount);
        ToVs();
        Assert.False(Active("RateToUnlockPanel"));
        // The player arrows stay inactive while only Ace is unlocked, and appear once rating adds
        // Braaains.
        Assert.False(Active("Player1NextButton"));
        Do("wait 2");
        Assert.True(Active("RateToUnlockPanel"));
        Do("click RateToUnlockButton");
        Assert.False(Active("RateToUnlockPanel"));
        Assert.Contains(EngineLoop.OpenedUrls, u => u.Contains("play.google.com"));
        Assert.NotNull(Me.GetMyPlayerInfo("Braaains"));
        Assert.True(Active("Player1NextButton"));
    }

    [Fact]
    public void DecliningMovesThePromptFiveSessionsOnAndTheMenuRateButtonUnlocks()
    {
        Restart();
        Restart();
        ToVs("wait 2", "click CancelRateToUnlockButton");
        Assert.False(Active("RateToUnlockPanel"));
        // Declining in session 3 sets the next prompt for session 8, five sessions later.
        Assert.Equal(8, Me.NextRateToUnlockPrompt);
        Assert.Null(Me.GetMyPlayerInfo("Braaains"));

        Restart();
        ToVs("wait 2");
        Assert.False(Active("RateToUnlockPanel"));
        // The fourth session brings no prompt and leaves that target as it was.
        Assert.Equal(8, Me.NextRateToUnlockPrompt);
        // The menu's Rate button sets PlayerRated; Braaains is only checked after a restart.
        Do("click BackButton", "wait 0.6", "click RateButton");
        Assert.Contains(EngineLoop.OpenedUrls, u => u.Contains("play.google.com"));
        Assert.True(Me.PlayerRated);
        Restart();
        Assert.NotNull(Me.GetMyPlayerInfo("Braaains"));
    }

    [Fact]
    public void StoreShowsTheCoinPacksAndAnUnpaidPurchaseAddsNothing()
    {
        Register("shopper");
        ToStore();
        Assert.False(GlobalContent.Instance.BannerAdShown);
        Assert.Equal(new[] { "Bag of Coins", "Sack of Coins", "Chest of Coins" }, PickerCards());
        var products = PlayFabManager.Instance.AllProducts;
        Assert.Equal(new[] { 0.99m, 1.99m, 4.99m }, products.Select(p => p.Price));
        Assert.Equal(new[] { 500, 1500, 5000 }, products.Select(p => p.CoinAward));

        // The drag scrolls to the second pack and SelectButton buys it. With no paid result,
        // billing logs coins_1500 as not paid, and neither local nor server coins change.
        Do("drag CardScrollRect 100 0 70 0", "click SelectButton", "wait 1");
        Assert.True(Logged("Billing: coins_1500 not paid"));
        Assert.True(Active("PurchaseCanceledPanel"));
        Assert.Equal(0, Me.CoinTotal);
        Assert.Equal(0, ServerCoins());
        // Back from the store returns to the VS screen the test came through.
        Do("click BackButton", "wait 1");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
    }

    [Fact]
    public void PaidPurchaseAddsThePackOnTheServerAndReturnsToTheVsScreen()
    {
        Register("buyer");
        ToStore();
        // With the test purchase set to succeed, clicking the third card buys it directly. That
        // adds 5000 coins on the server, in the local total and on the coin label.
        Reign.InAppPurchaseManager.TestPurchaseSucceeds = true;
        Do("click CardScrollable(Clone)#3", "wait 4");
        Assert.Equal(5000, ServerCoins());
        Assert.Equal(5000, Me.CoinTotal);
        Assert.Equal("5000", Get<TextMeshProUGUI>("CoinText").text);
        Assert.False(Active("PurchaseCanceledPanel"));
        Do("wait 2");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
    }

    [Fact]
    public void StoreWithoutASessionShowsTheNoInternetPanel()
    {
        Register("leaver");
        Do("click SignOutButton");
        // After sign-out, ToStore's loop ends at once, and the store shows the no-internet panel
        // with no products and no select button.
        ToStore();
        Assert.True(Active("NoInternetPanel"));
        Assert.False(Active("SelectButton"));
        Assert.False(Active("CardScrollable(Clone)"));
    }

    [Fact]
    public void LoadingScreenSendsItsHitShowsTheFirstTipAndLoadsTheMatch()
    {
        ToVs("click Player1Card0", "click CardScrollable(Clone)#2", "click StartGameButton", "wait 0.6");
        Assert.Equal("8Loading", EngineLoop.CurrentScene);
        Assert.Contains("Game|Start|Ace|1", Analytics.gua.Hits);
        Assert.True(Active("ImageTip1"));
        // A LastTipID of -1 goes with ImageTip1, since image tips are stored negated, as the next
        // test decodes.
        Assert.Equal(-1, PlayerPrefs.GetInt("Profile//LastTipID"));
        var bar = Find("BarFill").GetComponent<RectTransform>();
        Do("wait 1");
        // An offset above -400 after one second shows that the bar has grown; eight seconds in all
        // reach the match scene.
        Assert.True(bar.offsetMax.x > -400f);
        Do("wait 7");
        Assert.Equal("5BBall", EngineLoop.CurrentScene);
    }

    [Fact]
    public void EachLoadingScreenShowsATipOtherThanTheLastOne()
    {
        ToMainMenu();
        // A fixed seed makes the eight tip choices repeat from run to run.
        UnityEngine.Random.InitState(3);
        for (int visit = 0; visit < 8; visit++)
        {
            int last = Me.LastTipID;
            EngineLoop.LoadScene("8Loading");
            EngineLoop.Step();
            var shown = Find("TipsPanel").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            Assert.Single(shown);
            // TextTipN gives N and ImageTipN gives -N (prefixes of 7 and 8 characters), so one int
            // names a tip of either kind.
            int tip = shown[0].name.StartsWith("TextTip") ? int.Parse(shown[0].name.Substring(7)) : -int.Parse(shown[0].name.Substring(8));
            Assert.NotEqual(last, tip);
            Assert.Equal(tip, PlayerPrefs.GetInt("Profile//LastTipID"));
        }
    }

    [Fact]
    public void BannerFollowsTheScreensAndAnAdReportsItsResult()
    {
        ToMainMenu();
        Assert.False(GlobalContent.Instance.BannerAdShown);
        ToVs();
        // The banner is off on the main menu and shown on the VS screen, where ads are already
        // initialized.
        Assert.True(GlobalContent.Instance.BannerAdShown);
        Assert.True(Advertisement.isInitialized);
        ShowResult? result = null;
        // ShowAd reports through its callback after a game step, here with Finished.
        UnityAds.Instance.ShowAd(r => result = r);
        Do("wait 0.1");
        Assert.Equal(ShowResult.Finished, result);
    }
}
