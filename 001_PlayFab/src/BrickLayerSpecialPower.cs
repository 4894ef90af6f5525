/*
 * While active, this power turns the opponent's shots into a brick. An opponent's shot swaps the
 * ball's sprite and circle collider for a box. The player's own shot, or the end of the power,
 * restores the ball. While it is a brick, bounces off the hoop, rim or backboard keep it a brick,
 * and a RimFoot hit sends it upward toward x = 0. Any other contact, or falling below GameLogic's
 * height, turns it back into a ball. The opponent backboard keeps the brick material until
 * Deactivate, which also unsubscribes both events and stops the ball coroutine that Activate
 * started.
 */
using UnityEngine;

public class BrickLayerSpecialPower : SpecialPower
{
	public Sprite BrickSprite;
	public PhysicsMaterial2D BackboardMat;
	public PhysicsMaterial2D BackboardBrickMat;

	private BoxCollider2D OpponentBackboard;
	private bool IsBrick = false;

	public override BurnCardEffect Effect
	{
		get
		{
			return BurnCardEffect.BRICK_LAYER;
		}
	}

	public override void Activate(BurnCardComponent card)
	{
		GameEvents.Instance.AddListener<ShotTakenEvent>(OnShotTaken);
		GameEvents.Instance.AddListener<BallBouncedEvent>(OnBallBounced);

		GameObject oppHoop = GameLogic.Instance.GetOpponentHoop(MyPlayer.Basket);
		OpponentBackboard = oppHoop.transform.FindChild("Hoop").GetComponent<BoxCollider2D>();
		OpponentBackboard.sharedMaterial = BackboardBrickMat;

		GameLogic.Instance.Ball.StartCoroutine("EnsureBrickNotStuck");
	}

	public override float GetTime()
	{
		// The duration grows with special level: LevelPct 0 gives 10, 0.5 gives 20 and 1 gives 30.
		return 10f + 20f * MyPlayer.Special.LevelPct;
	}

	public override void Deactivate()
	{
		GameEvents.Instance.RemoveListener<ShotTakenEvent>(OnShotTaken);
		GameEvents.Instance.RemoveListener<BallBouncedEvent>(OnBallBounced);

		OpponentBackboard.sharedMaterial = BackboardMat;
		MakeBall();
		GameLogic.Instance.Ball.StopCoroutine("EnsureBrickNotStuck");
	}

	private void OnShotTaken(ShotTakenEvent e)
	{
		if (e.Shooter.Basket == MyPlayer.Basket)
		{
			MakeBall();
		}
		else
		{
			MakeBrick();
		}
	}

	private void OnBallBounced(BallBouncedEvent e)
	{
		if (IsBrick)
		{
			switch (e.CollidedWith.gameObject.tag)
			{
				case "Hoop":
				case "Rim":
				case "Backboard":
					GameSounds.Instance.Play("boing");
					if (e.CollidedWith.gameObject.name == "RimFoot")
					{
						Basketball ball = GameLogic.Instance.Ball;
						var velocity = ball.GetComponent<Rigidbody2D>().velocity;
						// Keeps the speed but points the ball up and toward x = 0 at 45 degrees;
						// at x = 3 with speed 10, the new velocity is about (-7.07, 7.07).
						ball.GetComponent<Rigidbody2D>().velocity = new Vector2(-Mathf.Sign(ball.transform.position.x), 1).normalized * velocity.magnitude;
					}
					break;

				default:
					MakeBall();
					break;
			}
		}
	}

	private void MakeBrick()
	{
		IsBrick = true;
		Basketball ball = GameLogic.Instance.Ball;
		// A box collider newly added to the ball takes its size and material from this power's own
		// BoxCollider2D; a box the ball already has is reused unchanged.
		BoxCollider2D ballBoxCollider = GetComponent<BoxCollider2D>();
		ball.CurrentSprite = BrickSprite;
		CircleCollider2D circleColl = ball.GetComponent<CircleCollider2D>();
		if (circleColl.enabled)
		{
			circleColl.enabled = false;
			BoxCollider2D boxColl = ball.GetComponent<BoxCollider2D>();
			if (boxColl == null)
			{
				boxColl = ball.gameObject.AddComponent<BoxCollider2D>();
				boxColl.size = ballBoxCollider.size;
				boxColl.sharedMaterial = ballBoxCollider.sharedMaterial;
			}
			boxColl.enabled = true;
		}
	}

	private void MakeBall()
	{
		IsBrick = false;
		Basketball ball = GameLogic.Instance.Ball;
		CircleCollider2D circleColl = ball.GetComponent<CircleCollider2D>();
		if (!circleColl.enabled)
		{
			ball.CurrentSprite = ball.BallSprite;   // set brick back to ball
			BoxCollider2D boxColl = ball.GetComponent<BoxCollider2D>();
			if (boxColl != null)
			{
				boxColl.enabled = false;
			}
			circleColl.enabled = true;
		}
	}

	private void FixedUpdate()
	{
		if (IsBrick)
		{
			Basketball ball = GameLogic.Instance.Ball;
			Vector3 glPos = GameLogic.Instance.transform.position;
			// Only a falling ball below GameLogic's height reverts; a rising brick below that
			// height stays a brick.
			bool belowCenter = ball.transform.position.y < glPos.y && (ball.GetComponent<Rigidbody2D>().velocity.y < 0f);
			if (belowCenter)
			{
				MakeBall();
			}
		}
	}
}
