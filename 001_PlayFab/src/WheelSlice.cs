/*
 * Each slice shows either a burn-card effect or a player icon, and each Set call replaces both the
 * stored value and the sprite.
 */
using UnityEngine;

public class WheelSlice : MonoBehaviour {

	public BurnCardEffect Effect;
    public string PlayerName;

	public void Set(BurnCardEffect fx)
	{
		Effect = fx;
        GetComponent<SpriteRenderer>().sprite = BurnCard.GetWheelSprite(fx);
	}

    public void Set(string playerName)
    {
        // Effect is reset to NONE to mark this slice as a player slice. Set(fx), by contrast,
        // leaves PlayerName unchanged.
        Effect = BurnCardEffect.NONE;
        PlayerName = playerName;
        GetComponent<SpriteRenderer>().sprite = UIUtil.LoadSpriteFromResources(string.Format("{0}/IconCard", PlayerName), new Vector2(0.5f, 0.0f), 200);
    }
}
