/*
 * Runs the versus screen before a match, where the player's character and up to three burn cards
 * face an opponent who gets three random power-ups. Start fixes which sides may change, picks a
 * default opponent in quick games, and then fills both panels. Card slots are held in
 * GlobalPlayerInfo.CurrentCards as indexes into MyCards, with -1 meaning empty. Picking a card
 * sets SelectedCardSlot, opens the scroller with the filtered options from GetCardOptions, and
 * OnBurnCardSelect maps the chosen row back to a MyCards index. Boosters go to the attribute panel
 * rather than into a slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Timers;

using Timer = System.Timers.Timer;

public class VsScreen : MonoBehaviour 
{
    public VsPlayerPanel PlayerPanel1;
    public VsPlayerPanel PlayerPanel2;
    public Animator BuyConfirm;
    public Animator RateConfirm;
    public int Player2Index;
	ToggleGroup CardStatsToggle;
	public CardInfoScrollPanel CardScroller;
    public Button BuySpinButton;
    public Toggle AttributeToggle;

    int SelectedCardSlot;

    public GameObject CantUpgradeNotify;
    public TMPro.TextMeshProUGUI CantUpgradeText2;

    void Start() 
    {
        AudioListener.volume = GlobalContent.Instance.SFXVolume;

        UIUtil.CurrentLoadLevel = "4VSScreen";

        GlobalContent.Instance.ShowBannerAd(true);

        CardStatsToggle = GetComponent<ToggleGroup>();

		bool isQuickGame = GlobalPlayerInfo.Instance.CurrentGameMode == "QuickGame";
		GlobalPlayerInfo.Instance.VsCanChangePlayer = isQuickGame;
        GlobalPlayerInfo.Instance.VsCanChangeOpponent = isQuickGame;

        if (GlobalPlayerInfo.Instance.CurrentOpponentInfo == null
		    && GlobalPlayerInfo.Instance.VsCanChangeOpponent)
        {
            int idx = GlobalContent.Instance.AllPlayerNames.IndexOf(GlobalPlayerInfo.Instance.CurrentPlayer);
            int opponentIndex = 15;
            // Steps forward from the starting index past any entry naming the current player,
            // wrapping to the first, so the default opponent differs from the player.
            while (opponentIndex < 0
                   || GlobalContent.Instance.AllPlayerNames[opponentIndex] == GlobalPlayerInfo.Instance.CurrentPlayer)
            {
                // For example, if entry 15 names the current player, the index moves to 16; if
                // that entry were the last one, the modulo wraps it to 0.
                opponentIndex = (opponentIndex + 1) % GlobalContent.Instance.AllPlayerNames.Count;
            }
            GlobalPlayerInfo.Instance.CurrentOpponent = GlobalContent.Instance.AllPlayerNames[opponentIndex];
        }
        // The opponent arrows step on from the opponent shown.
        Player2Index = GlobalContent.Instance.AllPlayers.IndexOf(GlobalPlayerInfo.Instance.CurrentOpponentInfo);

		// Player 1 gets change arrows only in quick games and only when more than one player is
		// owned.
		bool player1CanChange = GlobalPlayerInfo.Instance.VsCanChangePlayer
			&& GlobalPlayerInfo.Instance.MyPlayers.Count > 1;
        PlayerPanel1.Init(GlobalPlayerInfo.Instance.CurrentPlayerInfo, player1CanChange);
		PlayerPanel2.Init(GlobalPlayerInfo.Instance.CurrentOpponentInfo, GlobalPlayerInfo.Instance.VsCanChangeOpponent);

		// Slot picks survive a trip to the prize wheel and back; any other arrival starts with all
		// three slots empty.
		if (UIUtil.ReturnToLevel != "6PrizeWheel") {
			GlobalPlayerInfo.Instance.CurrentCards = new int[] { -1, -1, -1 };
		}
		// This is cleared so that the next entry from anywhere else resets the slots again.
		UIUtil.ReturnToLevel = string.Empty;
		
        CardScroller.OnCardSelected += new EventHandler(CardScroller_OnCardSelected);

        FillCurrentCards();

        FillOpponentCards();

		// The spin button is enabled only while the coin total covers SPIN_COST.
		BuySpinButton.interactable = GlobalPlayerInfo.Instance.CoinTotal >= GlobalContent.SPIN_COST;

        Fader.Instance.FadeOut();

        // The rate prompt appears two seconds after load, only if the player hasn't rated and this
        // session number equals the scheduled prompt session.
        if(!GlobalPlayerInfo.Instance.PlayerRated
           && GlobalPlayerInfo.Instance.NextRateToUnlockPrompt == GlobalPlayerInfo.Instance.SessionCount)
        {
            Invoke("ShowRateToUnlock", 2f);
        }
    }

	void PreloadPlayers()
	{
        // Each call overwrites CurrentOpponent and rerolls the opponent's cards, so the last
        // player in AllPlayers ends up as the opponent.
        foreach(PlayerInfo pi in GlobalContent.Instance.AllPlayers)
        {
            LoadPlayer2(pi);
        }
	}

    void FillCurrentCards()
    {
        // A slot index of -1 or one past the end of MyCards shows a blank NONE card. For example,
        // {2, -1, 7} with five owned cards gives MyCards[2], a blank card and another blank card.
        int index = GlobalPlayerInfo.Instance.CurrentCards[0];
        BurnCard card1 =  index > -1 && index < GlobalPlayerInfo.Instance.MyCards.Count
            ? GlobalPlayerInfo.Instance.MyCards[index]
            : new BurnCard(BurnCardEffect.NONE, 0);

        index = GlobalPlayerInfo.Instance.CurrentCards[1];
        BurnCard card2 =  index > -1 && index < GlobalPlayerInfo.Instance.MyCards.Count
            ? GlobalPlayerInfo.Instance.MyCards[index]
            : new BurnCard(BurnCardEffect.NONE, 0);

        index = GlobalPlayerInfo.Instance.CurrentCards[2];
        BurnCard card3 =  index > -1 && index < GlobalPlayerInfo.Instance.MyCards.Count
            ? GlobalPlayerInfo.Instance.MyCards[index]
            : new BurnCard(BurnCardEffect.NONE, 0);

        PlayerPanel1.SetBurnCards(card1, card2, card3);
    }

    void FillOpponentCards()
    {
        // The opponent's cards are rerolled on every call, so each opponent change deals a fresh
        // hand.
        BurnCard card1 = BurnCard.GetRandomPowerUp(true);
        BurnCard card2 = BurnCard.GetRandomPowerUp(true);
        BurnCard card3 = BurnCard.GetRandomPowerUp(true);
        PlayerPanel2.SetBurnCards(card1, card2, card3);

        // A new list replaces the previous hand rather than adding to it.
        GlobalPlayerInfo.Instance.OpponentCards = new List<BurnCard>();
        GlobalPlayerInfo.Instance.OpponentCards.Add(card1);
        GlobalPlayerInfo.Instance.OpponentCards.Add(card2);
        GlobalPlayerInfo.Instance.OpponentCards.Add(card3);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnBack();
        }
    }

    public void OnBack()
    {
        GameSounds.Instance.Play("clickSmall");

        // Tournament mode returns to the tournament screen; every other mode goes to the main
        // menu.
        string level = GlobalPlayerInfo.Instance.CurrentGameMode == "Tournament"
            ? "3Tournament" : "1MainMenu";
        UIUtil.FadeToLevel(level);
    }

    public void OnStartGameClick()
    {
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

	void LoadPlayer1(PlayerInfo pi)
    {
		GlobalPlayerInfo.Instance.CurrentPlayer = pi.PlayerName;

		PlayerPanel1.Init(pi, GlobalPlayerInfo.Instance.VsCanChangePlayer);
    }

    public void OnNextPlayer2()
    {
        GameSounds.Instance.Play("click");

        // This wraps past the end, so with 20 players index 19 goes to 0. If IndexOf found no
        // opponent in Start, the index is -1 and the first step lands on 0.
        if(++Player2Index >= GlobalContent.Instance.AllPlayers.Count)
        {
            Player2Index = 0;
        }

        PlayerInfo pi = GlobalContent.Instance.AllPlayers[Player2Index];
        LoadPlayer2(pi);
    }

    public void OnPrevPlayer2()
    {
        GameSounds.Instance.Play("click");

        // Stepping back from index 0 wraps to the last player.
        if(--Player2Index < 0 )
        {
            Player2Index = GlobalContent.Instance.AllPlayers.Count-1;
        }

        PlayerInfo pi = GlobalContent.Instance.AllPlayers[Player2Index];
        LoadPlayer2(pi);
    }

    public void OnPlayer1BurnCardClick(int whichCard)
    {
		// The slot is stored before the picker opens because GetCardOptions, FindCardIndex and
		// OnBurnCardSelect all read it later.
		SelectedCardSlot = whichCard;
		ShowCardPicker();
    }

    public void OnPlayer2BurnCardClick(int whichCard)
    {
    }

    public void OnRateToUnlock()
    {
        GameSounds.Instance.Play("clickBig");

        RateConfirm.gameObject.SetActive(false);

        GlobalPlayerInfo.GoToRating();
        
        GlobalPlayerInfo.UnlockPlayer("Braaains");

		bool player1CanChange = GlobalPlayerInfo.Instance.VsCanChangePlayer
			&& GlobalPlayerInfo.Instance.MyPlayers.Count > 1;
        // The change flag is computed again from the current MyPlayers count after the unlock.
        PlayerPanel1.Init(GlobalPlayerInfo.Instance.CurrentPlayerInfo, player1CanChange);
        
        RateConfirm.gameObject.SetActive(false);
    }

    public void CancelRateToUnlock()
    {
		// The prompt is pushed back five sessions, for example from session 3 to session 8. It is
		// saved so the delay persists.
		GlobalPlayerInfo.Instance.NextRateToUnlockPrompt += 5;
        GlobalPlayerInfo.Instance.Save();

        RateConfirm.gameObject.SetActive(false);
    }

	void CardScroller_OnCardSelected (object sender, EventArgs e)
	{
		OnBurnCardSelect();
	}

    /// <summary>
    /// Cards match by Effect and RequiredPoints, not by reference. Returns the first match not held
    /// by another slot, or -1 if none.
    /// </summary>
    int FindCardIndex(List<BurnCard> cards, BurnCard selCard)
    {
        for(int i = 0; i < cards.Count; i++)
        {
            BurnCard bc = cards[i];
            // A card already in the slot being edited still counts as free. With CurrentCards {4,
            // -1, -1}, editing slot 0 can return 4 again, while editing slot 1 skips index 4 and
            // takes the next equal card.
            if(bc.Effect == selCard.Effect
               && bc.RequiredPoints == selCard.RequiredPoints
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
		// This hides the picker container, which is the scroller's grandparent, the same object
		// ShowCardPicker shows.
		CardScroller.transform.parent.parent.gameObject.SetActive(false);

		int selInd = CardScroller.SelectedItemIndex;
		// The options are rebuilt the same way as when the picker opened, so SelectedItemIndex
		// points to the same row as long as MyCards and CurrentCards haven't changed in between.
		var cardOptions = GetCardOptions();
		if(selInd >= 0 && selInd < cardOptions.Count)
		{
			BurnCard bc = cardOptions[selInd] as BurnCard;
            int cardIndex = FindCardIndex(GlobalPlayerInfo.Instance.MyCards, bc);

            // A booster is not stored in a slot. It raises an attribute of the current player, or
            // shows a message naming the attribute that is already at its maximum.
            if(bc.IsBooster())
            {
                ShowAttributes();

                if (PlayerPanel1.CanBoostAttribute(GlobalPlayerInfo.Instance.CurrentPlayer, bc.Effect))
                {
                    PlayerPanel1.DoAttributeBoost(GlobalPlayerInfo.Instance.CurrentPlayer, bc.Effect);
                }
                else
                {
                    CantUpgradeText2.text = "REACHED HIS MAX " + GetBoostName(bc.Effect);
                    CantUpgradeNotify.SetActive(true);
                }
            }
            else
            {
                // Choosing the blank row at index 0 empties the slot whenever MyCards has no NONE
                // card with 0 points, because FindCardIndex then returns -1.
                GlobalPlayerInfo.Instance.CurrentCards[SelectedCardSlot] = cardIndex;
                FillCurrentCards();
            }
        }
	}

    string GetBoostName(BurnCardEffect boostEffect)
    {
        string boostName = "???";
        // Only the three booster effects have names; any other effect shows "???".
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

    /// <summary>
    /// Start calls this method by name through Invoke, so renaming it means changing that string
    /// too.
    /// </summary>
    public void ShowRateToUnlock()
    {
        GameSounds.Instance.Play("clickBig");

        RateConfirm.gameObject.SetActive(true);
    }
        
    public void OnBuySpinClick()
    {
        GameSounds.Instance.Play("clickBig");

        BuyConfirm.gameObject.SetActive(true);
    }

    public void OnShopClick()
    {
        GameSounds.Instance.Play("clickBig");
        UIUtil.FadeToLevel("9Store");
    }

    public void OnConfirmBuySpin()
    {
        GameSounds.Instance.Play("clickBig");

        // The second argument passes this screen's level name to the prize wheel; returning with
        // ReturnToLevel set to "6PrizeWheel" keeps the slot picks.
        UIUtil.FadeToLevel("6PrizeWheel", "4VSScreen");
    }

    public void OnCancelBuySpin()
    {
        GameSounds.Instance.Play("clickSmall");

        // The panel plays its pop-out animation and is only deactivated one second later, so the
        // animation can finish first.
        BuyConfirm.Play("ConfirmBuySpinPopOut");
        Invoke("DeactivateConfirmPanel", 1f);
    }

    void DeactivateConfirmPanel()
    {
        BuyConfirm.gameObject.SetActive(false);
    }

    public void OnCantUpgradeContinue()
    {
        GameSounds.Instance.Play("clickSmall");

        // The notice reuses the buy panel's pop-out clip name on its own Animator, with the same
        // one-second delay.
        CantUpgradeNotify.GetComponent<Animator>().Play("ConfirmBuySpinPopOut");
        Invoke("DeactivateCantUpgradePanel", 1f);
    }

    void DeactivateCantUpgradePanel()
    {
        CantUpgradeNotify.SetActive(false);
    }

	void LoadPlayer2(PlayerInfo pi)
    {
        GlobalPlayerInfo.Instance.CurrentOpponent = pi.PlayerName;
		PlayerPanel2.Init(pi, GlobalPlayerInfo.Instance.VsCanChangeOpponent);
        FillOpponentCards();
	}

	List<ICardInfo> GetCardOptions()
	{
        // Index 0 is always a blank NONE card, which lets the player clear the slot.
        List<ICardInfo> cardOptions = GlobalPlayerInfo.Instance.CopyCardsAsCardInfo();
        cardOptions.Insert(0, new BurnCard(BurnCardEffect.NONE, 0)); 
		// One matching copy is removed for each other slot's card, so a card can't be picked
		// twice, while the edited slot's own card stays in the list. For example, cards [A, B, A]
		// with slots {0, 2, -1} while editing slot 2 give [none, A, B, A], then [none, B, A], then
		// [none, B].
		if(SelectedCardSlot != 0)
		{
            cardOptions = FindAndRemoveCardInSlot(cardOptions, 0);
		}
		if(SelectedCardSlot != 1)
		{
            cardOptions = FindAndRemoveCardInSlot(cardOptions, 1);
		}
		if(SelectedCardSlot != 2)
		{
            cardOptions = FindAndRemoveCardInSlot(cardOptions, 2);
		}

		return cardOptions;
	}

    BurnCard GetCardInSlot(int slot)
    {
        BurnCard cardInSlot = null;

        // Returns null for an empty slot or an index past the end of MyCards.
        int cardInd = GlobalPlayerInfo.Instance.CurrentCards[slot];
        if (cardInd >= 0 && cardInd < GlobalPlayerInfo.Instance.MyCards.Count)
        {
            cardInSlot = GlobalPlayerInfo.Instance.MyCards[cardInd];
        }

        return cardInSlot;
    }

    List<ICardInfo> FindAndRemoveCardInSlot(List<ICardInfo> cards, int slot)
    {
        var selCard = GetCardInSlot(slot);
        if(selCard != null)
        {
            // Matching is by Effect and RequiredPoints, and only the first match is removed. Every
            // option is cast to BurnCard.
            var cardInSlot = cards
                .Where(bc => (bc as BurnCard).Effect == selCard.Effect 
                       && (bc as BurnCard).RequiredPoints == selCard.RequiredPoints)
                .Select(bc => bc as BurnCard)
                .FirstOrDefault();
            if(cardInSlot != null)
                cards.Remove(cardInSlot);
        }

        // The same list that was passed in is changed and returned.
        return cards;
    }

    void ShowCardPicker()
    {
		CardScroller.transform.parent.parent.gameObject.SetActive(true);


		var cardOptions = GetCardOptions();
		
        CardScroller.CreateCards(cardOptions);
    }

	public void PlaySound(string soundName)
	{
		GameSounds.Instance.Play(soundName);
	}
}
