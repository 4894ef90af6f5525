/*
 * Tweens the player's height level up to 10 over 3 seconds, with the game paused for 4.5 seconds.
 * On Deactivate it tweens the level back to the player's own Height.Level over 2.5 seconds.
 */
using UnityEngine;

public class GrowBigSpecialPower : SpecialPower
{
	[HideInInspector]
	public int PlayerBasket;

	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.GROW_BIG;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		LeanTween.value(MyPlayer.gameObject, UpdateCurrentHeightLevel, MyPlayer.CurrentHeightLevel, 10f, 3f).setEase(LeanTweenType.easeInExpo);
		ShowEffectVisual();
		GameSounds.Instance.Play("magicUp");
		Debug.Log("Grow Big Pause");
		GameLogic.Instance.PauseGame();
		// Invoke finds UnpauseGame by name, so renaming that method silently leaves the game
		// paused.
		Invoke("UnpauseGame", 4.5f);
	}

	private void UpdateCurrentHeightLevel(float fLevel)
	{
		MyPlayer.CurrentHeightLevel = fLevel;
	}

	public override float GetTime()
	{
		return 10f + 20f * MyPlayer.Special.LevelPct;
	}

	public override void Deactivate()
	{
		LeanTween.value(MyPlayer.gameObject, UpdateCurrentHeightLevel, MyPlayer.CurrentHeightLevel, MyPlayer.Height.Level, 2.5f).setEase(LeanTweenType.easeOutExpo);
	}

	private void UnpauseGame()
	{
		Debug.Log("Grow Big Unpause");
		GameLogic.Instance.UnPauseGame();
	}

	private void FixedUpdate()
	{
	}
}
