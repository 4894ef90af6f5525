using UnityEngine;

/// Slide owner for burn cards.
public class BurnCardPanel : MonoBehaviour {

    /// <summary>
    /// Compared with BasketMadeEvent.Basket and with GameLogic.HOMEBASKET to decide ownership and
    /// whether player taps are accepted.
    /// </summary>
    public int PlayerBasket;

    // Burn Cards are identified by number
    public BurnCardComponent Card1;
    public BurnCardComponent Card2;
    public BurnCardComponent Card3;

    /// Reference to the OTHER Burn Card Panel (opponent)
    public BurnCardPanel OtherCardPanel;

    /// The card that is currently activated/playing out an effect
    public BurnCardComponent ActivatedCard { get; set; }

    /// Next open slot in burn card panel.
    public BurnCardComponent FirstOpenSlot {
        get { 
            // Fills the first slot with no effect. When all three are taken, Card3 is overwritten.
            if (Card1.CardInfo.Effect == BurnCardEffect.None) {
                return Card1;
            } else if (Card2.CardInfo.Effect == BurnCardEffect.None) {
                return Card2;
            } else {
                return Card3;
            }
        }
    }

    private void Start() {
        GameEvents.Instance.AddListener<BurnCardActivatedEvent>(this.GameEvents_BurnCardActivated);
        GameEvents.Instance.AddListener<BurnCardDeactivatedEvent>(this.GameEvents_BurnCardDeactivated);
    }

    /// For demo mode - use this to activate a random card (after a timeout)
    public void DelayedActivateRandomCard(float fSeconds)
    {
        this.Invoke("ActivateRandomCard", fSeconds);
    }

    /// Used for demo mode
    public void ActivateRandomCard()
    {
        // Tries Card3, then Card2, then Card1; the click refuses a card that is not full, and the
        // panel lock set by an earlier click keeps the others from activating too.
        if (Card3.IsClickable)
        {
            Card3.BurnCard_Click(false);
        }
        if (Card2.IsClickable)
        {
            Card2.BurnCard_Click(false);
        }

        if (Card1.IsClickable)
        {
            Card1.BurnCard_Click(false);
        } 
    }

    private void GameEvents_BurnCardActivated(BurnCardActivatedEvent e)
    {

        // Both panels receive this event, so the basket check limits the reset to the owner's own
        // cards.
        if (e.CardComponent.playerBasket == this.PlayerBasket)
        {
            // remove all of the other cards
            if (Card1 != e.CardComponent && Card1.CardInfo.Effect != BurnCardEffect.None)
            {
                // The reset and glow stop apply only to cards that hold an effect. Ones already
                // used ignore the point reset through the setter.
                Card1.CurrentPoints = 0;
                Card1.StopGlow();
            }
            if (Card2 != e.CardComponent && Card2.CardInfo.Effect != BurnCardEffect.None)
            {
                Card2.CurrentPoints = 0;
                Card2.StopGlow();
            }
            if (Card3 != e.CardComponent && Card3.CardInfo.Effect != BurnCardEffect.None)
            {
                Card3.CurrentPoints = 0;
                Card3.StopGlow();
            }

            // Set the selected card in the UI.
            this.ActivatedCard = e.CardComponent;

            // Remove the activated burn card from the player's info.
            GlobalPlayerInfo.Instance.RemoveBurnCard(this.ActivatedCard.CardInfo);
        }

    } // end GameEvents_BurnCardActivated

    /// Indicates that one of the owned burn cards is animating.
    public bool IsAnimating() {
        bool bVal = false;
        if (this.ActivatedCard != null) {
            bVal = this.ActivatedCard.IsAnimating;
        }

        return bVal;
    }

    /// Stop all glowing burn cards.
    void StopAllGlows()
    {
        this.Card1.StopGlow();
        this.Card2.StopGlow();
        this.Card3.StopGlow();
    }

    private void GameEvents_BurnCardDeactivated(BurnCardDeactivatedEvent e)
    {
        if (this.ActivatedCard == e.CardComponent)
        {
            // Releases the one-card lock so the player's other cards can be activated again.
            this.ActivatedCard = null;
        }
    }

    /// The burn cards in this panel.
    public BurnCard[] Cards
    {
        get
        {
            // A new array on each call. It holds the slots' current CardInfo references.
            return new BurnCard[]
            {
                this.Card1.CardInfo,
                this.Card2.CardInfo,
                this.Card3.CardInfo
            };
        }
    }

    /// Add a new Burn Card to the panel.  
    /// Adds to next open slot and overrides any slot that's empty.
    public void AddCard(BurnCard card)
    {
        // Set it!
        BurnCardComponent setCard = this.FirstOpenSlot;
        setCard.Set(card);
    }

    public void PopOut()
    {
        this.gameObject.GetComponent<Animator>().Play("BurnCardPopOut");
    }

} // end class
