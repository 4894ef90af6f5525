/*
 * Special power that shrinks the opponent. Activate tweens the opponent's CurrentHeightLevel from
 * its present value down to 1 over 3 seconds, easing in exponentially. It also shows the effect on
 * the opponent, plays a sound and pauses the game for 4.5 seconds. Deactivate tweens the height
 * back to the opponent's Height.Level over 2.5 seconds.
 */
using UnityEngine;

public class ShrinkOpponentSpecialPower : SpecialPower
{
	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.SHRINK_OPPONENT;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		LeanTween.value(MyOpponent.gameObject, UpdateCurrentHeightLevel, MyOpponent.CurrentHeightLevel, 1f, 3f).setEase(LeanTweenType.easeInExpo);
		ShowEffectVisual();
		GameSounds.Instance.Play("magicDown");

		Debug.Log("Grow Big Pause");
		GameLogic.Instance.PauseGame();
		// Invoke finds UnpauseGame by its string name, so renaming that method stops the game from
		// unpausing.
		Invoke("UnpauseGame", 4.5f);
	}

	private void UpdateCurrentHeightLevel(float fLevel)
	{
		MyOpponent.CurrentHeightLevel = fLevel;
	}

	protected override void ShowEffectVisual()
	{
		// Same as the base version, except the visual is parented under the opponent instead of
		// the owner.
		if (EffectVisualPrefab != null)
		{
			GameObject sparks = (GameObject)Instantiate(EffectVisualPrefab);
			sparks.transform.parent = MyOpponent.transform;
			sparks.transform.localPosition = EffectVisualLocalPos;
		}
	}

	public override float GetTime()
	{
		// Level 5 gives 10 + 20 × 0.5 = 20 seconds.
		return 10f + 20f * MyPlayer.Special.LevelPct;
	}

	public override void Deactivate()
	{
		LeanTween.value(MyOpponent.gameObject, UpdateCurrentHeightLevel, MyOpponent.CurrentHeightLevel, MyOpponent.Height.Level, 2.5f).setEase(LeanTweenType.easeOutExpo);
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
