/*
 * A special power that shows a cloud and, while active, strikes the ball after opponent shots.
 * Activate places the cloud by basket side and subscribes to ShotTakenEvent, and Deactivate hides
 * it and unsubscribes. Each qualifying shot has an 80% chance to start a 0.85 second wait, then a
 * strike that shows lightning at the ball, shakes the camera, plays a sound and knocks the ball
 * downward.
 */
using UnityEngine;
using System.Collections;

public class LightningSpecialPower : SpecialPower
{
	public SpriteRenderer cloudSprite;
	public Lightning.LightningObject lightning;
	public float CheckTime = 1.0f;

	public override bool ParentToCard
	{
		get
		{
			return false;
		}
	}

	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.LIGHTNING;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		cloudSprite.gameObject.SetActive(true);
		GameEvents.Instance.AddListener<ShotTakenEvent>(OnShotTaken);

		// Home basket puts the cloud at x -148; any other basket uses 148, with y at 252.
		float x = card.playerBasket == GameLogic.HOMEBASKET ? -148f : 148f;
		transform.position = transform.worldToLocalMatrix * new Vector3(x, 252f, 0);
	}

	public override float GetTime()
	{
		// Level 5 gives LevelPct 0.5, so 10 + 15 × 0.5 = 17.5 seconds.
		return 10f + 15f * MyPlayer.Special.LevelPct;
	}

	public override void Deactivate()
	{
		cloudSprite.gameObject.SetActive(false);
		GameEvents.Instance.RemoveListener<ShotTakenEvent>(OnShotTaken);
	}

	private void OnShotTaken(ShotTakenEvent shot)
	{
		// Only shots from a player whose basket differs from the owner's count.
		if (shot.Shooter.Basket != MyPlayer.Basket)
		{
			if (Random.Range(0f, 1f) < 0.8f)
			{
				StartCoroutine(WaitThenStrike());
			}
		}
	}

	private IEnumerator WaitThenStrike()
	{
		yield return new WaitForSeconds(0.85f);
		DoStrike();
	}

	private IEnumerator CheckForLightning()
	{
		while (cloudSprite.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(CheckTime);
			if (Random.Range(0f, 1f) < 0.2f)
			{
				if (GameLogic.Instance.Ball.transform.position.y <= 210f)
				{
					DoStrike();
				}
			}
		}
	}

	private void DoStrike()
	{
		// While a previous bolt is still active the strike does nothing, so close shots do not
		// stack.
		if (!lightning.gameObject.activeSelf)
		{
			lightning.LightningDuration = 1f;
			lightning.Show(GameLogic.Instance.Ball.transform.position);
			lightning.gameObject.SetActive(true);
			GameLogic.Instance.DoCameraShake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 2, Vector3.one, Vector3.one, 0.1f, 50, 0.2f, 1.0f, true);

			// x keeps the ball's current horizontal sign with a whole-number size from 0 to 19;
			// Mathf.Sign of zero is 1. y is a random downward value from the -100 to -1000 span.
			Vector3 velocity = new Vector3(
				Mathf.Sign(GameLogic.Instance.Ball.GetComponent<Rigidbody2D>().velocity.x) * Random.Range(0, 20),
				(float)Random.Range(-100, -1000),
				0);
			GameLogic.Instance.Ball.GetComponent<Rigidbody2D>().velocity = velocity;

			GameSounds.Instance.Play("kaboom");
		}
	}
}
