using UnityEngine;

/// <summary>
/// What a card in a card scroller shows: burn cards and store products. A class, not an interface,
/// because the store product overrides these members.
/// </summary>
public abstract class ICardInfo
{
    public abstract string CardName { get; }
    public abstract Sprite Sprite { get; }
    /// <summary>
    /// The number printed on the card.
    /// </summary>
    public abstract int Streak { get; }
}
