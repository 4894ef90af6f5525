/*
 * While active, the player's own shots are tagged HOT_SHOT on the ball, auto-aimed and played with
 * a bomb-drop sound; an opponent's shot clears the tag. A made basket that still carries the tag
 * spawns a rim fire once, shakes the camera and plays the kaboom sound. Deactivate unsubscribes,
 * clears the tag and destroys the fire.
 */
using UnityEngine;

public class HotShotSpecialPower : SpecialPower
{
	public Object ExplosionPrefab;
	public Object RimFirePrefab;
	public AudioClip BombDroppingSound;
	public AudioClip KaboomSound;

	private AudioSource bombDropSource;		// deu-dum-dum...
	private GameObject currentRimFire;

	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.HOT_SHOT;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		GameEvents.Instance.AddListener<ShotTakenEvent>(OnShotTaken);
		GameEvents.Instance.AddListener<BasketMadeEvent>(OnBasketMade);
		bombDropSource = GetComponent<AudioSource>();
	}

	public override float GetTime()
	{
		return 10f + 15f * MyPlayer.Special.LevelPct;
	}

	public override void Deactivate()
	{
		GameEvents.Instance.RemoveListener<ShotTakenEvent>(OnShotTaken);
		GameEvents.Instance.RemoveListener<BasketMadeEvent>(OnBasketMade);
		GameLogic.Instance.Ball.CurrentEffect = BurnCardEffect.NONE;
		if (currentRimFire != null)
		{
			Destroy(currentRimFire);
		}
	}

	private void OnShotTaken(ShotTakenEvent e)
	{
		if (e.Shooter.Basket == MyPlayer.Basket)
		{
			GameLogic.Instance.Ball.CurrentEffect = Effect;
			GameLogic.Instance.Ball.AutoAimShot(MyPlayer.Basket, float.MaxValue);
			bombDropSource.Play();
		}
		else
		{
			GameLogic.Instance.Ball.CurrentEffect = BurnCardEffect.NONE;
			StopBombDrop();
		}
	}

	private void OnBasketMade(BasketMadeEvent e)
	{
		if (GameLogic.Instance.Ball.CurrentEffect == Effect)
		{
			var rim = GameLogic.Instance.GetRim(e.Basket);
			// Unity's null check treats a destroyed fire as null, so repeated baskets reuse the
			// one fire.
			if (currentRimFire == null)
			{
				currentRimFire = (GameObject)Instantiate(RimFirePrefab);
				var rimFireOffset = currentRimFire.transform.position;
				// The prefab's own position is kept as an offset and x is shifted by 6 by basket:
				// a prefab at (0, 1, 0) and a rim at (10, 0, 0) on basket 1 give (16, 1, 0).
				var playerOffset = new Vector3((rim.Basket == 1 ? 6 : -6), 0, 0);
				currentRimFire.transform.position = rim.transform.position + rimFireOffset + playerOffset;
			}
			GameLogic.Instance.DoCameraShake();
			GameSounds.Instance.Play("kaboom");
			StopBombDrop();
		}
	}

	private void StopBombDrop()
	{
		if (bombDropSource != null)
		{
			bombDropSource.Stop();
		}
	}
}
