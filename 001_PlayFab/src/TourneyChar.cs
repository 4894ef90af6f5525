/*
 * Shows one bracket slot as a player's card, the unknown placeholder, a play-now prompt or a sim
 * animation. TournamentScreen calls Set while filling the bracket and the other methods as games
 * run. The unknown, play and sim sprites come from its static Instance, so that screen must exist.
 */
using UnityEngine;
using UnityEngine.UI;


public class TourneyChar : MonoBehaviour
{
	public bool IsUnknown;

	Animator _thisAnimator;
	Animator ThisAnimator
	{
		get
		{
			if (_thisAnimator == null) _thisAnimator = GetComponent<Animator>();
			return _thisAnimator;
		}
	}

	Image _thisImage;
	Image ThisImage
	{
		get
		{
			if (_thisImage == null) _thisImage = GetComponent<Image>();
			return _thisImage;
		}
	}

	Image _thinkImage;
	Image ThinkImage
	{
		get
		{
			if (_thinkImage == null) _thinkImage = GetComponentInChildren<Image>();
			return _thinkImage;
		}
	}

	public void Set(string playerName, TournamentGame req, float xScale)
	{
		// A slot with no feeding game always shows its player. A later slot stays unknown until
		// its feeding game has a winner, e.g. SemiGame1Home while QuarterGame1 is unplayed.
		if (req == null || (req != null && !string.IsNullOrEmpty(req.Winner())))
		{
			ThisImage.sprite = GetCardSprite(playerName);
			// Only x takes the sign, so -1.5 mirrors the card to (-1.5, 1.5, 1) without flipping
			// it upside down.
			ThisImage.transform.localScale = new Vector3(xScale, Mathf.Abs(xScale), 1f);
			IsUnknown = false;
		}
		else
		{
			ThisImage.sprite = TournamentScreen.Instance.UnknownChar;
			IsUnknown = true;
		}
	}

	public void SetPlayNow()
	{
		Button thisButton = GetComponent<Button>();
		Animator thisAnimator = GetComponent<Animator>();
		thisButton.enabled = true;
		thisAnimator.enabled = true;
		ThisImage.sprite = TournamentScreen.Instance.PlayGameChar;
	}

	/// <summary>
	/// Falls back to the unknown sprite when the texture is missing, or to null when there is no
	/// tournament screen; the pivot is the bottom-left corner.
	/// </summary>
	public static Sprite GetPlayerSprite(string playerName)
	{
		Sprite sprite = TournamentScreen.Instance != null ? TournamentScreen.Instance.UnknownChar : null;
		string resource = string.Format("{0}/IconTourney", playerName);
		Texture2D tt = Resources.Load(resource) as Texture2D;
		if (tt == null) Debug.LogError(string.Format("Can't find sprite '{0}'", resource));
		else
		{
			tt.filterMode = FilterMode.Point;
			sprite = Sprite.Create(tt, new Rect(0f, 0f, tt.width, tt.height), Vector2.zero);
		}
		return sprite;
	}

	public static Sprite GetCardSprite(string playerName)
	{
		Sprite sprite = TournamentScreen.Instance != null ? TournamentScreen.Instance.UnknownChar : null;
		string resource = string.Format("{0}/IconCard", playerName);
		Texture2D tt = Resources.Load(resource) as Texture2D;
		if (tt == null) Debug.LogError(string.Format("Can't find sprite '{0}'", resource));
		else
		{
			sprite = Sprite.Create(tt, new Rect(0f, 0f, tt.width, tt.height), Vector2.zero);
		}
		return sprite;
	}

	public void StartSimAnimation()
	{
		ThisImage.sprite = TournamentScreen.Instance.SimGameChar;
		ThisAnimator.enabled = true;
		ThisAnimator.Play("SimGame");
	}

	public void StopSimAnimation(string winner)
	{
		// Slots anchored at or left of the middle, e.g. anchorMin.x 0.25, play the left-hand
		// winner animation.
		bool bLeftSide = ThisImage.rectTransform.anchorMin.x <= 0.5f;
		ThisImage.sprite = GetCardSprite(winner);
		IsUnknown = false;

		string animName = bLeftSide ? "ShowWinnerLeft" : "ShowWinner";
		ThisAnimator.enabled = true;
		ThisAnimator.Play(animName);
	}

}
