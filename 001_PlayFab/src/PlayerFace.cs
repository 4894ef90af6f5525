/*
 * Drives one player's face during play. After InitBlink, a coroutine blinks the eyes at random
 * intervals and refreshes sorting layers by team. Handlers for baskets and period ends read the
 * clock and score, pick a pair of expressions, and pass them to PlayerDefinition.SetExpressionTemp
 * with a random time. Public methods forward expression and look-target overrides to the same
 * PlayerDefinition. Event handlers are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class PlayerFace : MonoBehaviour
{
	private Player _player;

	/// <summary>
	/// Looks up the Player component on first access and caches it. PlayerDef below works the same
	/// way.
	/// </summary>
	private Player ThisPlayer
	{
		get
		{
			if (_player == null)
			{
				_player = GetComponent<Player>();
			}
			return _player;
		}
	}

	private PlayerDefinition _playerDef;
	private PlayerDefinition PlayerDef
	{
		get
		{
			if (_playerDef == null)
			{
				_playerDef = GetComponent<PlayerDefinition>();
			}
			return _playerDef;
		}
	}

	/// <summary>
	/// Both stay null until InitBlink, and HideEyes, ShowEyes and the blink loop dereference
	/// Eyeballs, so InitBlink must run first.
	/// </summary>
	private PlayerBoneSprite Eyes = null;
	private PlayerBoneSprite Eyeballs = null;
	public bool IsBlinkInitialized
	{
		get
		{
			return Eyeballs != null;
		}
	}
	private SpriteRenderer EyesBlinkSprite;

	void Start()
	{
		GameEvents.Instance.AddListener<BasketMadeEvent>(GameEvents_OnBasketMade);
		GameEvents.Instance.AddListener<PeriodFullyOverEvent>(GameEvents_OnPeriodOver);
	}

	/// <summary>
	/// Removing the same handlers that Start added keeps the event hub from calling into a
	/// destroyed component.
	/// </summary>
	private void OnDestroy()
	{
		GameEvents.Instance.RemoveListener<BasketMadeEvent>(GameEvents_OnBasketMade);
		GameEvents.Instance.RemoveListener<PeriodFullyOverEvent>(GameEvents_OnPeriodOver);
	}

	private bool IsExpressionOverridden = false;
	private FacialExpressions ExpressionOverride = FacialExpressions.Neutral;

	/// <summary>
	/// The expression is applied at once. EndExpressionOverride returns to Neutral, not to whatever
	/// showed before.
	/// </summary>
	public void OverrideExpression(FacialExpressions expr)
	{
		ExpressionOverride = expr;
		IsExpressionOverridden = true;
		PlayerDef.SetExpression(expr);
	}

	public void EndExpressionOverride()
	{
		IsExpressionOverridden = false;
		PlayerDef.SetExpression(FacialExpressions.Neutral);
	}

	public void HideEyes()
	{
		// Only the eyeball sprite is hidden. The blink loop re-enables it at the end of its next
		// blink, so this lasts until then.
		Eyeballs.Sprite.enabled = false;
	}

	public void ShowEyes()
	{
		Eyeballs.Sprite.enabled = true;
	}

	public void OverrideLookTarget(Transform xform)
	{
		PlayerDef.OverrideLookTarget(xform);
	}

	public void ReleaseLookTargetOverride()
	{
		PlayerDef.ReleaseLookTargetOverride();
	}

	public string BodySortingLayer()
	{
		// Team 1 draws on "Player"; any other team on "Opponent". For eyes, non-team-1 players get
		// their own "OpponentEyes" layer.
		return ThisPlayer.MyTeamID == 1 ? "Player" : "Opponent";
	}

	public string EyesSortingLayer()
	{
		return ThisPlayer.MyTeamID == 1 ? "Player" : "OpponentEyes";
	}


	/// <summary>
	/// Only the first call has effect, because later calls see Eyeballs set. The blink texture
	/// comes from "&lt;playerName&gt;/EyesBlink", for example "P1/EyesBlink", built with the eyes'
	/// pivot at 4 pixels per unit. The "Accessory" prefab is instantiated to supply the
	/// SpriteRenderer, which copies the eyes' sorting and starts hidden.
	/// </summary>
	public void InitBlink(string playerName, PlayerBoneSprite eyes, PlayerBoneSprite eyeballs)
	{
		if (!IsBlinkInitialized)
		{
			Eyes = eyes;
			Eyeballs = eyeballs;
			Texture2D tex = Resources.Load(string.Format("{0}/EyesBlink", playerName)) as Texture2D;
			Sprite blink = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), eyes.Pivot, 4.0f);

			Object prefab = Resources.Load("Accessory");
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.name = "blinkEyes_sprite";
			EyesBlinkSprite = obj.GetComponent<SpriteRenderer>();
			EyesBlinkSprite.sprite = blink;
			EyesBlinkSprite.sortingLayerID = Eyes.Sprite.sortingLayerID;
			EyesBlinkSprite.sortingOrder = Eyes.Sprite.sortingOrder;

			// The parent is set first so the copied local scale, rotation and position sit in the
			// same space as the eyes.
			obj.transform.parent = Eyes.transform.parent;
			obj.transform.localScale = Eyes.transform.localScale;
			obj.transform.localRotation = Eyes.transform.localRotation;
			obj.transform.localPosition = Eyes.transform.localPosition;

			EyesBlinkSprite.gameObject.SetActive(false);

			PlayerDef.Look.Head.Sprite.sortingLayerName = BodySortingLayer();

			// The loop never ends on its own; it runs for the component's lifetime.
			StartCoroutine(BlinkOccasionally());
		}
	}

	/// <summary>
	/// Each cycle shows open eyes for a while, then swaps in the blink sprite briefly, then
	/// restores them. Sorting layers are reassigned every cycle so team-based layers follow
	/// ThisPlayer.
	/// </summary>
	private IEnumerator BlinkOccasionally()
	{
		while (true)
		{
			Eyeballs.Sprite.sortingLayerName = EyesSortingLayer();
			PlayerDef.Look.Head.Sprite.sortingLayerName = BodySortingLayer();

			// The int overload gives 3 to 14 whole seconds, since its upper bound is excluded.
			yield return new WaitForSeconds((float)Random.Range(3, 15));

			Eyeballs.Sprite.enabled = false;
			Eyes.Sprite.enabled = false;
			EyesBlinkSprite.gameObject.SetActive(true);
			EyesBlinkSprite.sortingLayerName = EyesSortingLayer();
			PlayerDef.Look.Head.Sprite.sortingLayerName = BodySortingLayer();

			// The closed-eye frame lasts 0.1 to 0.25 seconds.
			yield return new WaitForSeconds(Random.Range(0.1f, 0.25f));

			Eyeballs.Sprite.sortingLayerName = EyesSortingLayer();
			Eyeballs.Sprite.enabled = true;
			Eyes.Sprite.enabled = true;
			Eyeballs.Sprite.sortingLayerName = EyesSortingLayer();
			PlayerDef.Look.Head.Sprite.sortingLayerName = BodySortingLayer();
			EyesBlinkSprite.gameObject.SetActive(false);
		}
	}

	private void GameEvents_OnPeriodOver(PeriodFullyOverEvent e)
	{
		// Basket 1 reads the home score as this player's score; any other basket reads the away
		// score.
		int scoreMe = ThisPlayer.Basket == 1 ? GameLogic.Instance.HomeScore.Value : GameLogic.Instance.AwayScore.Value;
		int scoreThem = ThisPlayer.Basket == 1 ? GameLogic.Instance.AwayScore.Value : GameLogic.Instance.HomeScore.Value;

		// The defaults cover a tie: Unhappy twice. Losing becomes Unhappy then Upset, and winning
		// becomes BigSmile twice.
		FacialExpressions expressionTempA = FacialExpressions.Unhappy;
		FacialExpressions expressionTempB = FacialExpressions.Unhappy;
		if (scoreThem > scoreMe)
		{
			expressionTempA = FacialExpressions.Unhappy;
			expressionTempB = FacialExpressions.Upset;
		}
		else if (scoreMe > scoreThem)
		{
			expressionTempA = FacialExpressions.BigSmile;
			expressionTempB = FacialExpressions.BigSmile;
		}

		PlayerDef.SetExpressionTemp(expressionTempA, Random.Range(1f, 3f), expressionTempB);
	}

	private void GameEvents_OnBasketMade(BasketMadeEvent e)
	{
		// A score counts as good for this player when the basket scored in is not the player's
		// own. Only the sign of the feeling is used below.
		bool scoreIsMine = e.Basket != ThisPlayer.Basket;
		ReactToEvent(scoreIsMine ? 0.2f : -0.2f);
	}

	private void ReactToEvent(float fFeeling)
	{
		// The share of quarter time still left: over three quarters is the start, under a quarter
		// the end.
		float fPeriodPct = System.Convert.ToSingle(GameTime.Instance.TotalSecondsLeft) / System.Convert.ToSingle(GameLogic.Instance.QuarterLength);
		// With a quarter of 120 seconds and 100 left, 0.83 is the start. With 20 left, 0.17 is the
		// end. From 30 to 90 seconds left, both bounds included, falls in the middle.
		bool isStart = fPeriodPct > 0.75f;
		bool isEnd = fPeriodPct < 0.25f;

		int scoreMe = ThisPlayer.Basket == 1 ? GameLogic.Instance.HomeScore.Value : GameLogic.Instance.AwayScore.Value;
		int scoreThem = ThisPlayer.Basket == 1 ? GameLogic.Instance.AwayScore.Value : GameLogic.Instance.HomeScore.Value;
		int scoreDiff = scoreMe - scoreThem;
		// With a close range of 6: -7 or lower is behind lots, -6 to -1 behind a little, 0 tied, 1
		// to 6 winning a little, and 7 or more winning lots. Exactly one flag is true.
		int scoreCloseRange = 6;
		bool isBehindLots = scoreDiff < 0 && scoreDiff < -scoreCloseRange;
		bool isBehindALittle = scoreDiff < 0 && scoreDiff >= -scoreCloseRange;
		bool isTied = scoreDiff == 0;
		bool isWinningALittle = scoreDiff > 0 && scoreDiff <= scoreCloseRange;
		bool isWinningLots = scoreDiff > 0 && scoreDiff > scoreCloseRange;

		// Neutral twice stays when the feeling is exactly zero.
		FacialExpressions expressionTempA = FacialExpressions.Neutral;
		FacialExpressions expressionTempB = FacialExpressions.Neutral;

		// The branches form a table of feeling sign, clock phase and score band, and each cell
		// picks a pair of expressions.
		if (fFeeling > 0)
		{
			// Good things
			if (isStart)
			{
				if (isBehindLots)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Unhappy;
				}
				else if (isBehindALittle || isTied)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningALittle)
				{
					expressionTempA = FacialExpressions.BigSmile;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningLots)
				{
					expressionTempA = FacialExpressions.Laugh;
					expressionTempB = FacialExpressions.BigSmile;
				}
			}
			else if (isEnd)
			{
				if (isBehindLots)
				{
					expressionTempA = FacialExpressions.Unhappy;
					expressionTempB = FacialExpressions.Upset;
				}
				else if (isBehindALittle)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Unhappy;
				}
				else if (isTied)
				{
					expressionTempA = FacialExpressions.BigSmile;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningALittle)
				{
					expressionTempA = FacialExpressions.BigSmile;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningLots)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Grin;
				}
			}
			else
			{
				if (isBehindLots)
				{
					expressionTempA = FacialExpressions.Neutral;
					expressionTempB = FacialExpressions.Unhappy;
				}
				else if (isBehindALittle)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isTied)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningALittle)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningLots)
				{
					expressionTempA = FacialExpressions.Grin;
					expressionTempB = FacialExpressions.Grin;
				}
			}
		}
		else if (fFeeling < 0)
		{
			// Bad things
			if (isStart)
			{
				if (isBehindLots)
				{
					expressionTempA = FacialExpressions.Shocked;
					expressionTempB = FacialExpressions.Unhappy;
				}
				else if (isBehindALittle)
				{
					expressionTempA = FacialExpressions.Unhappy;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningALittle || isTied)
				{
					expressionTempA = FacialExpressions.Unhappy;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningLots)
				{
					expressionTempA = FacialExpressions.Neutral;
					expressionTempB = FacialExpressions.Grin;
				}
			}
			else if (isEnd)
			{
				if (isBehindLots)
				{
					expressionTempA = FacialExpressions.Upset;
					expressionTempB = FacialExpressions.Unhappy;
				}
				else if (isBehindALittle)
				{
					expressionTempA = FacialExpressions.Shocked;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningALittle || isTied)
				{
					expressionTempA = FacialExpressions.Upset;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningLots)
				{
					expressionTempA = FacialExpressions.Neutral;
					expressionTempB = FacialExpressions.Grin;
				}
			}
			else
			{
				if (isBehindLots)
				{
					expressionTempA = FacialExpressions.Unhappy;
					expressionTempB = FacialExpressions.Unhappy;
				}
				else if (isBehindALittle)
				{
					expressionTempA = FacialExpressions.Upset;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isTied)
				{
					expressionTempA = FacialExpressions.Unhappy;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningALittle)
				{
					expressionTempA = FacialExpressions.Unhappy;
					expressionTempB = FacialExpressions.Neutral;
				}
				else if (isWinningLots)
				{
					expressionTempA = FacialExpressions.Neutral;
					expressionTempB = FacialExpressions.Grin;
				}
			}
		}

		// Reactions to baskets use a longer random time, 1.5 to 4 seconds, than the period-end
		// reaction.
		PlayerDef.SetExpressionTemp(expressionTempA, Random.Range(1.5f, 4f), expressionTempB);
	}
}
