using UnityEngine;
using UnityEngine.EventSystems;

// Horizontal scroll view over its child CardInfoScrollPanel. The scroll position runs from 0
// (first card) to 1 (last card); dragging moves it and rescales the cards, and letting go snaps
// to the card ahead when one is near.
public class CardScrollRect : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    // Cleared by the panel when it builds new cards; the next frame scrolls back to the first.
    public bool isInitialized;

    private float scrollPos;
    private float pressScrollPos;

    private CardInfoScrollPanel Panel
    {
        get { return GetComponentInChildren<CardInfoScrollPanel>(); }
    }

    public string SelectedItemName
    {
        get { return Panel.SelectedItemName; }
    }

    void Update()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            ScrollTo(0f);
        }
    }

    public void SetScrollPos(float pos)
    {
        scrollPos = Mathf.Clamp01(pos);
    }

    private void ScrollTo(float pos)
    {
        SetScrollPos(pos);
        Panel.OnScrollChange(scrollPos);
    }

    public void DoExitAnimation()
    {
        LeanTween.scale(gameObject, Vector3.zero, 0.5f);
    }

    public void OnPointerDown(PointerEventData data)
    {
        pressScrollPos = scrollPos;
    }

    // Cards sit CardSpacing apart and CardWidthPct apart in scroll position.
    public void OnDrag(PointerEventData data)
    {
        ScrollTo(pressScrollPos - (data.position.x - data.pressPosition.x) * Panel.CardWidthPct / Panel.CardSpacing);
    }

    public void OnPointerUp(PointerEventData data)
    {
        float snapPos = Panel.Snap(scrollPos, Mathf.Sign(scrollPos - pressScrollPos));
        if (snapPos >= 0f)
        {
            ScrollTo(snapPos);
        }
    }
}
