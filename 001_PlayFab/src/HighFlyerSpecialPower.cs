/*
 * Sets the player's jump level to 11 for 10 + 30 × LevelPct and pauses the game for 2 seconds on
 * activation.
 */
using UnityEngine;

public class HighFlyerSpecialPower : SpecialPower
{
	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.HIGH_FLYER;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		// Fixed boost; Deactivate restores the player's own Jump.Level.
		MyPlayer.CurrentJumpLevel = 11f;
		ShowEffectVisual();
		GameLogic.Instance.PauseGame();
		Invoke("UnpauseGame", 2f);
	}

	public override float GetTime()
	{
		return 10f + 30f * MyPlayer.Special.LevelPct;
	}

	/// <summary>
	/// Empty override, so the ShowEffectVisual call in Activate shows nothing for this power.
	/// </summary>
	protected override void ShowEffectVisual()
	{
	}

	public override void Deactivate()
	{
		MyPlayer.CurrentJumpLevel = MyPlayer.Jump.Level;
	}

	private void UnpauseGame()
	{
		GameLogic.Instance.UnPauseGame();
	}
}
