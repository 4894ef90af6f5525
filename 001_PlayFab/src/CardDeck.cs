/*
 * Builds one sprite card per entry in BurnCards, keeps one highlighted card as the selection, and
 * can lay the cards out in a row around this object. Start picks a middle index, creates the
 * cards, then moves the selection to index 0. Sprites are loaded once per effect and highlight
 * state and shared through a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDeck : MonoBehaviour
{
    // Min/Max rotation euler angle on Z
    public float MinRotation;
    public float MaxRotation;

    // Min/Max cards positions
    public Vector3 MinPosition;
    public Vector3 MaxPosition;

    public Object BurnCardPrefab;

    public BurnCardEffect[] BurnCards;
    public int SelectedIndex;

    SpriteRenderer[] BurnCardSprites;
    Dictionary<string, Sprite> uniqueSprites;

    // Use this for initialization

    void Start()
    {
        if (BurnCards.Length > 0)
        {
            // With 5 cards the index is 2, so SelectCard(0) in Start unhighlights card 2 before
            // highlighting card 0.
            SelectedIndex = BurnCards.Length / 2;
        }
        CreateCards();
        this.SelectCard(0);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void CreateCards()
    {
        int sortOrder = 1000;
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        for (int i = 0; i < BurnCards.Length; i++)
        {
            GameObject card = (GameObject)Instantiate(BurnCardPrefab);
            card.transform.parent = this.transform;
            card.transform.position = Vector3.zero;
            SpriteRenderer ren = card.GetComponent<SpriteRenderer>();
            ren.sprite = this.GetBurnCardSprite(BurnCards[i], false);
            // Sorting order rises from 1000, so each later card draws over the earlier ones.
            ren.sortingOrder = sortOrder++;
            list.Add(ren);
        }

        BurnCardSprites = list.ToArray();
    }

    private Sprite GetBurnCardSprite(BurnCardEffect effect, bool isHighlighted)
    {
        // The key pairs the highlight flag with the effect name, so each combination loads its
        // sprite only once.
        string key = (isHighlighted ? "emptyCard_" : "fullCard_") + effect.ToString();
        if (null == uniqueSprites)
        {
            uniqueSprites = new Dictionary<string, Sprite>();
        }

        if (!uniqueSprites.ContainsKey(key))
        {
            uniqueSprites.Add(key, (isHighlighted ? BurnCard.GetHighlightSprite(effect) : BurnCard.GetCardSprite(effect, false)));
        }

        return uniqueSprites[key];
    }

    void PositionCards()
    {
        // With MinPosition (0,0,0), MaxPosition (6,0,0) and 5 cards, unit is (1,0,0); with index 2
        // selected, card 0 sits 2 units left of this object and card 4 sits 2 units right.
        Vector3 unit = (MaxPosition - MinPosition) / (BurnCards.Length + 1);
        for (int i = 0; i < this.SelectedIndex; i++)
        {
            Vector3 pos = this.transform.position - unit * (SelectedIndex - i);
            BurnCardSprites[i].transform.position = pos;
        }

        BurnCardSprites[SelectedIndex].transform.position = this.transform.position;

        for (int i = this.SelectedIndex + 1; i < BurnCardSprites.Length; i++)
        {
            Vector3 pos = this.transform.position + unit * (i - SelectedIndex);
            BurnCardSprites[i].transform.position = pos;
        }
    }

    private void SelectCard(int idx)
    {
        // Only a change of selection restores the old card's plain sprite.
        if (SelectedIndex != idx)
        {
            BurnCardSprites[this.SelectedIndex].sprite = GetBurnCardSprite(BurnCards[this.SelectedIndex], false);
        }
        this.SelectedIndex = idx;
        BurnCardSprites[this.SelectedIndex].sprite = GetBurnCardSprite(BurnCards[this.SelectedIndex], true);
    }
}
