using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A horizontal card gallery. Cards are scaled by their distance from the scroll position, and the
/// scroll snaps to card positions expressed as fractions from 0 to 1.
/// </summary>
public class CardInfoScrollPanel : MonoBehaviour {
	
    public UnityEngine.Object CardPrefab;

    // Conversion from percent to total scroll width
    public float CardWidthPct { get; set; }

    // Size of the select and snap windows
    public float CardSelectWindow { get; private set; }
    public float CardSnapWindow { get; private set; }

    public float CardSpacing = 34f;
    public float CardScale = 1f;
    public float SelectedZoom = 0.40f;
    public float MinAlpha = 0.5f;
    public float CalcWidthOffset;

    int NumCards;

    RectTransform[] CardTransforms;
    
    /// References to card scrollables
    CardScrollable[] CardScrollables;

    public CardScrollable[] Cards
    {
        get { return this.CardScrollables; }
    }

    public string SelectedItemName
    {
        get
        {
            CardScrollable card = this.CurrentCard();
            return (card != null ? card.ItemName : string.Empty);
        }
    }

    public int SelectedItemIndex
    {
        get { return CurrentIndex(); }
    }

    // Event generator for when a card is selected
    public event EventHandler OnCardSelected = new EventHandler((object sender, EventArgs e) => { });
    
    // Use this for initialization
	void Start () {
		
	}
    
    /// Create a card for each card info.
    public void CreateCards(List<ICardInfo> cards)
    {
        // Clear all child objects.
        this.ClearCards();

        // Reset Number of Cards
        NumCards = 0;

        RectTransform rt = this.GetComponent<RectTransform>();
        rt.localPosition = Vector3.zero;
        
        // Content width leaves one spacing of slack. Example: 5 cards at 34 give 204.
        float startPosX = CardSpacing * 0.5f;
        this.NumCards = cards.Count();
        rt.sizeDelta = new Vector2(this.CardSpacing * (this.NumCards + 1), rt.sizeDelta.y);

        // Add a card for each card available.
        this.CardTransforms = new RectTransform[NumCards];
        this.CardScrollables = new CardScrollable[NumCards];

        for (int i = 0; i < this.NumCards; i++)
        {
            ICardInfo cardInfo = cards[i];
            // Null entries leave empty array slots. CurrentCard, CurrentIndex and OnScrollChange
            // would then dereference them.
            if (cardInfo != null)
            {
                // Add the card to the scrollview panel instance.
                GameObject cardInstance = (GameObject)Instantiate(CardPrefab);
                cardInstance.transform.SetParent(this.transform);

                RectTransform trans = cardInstance.GetComponent<RectTransform>();
                trans.localPosition = new Vector3(this.CardSpacing * i, 0f, 0f);

                // Force the scale to 1,1,1
                trans.localScale = Vector3.one;

                this.CardTransforms[i] = trans;

                // Copy references to the card's scrollable component
                this.CardScrollables[i] = cardInstance.GetComponent<CardScrollable>();
                this.CardScrollables[i].Init(cardInfo, i);

                Button cardBtn = this.CardScrollables[i].GetComponent<Button>();
                CardScrollable clickCSR = this.CardScrollables[i];
                // Copies the card into a local for the closure so each button reports its own
                // card, not a shared loop variable.
                cardBtn.onClick.AddListener(() =>
                {
                    this.Card_OnClick(clickCSR, EventArgs.Empty);
                });
            }
        }

        // Return transform to zero.
        rt.localPosition = Vector3.zero;

        // Determine card width as a whole.
        this.CardWidthPct = (NumCards > 1 ? 1f / (NumCards - 1) : 1f);

        // Adjust calculated width.
        if (this.CalcWidthOffset != 0f)
        {
            // Set the X-width of the content panel.
            rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, this.CalcWidthOffset + (this.NumCards  * this.CardSpacing));
        }

        // Size of the select and snap windows
        this.CardSelectWindow = this.CardWidthPct;
        // Snapping only engages within a quarter of a card step. Example: 0.25 × 0.25 = 0.0625.
        this.CardSnapWindow = CardSelectWindow * 0.25f;

        CardScrollRect csr = transform.parent.GetComponent<CardScrollRect>();
        // Tells the parent scroll rect to recompute with the new content.
        csr.isInitialized = false;
    }

    public void CreateCards(List<IAPProduct> cards)
    {
        // Clear all child objects.
        this.ClearCards();

        // Reset Number of Cards
        NumCards = 0;
        
        RectTransform rt = this.GetComponent<RectTransform>();
        rt.localPosition = Vector3.zero;

        float startPosX = CardSpacing * 0.5f;
        this.NumCards = cards.Count();        
        rt.sizeDelta = new Vector2(this.CardSpacing * (this.NumCards + 1), rt.sizeDelta.y);

        // Add a card for each product available.
        this.CardTransforms = new RectTransform[NumCards];
        this.CardScrollables = new CardScrollable[NumCards];
        for (int i = 0; i < this.NumCards; i++)
        {
            IAPProduct cardInfo = cards[i];
            if (cardInfo != null)
            {
                // Add the card to the scrollview panel instance.
                GameObject cardInstance = (GameObject)Instantiate(CardPrefab);
                cardInstance.transform.SetParent(this.transform);

                RectTransform trans = cardInstance.GetComponent<RectTransform>();
                trans.localPosition = new Vector3(this.CardSpacing * i, 0f, 0f);

                // Force the scale to 1,1,1
                trans.localScale = Vector3.one;

                this.CardTransforms[i] = trans;

                // Copy references to the card's scrollable component
                this.CardScrollables[i] = cardInstance.GetComponent<CardScrollable>();
                this.CardScrollables[i].Init(cardInfo, i);

                Button cardBtn = this.CardScrollables[i].GetComponent<Button>();
                CardScrollable clickCSR = this.CardScrollables[i];
                cardBtn.onClick.AddListener(() =>
                {
                    this.Card_OnClick(clickCSR, EventArgs.Empty);
                });
            }
        }

        // Return transform to zero.
        rt.localPosition = Vector3.zero;

        // Determine card width as a whole.
        this.CardWidthPct = (NumCards > 1 ? 1f / (NumCards - 1) : 1f);

        // Size of the select and snap windows
        this.CardSelectWindow = this.CardWidthPct;
        this.CardSnapWindow = CardSelectWindow * 0.25f;

        CardScrollRect csr = transform.parent.GetComponent<CardScrollRect>();
        csr.isInitialized = false;
    }

    // Clear out cards. (for reuse)
    void ClearCards()
    {
        List<GameObject> listDestroy = new List<GameObject>();
        foreach (Transform t in this.transform)
        {
            listDestroy.Add(t.gameObject);
        }

        // Collected first, because destroying while iterating the transform would change the child
        // list. Destroy is deferred to the end of the frame.
        for (int i = 0; i < listDestroy.Count(); i++)
        {
            Destroy(listDestroy[i]);
        }
    }

    /// Particular card is selected (clicked).
    void Card_OnClick(object sender, EventArgs e)
    {
		Debug.Log("Card_OnClick");
        // If the sender is not the same as the one last clicked, 
        // this will become selected.
        // Select it!

        CardScrollable card = sender as CardScrollable;
        if (!card.IsSelected ||
            CurrentCard() != card)
        {
            this.SelectCard(card);
        }
        
        OnCardSelected(sender, e);
    }

    /// Card currently centered.
    public CardScrollable CurrentCard()
    {
        // The card with the largest X scale is the one most up in the stack.
        CardScrollable card = this.CardScrollables.OrderBy(cs => cs.transform.localScale.x).LastOrDefault();

        return card;
    }

    /// Retrieves the current card's index from the panel.
    public int CurrentIndex()
    {
        int bestIdx = -1;
        float bestScale = 0f;

        // Get the card with the largest scale and return its index.
        for (int i = 0; i < this.CardScrollables.Length; i++)
        {
            // Strictly greater keeps the first of any tied cards. Returns -1 when there are no
            // cards or all scales are zero.
            if (CardScrollables[i].transform.localScale.x > bestScale)
            {
                bestIdx = i;
                bestScale = CardScrollables[i].transform.localScale.x;
            }
        }

        return bestIdx;
    }

    // Scale each card by its distance from the scroll position.
    public void OnScrollChange(float scrollPos)
    {

        if (!(float.IsNaN(scrollPos)))
        {
            // With one card or none, no scaling is applied.
            if (this.NumCards > 1)
            {
                for (int i = 0; i < this.NumCards; i++)
                {
                    float cardLoc = CardWidthPct * i;
                    float diff = Mathf.Abs(scrollPos - cardLoc);
                    // Scale factor falls linearly to zero one card step away. Example: at distance
                    // 0.125 with a step of 0.25, pct is 0.5.
                    float pct = 1f - Mathf.Clamp01(diff / CardSelectWindow);

                    CardScrollables[i].SetSelectPct(CardScale, pct, SelectedZoom, MinAlpha);
                }
            }
        }

    }

    /// Retrieves the index in the Card Scrollable array of this card component.
    int GetIndexOf(CardScrollable card)
    {
        int bestIdx = -1;
        for (int i = 0; i < this.CardScrollables.Length; i++)
        {
            if (CardScrollables[i] == card)
            {
                bestIdx = i;
                break;
            }
        }
        return bestIdx;
    }

    /// Select a particular card.
    public void SelectCard(CardScrollable card)
    {
        int idx = this.GetIndexOf(card);
        // A card not found gives idx -1, and so a negative scroll position.
        float cardLoc = CardWidthPct * idx;

        CardScrollRect csr = this.transform.parent.GetComponent<CardScrollRect>();
        if (csr != null) {
            csr.SetScrollPos(cardLoc);
        }
        this.OnScrollChange(cardLoc);
    }

    /// Returns the card position to snap to in the scroll direction, or -1 if none is in the snap window.
    public float Snap(float fScrollPos, float fScrollDir)
    {
        float fSnapPos = -1;
        for (int i = 0; i < this.NumCards; i++)
        {
            float cardLoc = CardWidthPct * i;
            float diff = cardLoc - fScrollPos;

            // Only a card ahead in the scroll direction qualifies. fScrollDir must be exactly 1 or
            // -1 to match Mathf.Sign.
            if (Mathf.Abs(diff) < CardSnapWindow &&
                Mathf.Sign(diff) == fScrollDir)
            {
                fSnapPos = cardLoc;
                break;
            }
        }

        return fSnapPos;
    }
    
} // end class
