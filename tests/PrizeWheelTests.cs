using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrizeWheelTests : MatchTest
{
    /// <summary>Coins as a match's results award them: on the server and in the coin total.</summary>
    static void Award(int coins)
    {
        PlayFabManager.Instance.AddCoins(coins);
        Me.CoinTotal += coins;
    }

    /// <summary>The main menu after the device login, then the VS screen with these coins.</summary>
    void ToVs(int coins)
    {
        ToMainMenu();
        Do("wait 2");
        Award(coins);
        Do("click QuickGame1PButton", "wait 2");
    }

    string SoundAfter(params string[] commands)
    {
        GameSounds.Instance.Play("");
        Do(commands);
        return GameSounds.Instance.LastSound;
    }

    [Fact]
    public void BuySpinNeedsTheSpinCostAndConfirmingGoesToTheWheel()
    {
        ToVs(GlobalContent.SPIN_COST - 1);
        Assert.False(Get<Button>("BuySpinButton").interactable);
        Award(1);
        Do("click BackButton", "wait 2", "click QuickGame1PButton", "wait 2");
        Assert.True(Get<Button>("BuySpinButton").interactable);

        Do("click BuySpinButton", "click CancelBuySpinButton");
        Assert.True(Active("BuySpinConfirmPanel"));
        Do("wait 1");
        Assert.False(Active("BuySpinConfirmPanel"));
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);

        Do("click BuySpinButton", "click ConfirmBuySpinButton", "wait 1.5");
        Assert.Equal("6PrizeWheel", EngineLoop.CurrentScene);
        Assert.Equal(GlobalContent.SPIN_COST, Me.CoinTotal);
    }

    // Slice 0 holds the first character not owned (Blaze); the others hold cards.
    [Theory]
    [InlineData(200f, 4)]
    [InlineData(20f, 0)]
    public void ALongDragSpinsOnceAndTheSliceUnderTheArrowIsGranted(float stopAt, int slice)
    {
        ToVs(GlobalContent.SPIN_COST + 50);
        Do("click Player1Card0", "click CardScrollable(Clone)#2");
        Assert.Equal(0, Me.CurrentCards[0]);
        int cards = Me.MyCards.Count, players = Me.MyPlayers.Count;
        Do("click BuySpinButton", "click ConfirmBuySpinButton", "wait 1.5");
        var wheel = Get<Rigidbody2D>("Wheel");

        // 10 pixels turn the wheel with the finger (2 px a degree) from where it stands, without a spin.
        Do("turn Wheel 90", "drag WheelOfFortune 640 560 650 560");
        Assert.Equal(85f, wheel.transform.eulerAngles.z, 2);
        Assert.Equal(0f, wheel.angularVelocity);
        Assert.Equal(150, Me.CoinTotal);

        Do("drag WheelOfFortune 640 560 740 560");
        Assert.InRange(wheel.angularVelocity, 250f, 500f);
        Assert.Equal(50, Me.CoinTotal);
        Assert.Equal(50, ServerCoins());

        // The physics: each pole passing the top bumps the arrow; a second bump in the same slice is silent.
        Assert.Equal("wheelBeep", SoundAfter("turn Wheel 50", "hit WheelArrow Pole1"));
        Assert.Equal("wheelBeep", SoundAfter("turn Wheel 95", "hit WheelArrow Pole2"));
        Assert.Equal("", SoundAfter("hit WheelArrow Pole2"));
        Do("drag WheelOfFortune 640 560 740 560", "turn Wheel " + stopAt, "wait 1");
        Assert.Equal(cards, Me.MyCards.Count);

        Do("spin Wheel 0", "wait 0.1");
        var won = Get<WheelSlice>("Slice" + slice);
        Assert.True(Active("CardPickup"));
        Assert.Equal(slice == 0 ? "Blaze" : null, won.PlayerName);
        Assert.Equal(players + (slice == 0 ? 1 : 0), Me.MyPlayers.Count);
        Assert.Equal(cards + (slice == 0 ? 0 : 1), Me.MyCards.Count);
        if (slice != 0) Assert.Equal(won.Effect, Me.MyCards.Last().Effect);
        Assert.Equal(50, Me.CoinTotal);

        Do("wait 5");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
        Assert.Equal(0, Me.CurrentCards[0]);
        Restart();
        Assert.Equal(cards + players + 1, Me.MyCards.Count + Me.MyPlayers.Count);
        Assert.Equal(50, Me.CoinTotal);
    }

    // winsLeft is the count earlier wins left; the match is won with a basket at the away hoop, or lost at the home one.
    [Theory]
    [InlineData(1, true, true)]
    [InlineData(2, true, false)]
    [InlineData(1, false, false)]
    public void AfterTheSetWinsTheGiftButtonOpensTheWheelWithAFreeSpin(int winsLeft, bool win, bool gift)
    {
        ToVs(0);
        Me.WinsToFreeGift = winsLeft;
        Me.Save();
        Do("click StartGameButton");
        for (int i = 0; i < 100 && EngineLoop.CurrentScene != "5BBall"; i++) Do("wait 0.1");
        Tip();
        Basket(win ? 240 : -240);
        Do("wait 1.45");
        Tip();
        Do("wait 18", "hit basketball Floor", "wait 8", "click TapToContinueButton", "wait 1.5");
        Assert.Equal(gift, Active("FreeGiftButton"));
        if (!gift)
        {
            Assert.Equal("FREE GIFT IN 1 WINS", Get<TMPro.TextMeshProUGUI>("FreeGiftInText").text);
            Restart();
            Assert.Equal(1, Me.WinsToFreeGift);
            return;
        }
        Do("click FreeGiftButton", "wait 1.5");
        Assert.Equal("6PrizeWheel", EngineLoop.CurrentScene);
        Assert.True(Me.SpinIsFree);
        int coins = Me.CoinTotal;
        Do("drag WheelOfFortune 640 560 740 560");
        Assert.False(Me.SpinIsFree);
        Assert.Equal(coins, Me.CoinTotal);
        Do("spin Wheel 0", "wait 5");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
    }
}
