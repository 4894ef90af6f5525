/*
 * Special power that slows the opponent by setting the opponent's speed level to 0. It swaps the
 * opponent's foot sprites for instantiated shoes with poof effects and pauses the game for 2
 * seconds. Deactivate restores the speed level from the opponent's Speed attribute, re-enables the
 * hidden foot sprites and destroys the shoes. Deactivate relies on the arrays and shoes that
 * ShowEffectVisual creates, so it must follow Activate.
 */
using UnityEngine;

public class SlowOpponentSpecialPower : SpecialPower
{
	public Object PoofPrefab1;
	public Object PoofPrefab2;
	public Object ShoePrefab;

	private GameObject leftPoof;
	private GameObject rightPoof;
	private GameObject leftShoe;
	private GameObject rightShoe;

	private SpriteRenderer[] leftShoeSprites;
	private SpriteRenderer[] rightShoeSprites;
	
	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.SLOW_OPPONENT;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		// The speed level stays 0 until Deactivate writes back Speed.Level.
		MyOpponent.CurrentSpeedLevel = 0;
		ShowEffectVisual();

		GameLogic.Instance.PauseGame();
		// UnpauseGame is found by string name.
		Invoke("UnpauseGame", 2f);
	}

	public override float GetTime()
	{
		return 10f + 20f * MyPlayer.Special.LevelPct;
	}
	
	protected override void ShowEffectVisual()
	{
		Transform xform;

		// Left Shoe
		xform = MyOpponent.BoneAnimations.GetBoneTransform("Left Foot");
		leftPoof = (GameObject)Instantiate(PoofPrefab1);
		leftPoof.transform.parent = xform;
		leftPoof.transform.localRotation = Quaternion.identity;
		leftPoof.transform.localPosition = Vector3.zero;
		leftPoof.GetComponent<Renderer>().sortingLayerName = "UI";

		// The renderers are collected before the shoe is created, so the new shoe is not in the
		// list that is hidden now and re-enabled in Deactivate.
		leftShoeSprites = xform.GetComponentsInChildren<SpriteRenderer>();

		foreach (SpriteRenderer sr in leftShoeSprites)
		{
			sr.enabled = false;
		}

		leftShoe = (GameObject)Instantiate(ShoePrefab);

		// The prefab's scale is captured before reparenting and written back after, because
		// setting a parent keeps world scale and would change localScale.
		Vector3 shoeScale = leftShoe.transform.localScale;
		leftShoe.transform.parent = xform;
		leftShoe.transform.localRotation = Quaternion.identity;
		leftShoe.transform.localPosition = Vector3.zero;
		leftShoe.transform.localScale = shoeScale;
		leftShoe.GetComponent<SpriteRenderer>().sortingOrder = 44;

		// Right Shoe
		xform = MyOpponent.BoneAnimations.GetBoneTransform("Right Foot");
		rightPoof = (GameObject)Instantiate(PoofPrefab2);
		rightPoof.transform.parent = xform;
		rightPoof.transform.localRotation = Quaternion.identity;
		rightPoof.transform.localPosition = Vector3.zero;
		rightPoof.GetComponent<Renderer>().sortingLayerName = "UI";

		rightShoeSprites = xform.GetComponentsInChildren<SpriteRenderer>();

		foreach (SpriteRenderer sr in rightShoeSprites)
		{
			sr.enabled = false;
		}

		// The right shoe reuses the scale captured from the left shoe; both come from the same
		// prefab.
		rightShoe = (GameObject)Instantiate(ShoePrefab);

		rightShoe.transform.parent = xform;
		rightShoe.transform.localRotation = Quaternion.identity;
		rightShoe.transform.localPosition = Vector3.zero;
		rightShoe.transform.localScale = shoeScale;
		rightShoe.GetComponent<SpriteRenderer>().sortingOrder = 24;
	}

	public override void Deactivate()
	{
		// Restores the level from the opponent's own Speed attribute rather than any value saved
		// at activation.
		MyOpponent.CurrentSpeedLevel = MyOpponent.Speed.Level;

		foreach (SpriteRenderer sr in leftShoeSprites)
		{
			sr.enabled = true;
		}

		foreach (SpriteRenderer sr in rightShoeSprites)
		{
			sr.enabled = true;
		}

		Destroy(leftShoe);
		Destroy(rightShoe);
	}

	private void UnpauseGame()
	{
		GameLogic.Instance.UnPauseGame();
	}

	private void FixedUpdate()
	{
	}
}
