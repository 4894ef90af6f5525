/*
 * Runs a two-player lobby over Photon. It connects on start, shows connection events in a status
 * log, and exchanges player info, picked cards, chat and ready state with the other client through
 * RPCs. When a room is joined, the local client announces itself. The receiver shows the opponent
 * and sends back its cards, and only the master client answers with its own announcement. Card
 * slots hold indices into the player's card list, where -1 or an out-of-range index means empty.
 * Once both ready toggles are on, each client loads the match scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MultiplayerScreen : MonoBehaviour
{
    public Text StatusText;
    public Text ChatText;
    public Toggle ReadyButton;
    public Text ReadyButtonText;
    public PhotonManager PhotonMgr;
    public Text OpponentName;
    public VsPlayerPanel PlayerPanel1;
    public VsPlayerPanel PlayerPanel2;
    private ToggleGroup CardStatsToggle;
    public CardInfoScrollPanel CardScroller;
    public Toggle AttributeToggle;
    /// <summary>
    /// Slot 0 to 2 whose card picker is open. It is set before the picker is built and read again
    /// when a card is chosen.
    /// </summary>
    int SelectedCardSlot;
    public GameObject CantUpgradeNotify;
    public TextMeshProUGUI CantUpgradeText2;
    public GameObject FindingOpponent;

    /// <summary>
    /// Set only by the opponent's RPC and read by CheckReadyState.
    /// </summary>
    bool IsOpponentReady = false;

    void Start()
    {
        // The listener is added before Connect, so early connection events reach the status log.
        GameEvents.Instance.AddListener<MultiplayerConnectEvent>(OnPhotonConnectEvent);
        PhotonMgr.Connect();

        AudioListener.volume = GlobalContent.Instance.SFXVolume;
        UIUtil.CurrentLoadLevel = "4VSScreen";
        GlobalContent.Instance.ShowBannerAd(true);
        CardStatsToggle = GetComponent<ToggleGroup>();
        // Only the local player can be changed here; the opponent panel follows what the other
        // client sends.
        GlobalPlayerInfo.Instance.VsCanChangePlayer = true;
        GlobalPlayerInfo.Instance.VsCanChangeOpponent = false;
        // One local player, whichever way the lobby reaches the match.
        GlobalPlayerInfo.Instance.CurPlayerCount = 1;
        // Empty until the opponent sends its own cards.
        GlobalPlayerInfo.Instance.OpponentCards = new List<BurnCard> { new BurnCard(BurnCardEffect.NONE, 0), new BurnCard(BurnCardEffect.NONE, 0), new BurnCard(BurnCardEffect.NONE, 0) };

        PlayerPanel1.Init(GlobalPlayerInfo.Instance.CurrentPlayerInfo, true);
        PlayerPanel2.Init(GlobalPlayerInfo.Instance.CurrentOpponentInfo, false);

        UIUtil.ReturnToLevel = string.Empty;
        CardScroller.OnCardSelected += CardScroller_OnCardSelected;

        FillCurrentCards();
        Fader.Instance.FadeOut(1.0f);
    }

    void OnDestroy()
    {
        GameEvents.Instance.RemoveListener<MultiplayerConnectEvent>(OnPhotonConnectEvent);
    }

	void OnPhotonConnectEvent (MultiplayerConnectEvent e)
	{
		// Adds a line break only between entries, so the log has no leading blank line.
		if (StatusText.text.Length > 0)
			StatusText.text += "\r\n";

		StatusText.text += e.EventDesc;
		switch (e.EventType) {
			case ConnectEventType.ROOM_JOINED:
				PhotonView photonView = PhotonView.Get (this);
				string username = !String.IsNullOrEmpty (GlobalPlayerInfo.Instance.CurrentLoggedInUser) ? GlobalPlayerInfo.Instance.CurrentLoggedInUser : "Unknown User";
				string playerInfo = GlobalPlayerInfo.Instance.CurrentPlayerInfo.SerializeToString ();

				// Sent to Others, so a client alone in the room reaches nobody. It learns of the
				// opponent when the second client joins and announces itself.
				photonView.RPC ("OnPlayerJoinedNotification", PhotonTargets.Others, username, playerInfo);
				break;
		}
	}

	public void SendChat(string message)
	{
		PhotonView photonView = PhotonView.Get (this);
		string username = !String.IsNullOrEmpty(GlobalPlayerInfo.Instance.CurrentLoggedInUser)? GlobalPlayerInfo.Instance.CurrentLoggedInUser: "Unknown User";

		// Sent to All, so the sender's own message comes back through OnChatMessage and appears in
		// its log too.
		photonView.RPC("OnChatMessage", PhotonTargets.All, username, message);
	}

	public void SendPlayerUpdate(PlayerInfo pi)
	{
		PhotonView photonView = PhotonView.Get (this);

		photonView.RPC("OnOpponentPlayerChanged", PhotonTargets.Others, pi.SerializeToString());
	}

	public void SendChatMessage()
	{
		// Whitespace-only input sends nothing and leaves the field as it is.
		string message = ChatText.text.Trim ();
		if (!String.IsNullOrEmpty (message)) {
			SendChat(message);
			ChatText.text = String.Empty;
		}
	}

    public void ReadyButtonClick()
    {
        ReadyButtonText.text = ReadyButton.isOn ? "READY TO START!" : "CLICK WHEN READY!";

        PhotonView photonView = PhotonView.Get(this);

        // The full player info travels with the flag, so the other side also refreshes its
        // opponent panel.
        photonView.RPC("OnOpponentReadyChanged", PhotonTargets.Others,
            GlobalPlayerInfo.Instance.CurrentPlayerInfo.SerializeToString(), ReadyButton.isOn);

        // Each client checks one second after its own click and after the opponent's message, so
        // whichever change comes last starts the game on that client.
        Invoke("CheckReadyState", 1);
    }

    private void CheckReadyState()
    {
        if (ReadyButton.isOn && IsOpponentReady)
        {
            // both players ready start game
            GlobalPlayerInfo.Instance.CurrentGameMode = "Multiplayer";
            // The opponent name shown in the lobby is stored for the match scene.
            GlobalPlayerInfo.Instance.CurrentMultiplayerOpponent = OpponentName.text;
            Application.LoadLevel("5BBall");
        }
    }

    [PunRPC]
    public void OnOpponentPlayerChanged(string playerInfo)
    {
        PlayerInfo pi = PlayerInfo.DeserializeFromString(playerInfo);
        LoadPlayer2(pi);
    }

    [PunRPC]
    public void OnOpponentReadyChanged(string playerInfo, bool isReady)
    {
        PlayerInfo pi = PlayerInfo.DeserializeFromString(playerInfo);
        LoadPlayer2(pi);

        IsOpponentReady = isReady;
        Invoke("CheckReadyState", 1);
    }

    [PunRPC]
    void OnPlayerJoinedNotification(string username, string playerInfo)
    {
        GameEvents.Instance.Raise(new MultiplayerConnectEvent
        {
            EventType = ConnectEventType.OPPONENT_JOINED,
            EventDesc = string.Format("{0} joined", username)
        });
        PlayerInfo pi = PlayerInfo.DeserializeFromString(playerInfo);

        OpponentName.text = username;
        FindingOpponent.SetActive(false);
        LoadPlayer2(pi);
        // Sends this player's cards to the one who joined.
        FillCurrentCards();

        // send this player info back to other player
        if (PhotonNetwork.isMasterClient)
        {
            // The joiner's announcement reached the master, which replies here. The joiner is not
            // master, so it does not reply again, and the exchange ends after one round trip.
            PhotonView photonView = PhotonView.Get(this);
            string myName = !String.IsNullOrEmpty(GlobalPlayerInfo.Instance.CurrentLoggedInUser) ? GlobalPlayerInfo.Instance.CurrentLoggedInUser : "Unknown User";
            photonView.RPC("OnPlayerJoinedNotification", PhotonTargets.Others, myName, GlobalPlayerInfo.Instance.CurrentPlayerInfo.SerializeToString());
        }
    }

    [PunRPC]
	void OnChatMessage(string userName, string message)
    {
        GameEvents.Instance.Raise(new MultiplayerConnectEvent
        {
            EventType = ConnectEventType.CHAT_MESSAGE,
            EventDesc = string.Format("{0}: {1}", userName, message)
        });
    }

    private void FillCurrentCards()
    {
        int firstCardIndex = GlobalPlayerInfo.Instance.CurrentCards[0];
        // Each slot index is checked against MyCards. For example, CurrentCards {2,-1,7} with five
        // owned cards gives card 2, a NONE card and a NONE card.
        var card0 = firstCardIndex > -1 && firstCardIndex < GlobalPlayerInfo.Instance.MyCards.Count ? GlobalPlayerInfo.Instance.MyCards[firstCardIndex] : new BurnCard(BurnCardEffect.NONE, 0);

        int secondCardIndex = GlobalPlayerInfo.Instance.CurrentCards[1];
        var card1 = secondCardIndex > -1 && secondCardIndex < GlobalPlayerInfo.Instance.MyCards.Count ? GlobalPlayerInfo.Instance.MyCards[secondCardIndex] : new BurnCard(BurnCardEffect.NONE, 0);

        int thirdCardIndex = GlobalPlayerInfo.Instance.CurrentCards[2];
        var card2 = thirdCardIndex > -1 && thirdCardIndex < GlobalPlayerInfo.Instance.MyCards.Count ? GlobalPlayerInfo.Instance.MyCards[thirdCardIndex] : new BurnCard(BurnCardEffect.NONE, 0);

        PlayerPanel1.SetBurnCards(card0, card1, card2);

        // The other side shows and plays these as its opponent's cards.
        if (PhotonNetwork.inRoom)
            PhotonView.Get(this).RPC("OnOpponentCardsChanged", PhotonTargets.Others, IOUtil.SerializeToString(new List<BurnCard> { card0, card1, card2 }));
    }

    [PunRPC]
    void OnOpponentCardsChanged(string cards)
    {
        // Replaces the three placeholder cards set in Start.
        GlobalPlayerInfo.Instance.OpponentCards = IOUtil.DeserializeFromString<List<BurnCard>>(cards);
        FillOpponentCards();
    }

    /// <summary>
    /// Shows the cards the opponent sent, its own picks; an empty slot is a NONE card.
    /// </summary>
    private void FillOpponentCards()
    {
        List<BurnCard> cards = GlobalPlayerInfo.Instance.OpponentCards;

        // Needs at least three entries; Start's placeholders cover the time before the opponent
        // sends its cards.
        PlayerPanel2.SetBurnCards(cards[0], cards[1], cards[2]);
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyUp fires once on release, so a held key leaves only once.
        if (Input.GetKeyUp(KeyCode.Escape)) OnBack();
    }

    public void OnBack()
    {
        GameSounds.Instance.Play("clickSmall");
        UIUtil.FadeToLevel("1MainMenu");
    }

    /// <summary>
    /// Goes through the loading scene, whereas CheckReadyState loads the match directly.
    /// </summary>
    public void OnStartGameClick()
    {
        // start the game
        UIUtil.FadeToLevel("8Loading");
    }

    public void OnNextPlayer1()
    {
        GameSounds.Instance.Play("click");
        PlayerInfo pi = GlobalPlayerInfo.Instance.GetNextPlayer();
        LoadPlayer1(pi);
    }

    public void OnPrevPlayer1()
    {
        GameSounds.Instance.Play("click");
        PlayerInfo pi = GlobalPlayerInfo.Instance.GetPrevPlayer();
        LoadPlayer1(pi);
    }

    private void LoadPlayer1(PlayerInfo pi)
    {
        GlobalPlayerInfo.Instance.CurrentPlayer = pi.PlayerName;
        PlayerPanel1.Init(pi, GlobalPlayerInfo.Instance.VsCanChangePlayer);

		// Every change of the local character is pushed to the opponent.
		SendPlayerUpdate(pi);
    }

    public void OnNextPlayer2()
    {
    }

    public void OnPrevPlayer2()
    {
    }

    public void OnPlayer1BurnCardClick(int whichCard)
    {
        SelectedCardSlot = whichCard;
        ShowCardPicker();
    }

    public void OnPlayer2BurnCardClick(int whichCard)
    {
    }

    private void CardScroller_OnCardSelected(object sender, System.EventArgs e)
    {
        OnBurnCardSelect();
    }

    /// <summary>
    /// Cards match by effect and required points, not by reference. Returns the first match not held
    /// by another slot, or -1 if none.
    /// </summary>
    private int FindCardIndex(List<BurnCard> cards, BurnCard selCard)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            BurnCard bc = cards[i];
            // A card matches if it has the same effect and points and is unused or already in the
            // selected slot. With two identical cards at 0 and 1 and CurrentCards {0,-1,-1},
            // picking into slot 1 returns 1.
            if (bc.Effect == selCard.Effect && bc.RequiredPoints == selCard.RequiredPoints
                && (Array.IndexOf(GlobalPlayerInfo.Instance.CurrentCards, i) < 0 || GlobalPlayerInfo.Instance.CurrentCards[SelectedCardSlot] == i))
            {
                return i;
            }
        }
        return -1;
    }

    public void ShowAttributes()
    {
        AttributeToggle.isOn = true;
    }

    public void OnBurnCardSelect()
    {
        GameSounds.Instance.Play("clickBig");
        // Hides the picker panel, two levels above the scroller, before applying the choice.
        CardScroller.transform.parent.parent.gameObject.SetActive(false);
        int selIndex = CardScroller.SelectedItemIndex;
        // Rebuilt with the same SelectedCardSlot, so its order matches the list the picker was
        // filled from, as long as the slots have not changed meanwhile.
        var cardOptions = GetCardOptions();
        if (selIndex >= 0 && selIndex < cardOptions.Count)
        {
            var selCard = cardOptions[selIndex] as BurnCard;
            // The NONE option matches nothing in MyCards unless the player owns such a card. The
            // resulting -1 then empties the slot.
            int listIndex = FindCardIndex(GlobalPlayerInfo.Instance.MyCards, selCard);
            // Boosters never take a slot; instead they raise an attribute of the current player,
            // when the panel allows it.
            if (selCard.IsBooster())
            {
                // show attributes box
                ShowAttributes();
                // is there any boost left?
                if (PlayerPanel1.CanBoostAttribute(GlobalPlayerInfo.Instance.CurrentPlayer, selCard.Effect))
                {
                    // boost attribute
                    PlayerPanel1.DoAttributeBoost(GlobalPlayerInfo.Instance.CurrentPlayer, selCard.Effect);
                }
                else
                {
                    // notify player that he can't
                    CantUpgradeText2.text = "REACHED HIS MAX " + GetBoostName(selCard.Effect);
                    CantUpgradeNotify.SetActive(true);
                }
            }
            else
            {
                // apply card
                GlobalPlayerInfo.Instance.CurrentCards[SelectedCardSlot] = listIndex;
                FillCurrentCards();
            }
        }
    }

    private string GetBoostName(BurnCardEffect boostEffect)
    {
        // Effects other than the three boosts show "???".
        string boostName = "???";
        switch (boostEffect)
        {
            case BurnCardEffect.JUMP_BOOST:
                boostName = "JUMP";
                break;
            case BurnCardEffect.SHOOT_BOOST:
                boostName = "SHOOT";
                break;
            case BurnCardEffect.SPEED_BOOST:
                boostName = "SPEED";
                break;
        }
        return boostName;
    }

    public void OnCantUpgradeContinue()
    {
        GameSounds.Instance.Play("clickSmall");
        CantUpgradeNotify.GetComponent<Animator>().Play("ConfirmBuySpinPopOut");
        // The one-second delay lets the pop-out animation finish before the panel is hidden.
        Invoke("DeactivateCantUpgradePanel", 1);
    }

    private void DeactivateCantUpgradePanel()
    {
        CantUpgradeNotify.SetActive(false);
    }

    public void LoadPlayer2(PlayerInfo pi)
    {
        GlobalPlayerInfo.Instance.CurrentOpponent = pi.PlayerName;
        // Editable only if VsCanChangeOpponent is set, which Start sets to false.
        PlayerPanel2.Init(pi, GlobalPlayerInfo.Instance.VsCanChangeOpponent);

        FillOpponentCards();
    }

    private List<ICardInfo> GetCardOptions()
    {
        List<ICardInfo> cards = GlobalPlayerInfo.Instance.CopyCardsAsCardInfo();
        // The NONE entry at index 0 lets the player clear the slot.
        cards.Insert(0, new BurnCard(BurnCardEffect.NONE, 0));
        // Removes one copy for each card held by another slot, so duplicates stay pickable up to
        // the number owned. With three identical cards and slots 0 and 2 holding two of them, slot
        // 1's picker shows NONE and one copy.
        if (SelectedCardSlot != 0)
        {
            cards = FindAndRemoveCardInSlot(cards, 0);
        }

        if (SelectedCardSlot != 1)
        {
            cards = FindAndRemoveCardInSlot(cards, 1);
        }

        if (SelectedCardSlot != 2)
        {
            cards = FindAndRemoveCardInSlot(cards, 2);
        }
        return cards;
    }

    private BurnCard GetCardInSlot(int slot)
    {
        // Returns null for an empty or out-of-range slot, so nothing is removed from the options.
        BurnCard card = null;
        int curIndex = GlobalPlayerInfo.Instance.CurrentCards[slot];
        if (curIndex >= 0 && curIndex < GlobalPlayerInfo.Instance.MyCards.Count)
        {
            card = GlobalPlayerInfo.Instance.MyCards[curIndex];
        }

        return card;
    }

    private List<ICardInfo> FindAndRemoveCardInSlot(List<ICardInfo> cards, int slot)
    {
        BurnCard selCard = GetCardInSlot(slot);
        if (selCard != null)
        {
            // Matches by effect and points as FindCardIndex does, and removes only the first
            // match.
            BurnCard toRemove = cards.Where(bc => ((bc as BurnCard).Effect == selCard.Effect && (bc as BurnCard).RequiredPoints == selCard.RequiredPoints)).Select(bc => bc as BurnCard).FirstOrDefault();
            if (toRemove != null)
            {
                cards.Remove(toRemove);
            }
        }

        return cards;
    }

    private void ShowCardPicker()
    {
        CardScroller.transform.parent.parent.gameObject.SetActive(true);
        List<ICardInfo> cards = GetCardOptions();
        CardScroller.CreateCards(cards);
    }

    public void PlaySound(string soundName)
    {
        GameSounds.Instance.Play(soundName);
    }
}
