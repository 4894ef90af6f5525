/*
 * Fills a versus-screen player panel with the name, star bars, card image and burn cards, and runs
 * the burn-card boost. DoAttributeBoost schedules BoostAttribute, which raises the stat, uses up a
 * matching card, saves and animates the bar. CanBoostAttribute checks whether a boost fits under
 * the limit.
 */
using UnityEngine;
using System.Linq;
using TMPro;
using UnityEngine.UI;

public class VsPlayerPanel : MonoBehaviour
{
	public Image SpeedStars;
	public Image JumpStars;
	public Image ShootStars;
	public Image SpecialStars;
	public Image PlayerImage;

	public Image BurnCard0;
	public Image BurnCard1;
	public Image BurnCard2;

	BurnCardEffect BoostEffect;
	PlayerInfo BoostPI;

	private void Start()
	{
	}

	/// <summary>
	/// A null player leaves the panel unchanged; canChangePlayer shows or hides the selector arrows
	/// where they exist.
	/// </summary>
	public void Init(PlayerInfo pi, bool canChangePlayer)
	{
		if (pi != null)
		{
			Text name = GetComponentInChildren<Text>();
			name.text = pi.PlayerName.ToUpper();
			SpeedStars.fillAmount = pi.GetSpeedAttribute().LevelPct;
			JumpStars.fillAmount = pi.GetJumpAttribute().LevelPct;
			ShootStars.fillAmount = pi.GetShootAttribute().LevelPct;
			SpecialStars.fillAmount = pi.GetSpecialAttribute().LevelPct;
			PlayerImage.sprite = UIUtil.LoadSpriteFromResources(string.Format("{0}/IconCard", pi.PlayerName), Vector2.zero, 4);

			Transform xformLeft = transform.FindChild("TopPanel/SelectPanelLeft");
			if (xformLeft != null) xformLeft.gameObject.SetActive(canChangePlayer);
			Transform xformRight = transform.FindChild("TopPanel/SelectPanelRight");
			if (xformRight != null) xformRight.gameObject.SetActive(canChangePlayer);
		}
		else
		{
			pi = null;
		}
	}

	public void PreloadPlayerSprite(string playerName)
	{
		// Loads the card sprite at 4 pixels per unit, as Init does, without assigning it.
		Sprite sprite = UIUtil.LoadSpriteFromResources(string.Format("{0}/IconCard", playerName), Vector2.zero, 4);
	}

	public void SetBurnCards(BurnCard card0, BurnCard card1, BurnCard card2)
	{
		BurnCard0.sprite = BurnCard.GetCardSprite(card0.Effect, true);
		// The streak text shows only a positive requirement: 3 shows "3", while 0 shows nothing.
		BurnCard0.transform.FindChild("Streak").GetComponent<TextMeshProUGUI>().text = card0.RequiredPoints > 0 ? card0.RequiredPoints.ToString() : string.Empty;

		BurnCard1.sprite = BurnCard.GetCardSprite(card1.Effect, true);
		BurnCard1.transform.FindChild("Streak").GetComponent<TextMeshProUGUI>().text = card1.RequiredPoints > 0 ? card1.RequiredPoints.ToString() : string.Empty;

		BurnCard2.sprite = BurnCard.GetCardSprite(card2.Effect, true);
		BurnCard2.transform.FindChild("Streak").GetComponent<TextMeshProUGUI>().text = card2.RequiredPoints > 0 ? card2.RequiredPoints.ToString() : string.Empty;
	}

	public void DoAttributeBoost(string playerName, BurnCardEffect boostEffect)
	{
		// The player and effect are kept in fields and read when the delayed BoostAttribute runs,
		// so a second call before then replaces them.
		BoostPI = GlobalPlayerInfo.Instance.GetMyPlayerInfo(playerName);
		BoostEffect = boostEffect;

		Image stars = GetStars(BoostEffect);

		// Grows the panel to 1.6 times between 0.5 s and 1 s, raises the stat at 1.5 s and shrinks
		// back from 3 s.
		LeanTween.scale(gameObject, new Vector3(1.6f, 1.6f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setDelay(0.5f);
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setDelay(3f);

		Invoke("BoostAttribute", 1.5f);
	}

	public bool CanBoostAttribute(string playerName, BurnCardEffect boostEffect)
    {
		bool canBoost = true;

		PlayerInfo pi = GlobalPlayerInfo.Instance.GetMyPlayerInfo(playerName);

		switch (boostEffect)
		{
			case BurnCardEffect.JUMP_BOOST:
				// One more point must fit the limit: Jump 4 with JumpLimit 5 passes, Jump 5 does
				// not. Effects other than the three boosts return true.
				canBoost = (pi.Jump + 1) <= pi.JumpLimit;
				break;
			case BurnCardEffect.SHOOT_BOOST:
				canBoost = (pi.Shoot + 1) <= pi.ShootLimit;
				break;
			case BurnCardEffect.SPEED_BOOST:
				canBoost = (pi.Speed + 1) <= pi.SpeedLimit;
				break;
		}

		return canBoost;
    }

	private Image GetStars(BurnCardEffect effect)
	{
		Image stars = null;

		switch (effect)
		{
			case BurnCardEffect.JUMP_BOOST:
				stars = JumpStars;
				break;
			case BurnCardEffect.SHOOT_BOOST:
				stars = ShootStars;
				break;
			case BurnCardEffect.SPEED_BOOST:
				stars = SpeedStars;
				break;
		}

		// Returns the parent of the chosen bar, the backing image that holds the
		// AttributeStarsFill child; the effect must be one of the three boosts.
		Image starsBack = stars.transform.parent.GetComponent<Image>();
		return starsBack;
	}

	private void BoostAttribute()
	{
		switch (BoostEffect)
		{
			case BurnCardEffect.JUMP_BOOST:
				BoostPI.Jump++;
				break;
			case BurnCardEffect.SHOOT_BOOST:
				BoostPI.Shoot++;
				break;
			case BurnCardEffect.SPEED_BOOST:
				BoostPI.Speed++;
				break;
		}

		// Only the first owned card with this effect is removed, and saving before the tween keeps
		// the change if the scene ends early.
		BurnCard card = GlobalPlayerInfo.Instance.MyCards.Where(bc => bc.Effect == BoostEffect).FirstOrDefault();
		if (card != null) GlobalPlayerInfo.Instance.RemoveBurnCard(card);
		GlobalPlayerInfo.Instance.Save();

		Image stars = GetStars(BoostEffect);
		Image starsFillImage = stars.transform.FindChild("AttributeStarsFill").GetComponent<Image>();

		CharacterAttribute ca = BoostPI.GetAttribute(BoostEffect);
		LeanTween.value(gameObject, starsFillImage.fillAmount, ca.LevelPct, 0.5f).setOnUpdate((float fPct) =>
		{
			starsFillImage.fillAmount = fPct;
		});
	}
}
