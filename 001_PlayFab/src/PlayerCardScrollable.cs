using UnityEngine;

// The card of a newly unlocked player, shown on the tournament's unlock panel.
public class PlayerCardScrollable : CardScrollable
{
    public void Show(string playerName)
    {
        SetCard(playerName, TourneyChar.GetCardSprite(playerName));
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
