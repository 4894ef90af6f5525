// Host scene builders: the versus screen, the loading screen and the store.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void VsScene()
    {
        MainCamera();
        var vs = Obj<VsScreen>("VsScreen");
        // Like the multiplayer lobby, the screen carries a ToggleGroup and two player panels, each
        // with its own previous, next and burn-card handlers.
        vs.gameObject.AddComponent<ToggleGroup>();
        vs.PlayerPanel1 = PlayerPanel("Player1", vs.OnPrevPlayer1, vs.OnNextPlayer1, vs.OnPlayer1BurnCardClick);
        vs.PlayerPanel2 = PlayerPanel("Player2", vs.OnPrevPlayer2, vs.OnNextPlayer2, vs.OnPlayer2BurnCardClick);
        vs.CardScroller = CardPicker("CardPickerPanel", null);
        vs.AttributeToggle = Ui<Toggle>("AttributeToggle", null);
        // The top bar is created but not kept here, unlike the store, which reads its CoinText.
        TopBarObj();
        Obj<UnityAds>("UnityAds").AndroidGameID = "1000001";

        // BuyConfirm and RateConfirm are the Animators on their panels' objects; if Panel gave no
        // Animator, GetComponent would return null and the next line's use of .transform would
        // throw.
        vs.BuyConfirm = Panel("BuySpinConfirmPanel", null).GetComponent<Animator>();
        Btn("ConfirmBuySpinButton", vs.BuyConfirm.transform, vs.OnConfirmBuySpin);
        Btn("CancelBuySpinButton", vs.BuyConfirm.transform, vs.OnCancelBuySpin);
        vs.RateConfirm = Panel("RateToUnlockPanel", null).GetComponent<Animator>();
        Btn("RateToUnlockButton", vs.RateConfirm.transform, vs.OnRateToUnlock);
        Btn("CancelRateToUnlockButton", vs.RateConfirm.transform, vs.CancelRateToUnlock);
        vs.CantUpgradeNotify = CantUpgradePanel(vs.OnCantUpgradeContinue, out vs.CantUpgradeText2);

        // Only the buy-spin button is kept on the screen; the shop, start and back buttons are
        // wired and then left alone.
        vs.BuySpinButton = Btn("BuySpinButton", null, vs.OnBuySpinClick);
        Btn("ShopButton", null, vs.OnShopClick);
        Btn("StartGameButton", null, vs.OnStartGameClick);
        Btn("BackButton", null, vs.OnBack);
    }

    static void LoadingScene()
    {
        MainCamera();
        var ls = Obj<LoadingScreen>("LoadingScreen");
        // Two ranges are set, 0.2 to 0.6 for the interval and 40 to 120 for the advance, and each
        // minimum is below its maximum.
        ls.MinInterval = 0.2f;
        ls.MaxInterval = 0.6f;
        ls.MinAdvance = 40f;
        ls.MaxAdvance = 120f;
        ls.BarFill = Ui("BarFill").GetComponent<RectTransform>();
        // offsetMax is measured from the upper-right anchor, so the fill's right edge starts 400
        // units to the left of that anchor.
        ls.BarFill.offsetMax = new Vector2(-400f, 0f);
        ls.TipText = Tmp("TipText", null);
        ls.Panel = Ui("TipsPanel").transform;
        // Builds one tip object per id from MinTipID to MaxTipID inclusive: an id of 0 or more
        // gives a hidden text TextTip plus the id reading Tip plus the id, and a negative id gives
        // an image ImageTip plus the negated id; with MinTipID -2 and MaxTipID 1 that is
        // ImageTip2, ImageTip1, TextTip0 and TextTip1, and if MinTipID exceeds MaxTipID nothing is
        // made.
        for (int i = ls.MinTipID; i <= ls.MaxTipID; i++)
        {
            if (i >= 0) Txt("TextTip" + i, ls.Panel, "Tip " + i).gameObject.SetActive(false);
            else Ui<Image>("ImageTip" + (-i), ls.Panel, false);
        }
    }

    static void StoreScene()
    {
        MainCamera();
        var ss = Obj<StoreScreen>("StoreScreen");
        ss.iOSSharedSecretKey = string.Empty;
        ss.GooglePlayBase64Key = string.Empty;
        // TotalCoins is the top bar's own coin text, so the store writes to the bar shown on
        // screen.
        ss.TotalCoins = TopBarObj().CoinText;
        ss.HeaderAnimator = Ui<Animator>("Header", null);
        ss.SelectButtonAnimator = Btn("SelectButton", null, ss.OnSelectButton).gameObject.AddComponent<Animator>();
        // Each of the two buttons gets an Animator on its own object.
        ss.BackButtonAnimator = Btn("BackButton", null, ss.OnBackButton).gameObject.AddComponent<Animator>();
        ss.CardScrollPanel = CardPicker("CardPickerPanel", null, true);
        // CardScroller is looked up on the parent of the card panel, so CardPicker with true must
        // place the panel under an object carrying CardScrollRect, or this field is null.
        ss.CardScroller = ss.CardScrollPanel.transform.parent.GetComponent<CardScrollRect>();
        ss.CardGlowAnimator = Ui<Animator>("CardGlow", null);
        ss.StarParticles = Ui<ParticleSystem>("StarParticles", null, false);
        ss.CoinTallySound = Obj<AudioSource>("CoinTallySound");
        // Both notice panels get a fixed caption as a child text.
        ss.PurchaseCanceledPanel = Panel("PurchaseCanceledPanel", null);
        Txt("PurchaseCanceledText", ss.PurchaseCanceledPanel.transform, "PURCHASE CANCELED");
        ss.NoInternetPanel = Panel("NoInternetPanel", null);
        Txt("NoInternetText", ss.NoInternetPanel.transform, "NO INTERNET CONNECTION");
    }
}
