using System;
using System.Collections;
using UnityEngine;
using TMPro;

// Shows a text for ShowTime seconds, then calls back. A newer text replaces one still showing,
// and only the newer callback runs.
public class PopupText : MonoBehaviour
{
    public float ShowTime = 1.5f;

    private int shownCount;

    public void DoBigText(string text, Action onDone)
    {
        Show(text, onDone);
    }

    // side is the screen side the text belongs to (0 left, 2 right); there is one place here.
    public void DoEventNotification(string text, int side, Action onDone)
    {
        Show(text, onDone);
    }

    public void DoBonusNotification(string text, int points, Action onDone)
    {
        Show(string.Format("{0} +{1}", text, points), onDone);
    }

    private void Show(string text, Action onDone)
    {
        gameObject.SetActive(true);
        var label = GetComponentInChildren<TextMeshProUGUI>();
        if (label != null)
        {
            label.text = text;
        }
        Debug.Log(name + ": " + text);
        StartCoroutine(CallBackLater(++shownCount, onDone));
    }

    IEnumerator CallBackLater(int shown, Action onDone)
    {
        yield return new WaitForSeconds(ShowTime);
        if (shown == shownCount)
        {
            onDone();
        }
    }
}
