// Host scene builders: the versus screen, the multiplayer lobby, the loading screen and the store.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void VsScene()
    {
        MainCamera();
        var vs = Obj<VsScreen>("VsScreen");
        vs.gameObject.AddComponent<ToggleGroup>();
        vs.PlayerPanel1 = PlayerPanel("Player1", vs.OnPrevPlayer1, vs.OnNextPlayer1, vs.OnPlayer1BurnCardClick);
        vs.PlayerPanel2 = PlayerPanel("Player2", vs.OnPrevPlayer2, vs.OnNextPlayer2, vs.OnPlayer2BurnCardClick);
        vs.CardScroller = CardPicker("CardPickerPanel", null);
        vs.AttributeToggle = Ui<Toggle>("AttributeToggle", null);
        TopBarObj();

        vs.BuyConfirm = Panel("BuySpinConfirmPanel", null).GetComponent<Animator>();
        Btn("ConfirmBuySpinButton", vs.BuyConfirm.transform, vs.OnConfirmBuySpin);
        Btn("CancelBuySpinButton", vs.BuyConfirm.transform, vs.OnCancelBuySpin);
        vs.RateConfirm = Panel("RateToUnlockPanel", null).GetComponent<Animator>();
        Btn("RateToUnlockButton", vs.RateConfirm.transform, vs.OnRateToUnlock);
        Btn("CancelRateToUnlockButton", vs.RateConfirm.transform, vs.CancelRateToUnlock);
        vs.CantUpgradeNotify = CantUpgradePanel(vs.OnCantUpgradeContinue, out vs.CantUpgradeText2);

        vs.BuySpinButton = Btn("BuySpinButton", null, vs.OnBuySpinClick);
        Btn("ShopButton", null, vs.OnShopClick);
        Btn("StartGameButton", null, vs.OnStartGameClick);
        Btn("BackButton", null, vs.OnBack);
    }

    static void MultiplayerScene()
    {
        MainCamera();
        var ms = Obj<MultiplayerScreen>("MultiplayerScreen");
        ms.gameObject.AddComponent<ToggleGroup>();
        ms.gameObject.AddComponent<PhotonView>();
        ms.PhotonMgr = Obj<PhotonManager>("PhotonManager");
        ms.StatusText = Txt("StatusText", null);
        ms.OpponentName = Txt("OpponentName", null);
        ms.FindingOpponent = Ui("FindingOpponent");
        ms.PlayerPanel1 = PlayerPanel("Player1", ms.OnPrevPlayer1, ms.OnNextPlayer1, ms.OnPlayer1BurnCardClick);
        ms.PlayerPanel2 = PlayerPanel("Player2", ms.OnPrevPlayer2, ms.OnNextPlayer2, ms.OnPlayer2BurnCardClick);
        ms.CardScroller = CardPicker("CardPickerPanel", null);
        ms.AttributeToggle = Ui<Toggle>("AttributeToggle", null);
        ms.CantUpgradeNotify = CantUpgradePanel(ms.OnCantUpgradeContinue, out ms.CantUpgradeText2);

        // The chat box: the field's text shows in ChatText, which SendChatMessage reads.
        var chat = Field("ChatInput", null);
        ms.ChatText = Txt("ChatText", chat.transform);
        Btn("SendChatButton", null, () => { ms.ChatText.text = chat.text; chat.text = string.Empty; ms.SendChatMessage(); });

        // The ready toggle: its value-changed handler is ReadyButtonClick; a click flips it.
        ms.ReadyButton = Ui<Toggle>("ReadyButton", null);
        ms.ReadyButtonText = Txt("ReadyButtonText", ms.ReadyButton.transform, "CLICK WHEN READY!");
        ms.ReadyButton.onValueChanged.AddListener(on => ms.ReadyButtonClick());
        ms.ReadyButton.gameObject.AddComponent<Button>().onClick.AddListener(() => ms.ReadyButton.isOn = !ms.ReadyButton.isOn);

        Btn("StartGameButton", null, ms.OnStartGameClick);
        Btn("BackButton", null, ms.OnBack);
    }

    static void LoadingScene()
    {
        MainCamera();
        var ls = Obj<LoadingScreen>("LoadingScreen");
        ls.MinInterval = 0.2f;
        ls.MaxInterval = 0.6f;
        ls.MinAdvance = 40f;
        ls.MaxAdvance = 120f;
        ls.BarFill = Ui("BarFill").GetComponent<RectTransform>();
        ls.BarFill.offsetMax = new Vector2(-400f, 0f);
        ls.TipText = Tmp("TipText", null);
        ls.Panel = Ui("TipsPanel").transform;
        for (int i = ls.MinTipID; i <= ls.MaxTipID; i++)
        {
            Ui(i >= 0 ? "TextTip" + i : "ImageTip" + (-i), ls.Panel, false);
        }
    }

    static void StoreScene()
    {
        MainCamera();
        var ss = Obj<StoreScreen>("StoreScreen");
        ss.iOSSharedSecretKey = string.Empty;
        ss.GooglePlayBase64Key = string.Empty;
        ss.TotalCoins = TopBarObj().CoinText;
        ss.HeaderAnimator = Ui<Animator>("Header", null);
        ss.SelectButtonAnimator = Btn("SelectButton", null, ss.OnSelectButton).gameObject.AddComponent<Animator>();
        ss.BackButtonAnimator = Btn("BackButton", null, ss.OnBackButton).gameObject.AddComponent<Animator>();
        ss.CardScrollPanel = CardPicker("CardPickerPanel", null, true);
        ss.CardScroller = ss.CardScrollPanel.transform.parent.GetComponent<CardScrollRect>();
        ss.CardGlowAnimator = Ui<Animator>("CardGlow", null);
        ss.StarParticles = Ui<ParticleSystem>("StarParticles", null, false);
        ss.CoinTallySound = Obj<AudioSource>("CoinTallySound");
        ss.PurchaseCanceledPanel = Panel("PurchaseCanceledPanel", null);
        ss.NoInternetPanel = Panel("NoInternetPanel", null);
    }
}
