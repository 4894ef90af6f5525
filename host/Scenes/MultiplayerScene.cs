// Host scene builder: the multiplayer lobby.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MultiplayerScene()
    {
        MainCamera();
        var ms = Obj<MultiplayerScreen>("MultiplayerScreen");
        ms.gameObject.AddComponent<ToggleGroup>();
        // The screen and the Photon manager each get their own PhotonView.
        ms.gameObject.AddComponent<PhotonView>();
        ms.PhotonMgr = Obj<PhotonManager>("PhotonManager");
        ms.PhotonMgr.gameObject.AddComponent<PhotonView>();
        ms.StatusText = Txt("StatusText", null);
        ms.OpponentName = Txt("OpponentName", null);
        ms.FindingOpponent = Ui("FindingOpponent");
        // Each side gets its own previous, next and burn-card handlers.
        ms.PlayerPanel1 = PlayerPanel("Player1", ms.OnPrevPlayer1, ms.OnNextPlayer1, ms.OnPlayer1BurnCardClick);
        ms.PlayerPanel2 = PlayerPanel("Player2", ms.OnPrevPlayer2, ms.OnNextPlayer2, ms.OnPlayer2BurnCardClick);
        ms.CardScroller = CardPicker("CardPickerPanel", null);
        ms.AttributeToggle = Ui<Toggle>("AttributeToggle", null);
        // CantUpgradePanel returns the notice and hands back its second text through the out
        // field.
        ms.CantUpgradeNotify = CantUpgradePanel(ms.OnCantUpgradeContinue, out ms.CantUpgradeText2);

        // The chat box: the field's text shows in ChatText, which SendChatMessage reads.
        var chat = Field("ChatInput", null);
        ms.ChatText = Txt("ChatText", chat.transform);
        // The text is copied into ChatText before the field is cleared, so SendChatMessage still
        // sees the message; swapping those two steps would send an empty string.
        Btn("SendChatButton", null, () => { ms.ChatText.text = chat.text; chat.text = string.Empty; ms.SendChatMessage(); });

        // The ready toggle: its value-changed handler is ReadyButtonClick; a click flips it.
        ms.ReadyButton = Ui<Toggle>("ReadyButton", null);
        ms.ReadyButtonText = Txt("ReadyButtonText", ms.ReadyButton.transform, "CLICK WHEN READY!");
        // The bool from the toggle is dropped, since ReadyButtonClick takes no argument.
        ms.ReadyButton.onValueChanged.AddListener(on => ms.ReadyButtonClick());
        // The added Button flips isOn; a real change of value raises onValueChanged, and that runs
        // ReadyButtonClick.
        ms.ReadyButton.gameObject.AddComponent<Button>().onClick.AddListener(() => ms.ReadyButton.isOn = !ms.ReadyButton.isOn);

        Btn("StartGameButton", null, ms.OnStartGameClick);
        Btn("BackButton", null, ms.OnBack);
    }
}
