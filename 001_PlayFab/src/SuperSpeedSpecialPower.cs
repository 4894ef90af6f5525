/*
 * Special power that raises the owner's speed level to 10 and turns on run blur. It sends
 * lightning and sparks to both feet, shakes the camera and pauses the game for 4.5 seconds. It
 * also sets a BigSmile that later becomes a Grin and turns the owner's gaze to the right foot for
 * 3 seconds. Deactivate restores speed from the owner's Speed attribute, hides the blur and
 * destroys both sparks.
 */
using UnityEngine;

public class SuperSpeedSpecialPower : SpecialPower
{
	private GameObject leftSparks;
	private GameObject rightSparks;
	public Lightning.LightningObject leftLightning;
	public Lightning.LightningObject rightLightning;

	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.SUPER_SPEED;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		MyPlayer.CurrentSpeedLevel = 10;
		MyPlayer.RunBlur.gameObject.SetActive(true);

		ShowEffectVisual();

		GameLogic.Instance.PauseGame();
		Invoke("UnpauseGame", 4.5f);
	}

	public override float GetTime()
	{
		return 10f + 20f * MyPlayer.Special.LevelPct;
	}

	protected override void ShowEffectVisual()
	{
		Transform leftFoot = MyPlayer.BoneAnimations.GetBoneTransform("Left Foot");
		leftLightning.Target = leftFoot;

		// Unlike the base version, there is no null check, so EffectVisualPrefab must be assigned.
		leftSparks = (GameObject)Instantiate(EffectVisualPrefab);
		leftSparks.transform.parent = leftFoot;
		leftSparks.transform.localPosition = EffectVisualLocalPos;

		Transform rightFoot = MyPlayer.BoneAnimations.GetBoneTransform("Right Foot");
		rightLightning.Target = rightFoot;

		rightSparks = (GameObject)Instantiate(EffectVisualPrefab);
		rightSparks.transform.parent = rightFoot;
		rightSparks.transform.localPosition = EffectVisualLocalPos;

		GameSounds.Instance.Play("electricity");

		GameLogic.Instance.DoCameraShake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 20, new Vector3(3f, 3f, 3f), new Vector3(0f, 0f, 0.1f), 1f, 50f, 0, 0, false);

		Invoke("HideLightning", 3f);

		// The same random time sets the BigSmile length and the delay before SmallSmile, so the
		// Grin follows as the smile ends.
		float fTimeTillExpressionChange = Random.Range(2.5f, 4f);
		MyPlayer.OverrideExpression(FacialExpressions.BigSmile, fTimeTillExpressionChange);
		Invoke("SmallSmile", fTimeTillExpressionChange);
		MyPlayer.OverrideLookTarget(rightFoot, 3f);
	}

	private void SmallSmile()
	{
		MyPlayer.OverrideExpression(FacialExpressions.Grin, Random.Range(2f, 4f));
	}

	private void HideLightning()
	{
		// This hides leftLightning's parent object; the right bolt is hidden only if it shares
		// that parent.
		leftLightning.transform.parent.gameObject.SetActive(false);
	}

	public override void Deactivate()
	{
		MyPlayer.CurrentSpeedLevel = MyPlayer.Speed.Level;
		MyPlayer.RunBlur.gameObject.SetActive(false);
		
		// Deactivating first hides the sparks at once, since Destroy takes effect only at the end
		// of the frame.
		leftSparks.SetActive(false);
		Destroy(leftSparks);
		rightSparks.SetActive(false);
		Destroy(rightSparks);
	}

	private void UnpauseGame()
	{
		GameLogic.Instance.UnPauseGame();
	}
}
