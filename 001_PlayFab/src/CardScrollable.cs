using UnityEngine;
using UnityEngine.UI;

// One card of a CardInfoScrollPanel (the card prefab, with an Image and a Button). The panel
// scales it up as it nears the scroll position; the largest card is the selected one.
public class CardScrollable : MonoBehaviour
{
    public string ItemName { get; private set; }
    public bool IsSelected { get; private set; }

    public void Init(ICardInfo info, int index)
    {
        SetCard(info.CardName, info.Sprite);
    }

    protected void SetCard(string itemName, Sprite sprite)
    {
        ItemName = itemName;
        var image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = sprite;
        }
    }

    // pct is 1 at the scroll position and 0 a card step or more away. Example: scale 1, zoom 0.4,
    // pct 0.5 gives scale 1.2; min alpha 0.5 gives alpha 0.75.
    public void SetSelectPct(float cardScale, float pct, float selectedZoom, float minAlpha)
    {
        IsSelected = pct > 0.5f;
        float scale = cardScale * (1f + selectedZoom * pct);
        transform.localScale = new Vector3(scale, scale, 1f);
        var image = GetComponent<Image>();
        if (image != null)
        {
            image.color = new Color(1f, 1f, 1f, minAlpha + (1f - minAlpha) * pct);
        }
    }
}
