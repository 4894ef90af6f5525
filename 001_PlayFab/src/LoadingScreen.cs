/*
 * Shows a random loading tip that differs from the last one shown, then fills a progress bar in
 * random steps at random intervals. Once the bar is full, it fades to the game level. The last tip
 * id is kept in the player info and saved, so the next run avoids repeating it.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public int MinTipID = -1;
	public int MaxTipID = 4;
	public RectTransform BarFill; 
	public TextMeshProUGUI TipText;
	public Transform Panel;
	public float MinInterval;
	public float MaxInterval;
	public float MinAdvance;
	public float MaxAdvance;
	
	void Start()
	{
		// send analytics
		int userCards = GlobalPlayerInfo.Instance.CurrentCards.Where (c => c >= 0).Count ();
		try {
			var analyticsGUA = Analytics.gua;
			analyticsGUA.sendEventHit ("Game", "Start", GlobalPlayerInfo.Instance.CurrentPlayer, userCards);

		} catch (Exception) { }
		
		// Marks a player who has never seen a tip; such a player always gets tip -1.
		const int kFirstTopicID = -1000;
		// get a new unique tip to show
		bool firstTopic = GlobalPlayerInfo.Instance.LastTipID == kFirstTopicID;
		// The +1 makes MaxTipID inclusive, because the integer Random.Range excludes its upper
		// bound.
		int tipID = firstTopic ? -1 : UnityEngine.Random.Range (MinTipID, MaxTipID + 1);
		while (tipID == GlobalPlayerInfo.Instance.LastTipID)
			tipID = UnityEngine.Random.Range (MinTipID, MaxTipID + 1);

		GlobalPlayerInfo.Instance.LastTipID = tipID;
		GlobalPlayerInfo.Instance.Save ();

		// activate tip level
		ShowTip (tipID);

		Invoke ("UpdateProgress", UnityEngine.Random.Range (MinInterval, MaxInterval));
	}

	void ShowTip(int tipID)
	{
		// positive id = text ID, negative = image ID
		const string kTextTip = "TextTip";
		const string kImageTip = "ImageTip";
		bool isTextTip = tipID >= 0;
		// Non-negative ids pick text tips and negative ids pick image tips: 3 finds child
		// "TextTip3", -2 finds "ImageTip2", and 0 counts as a text tip.
		string panelTip = isTextTip ? String.Format ("{0}{1}", kTextTip, tipID) : String.Format ("{0}{1}", kImageTip, -tipID);
		Panel.Find (panelTip).gameObject.SetActive (true);
	}

	float BarX
	{
		get { return BarFill.offsetMax.x; }
		set
		{
			var ofs = BarFill.offsetMax;
			BarFill.offsetMax = new Vector2 (value, ofs.y);
		}
	}

	void UpdateProgress ()
	{
		// The bar's right offset stays negative until the bar is full and is capped at 0. For
		// example, -40 plus an advance of 60 becomes 0, which ends the loop and loads the game.
		float adv = Mathf.Min (BarFill.offsetMax.x + UnityEngine.Random.Range (MinAdvance, MaxAdvance), 0);
		LeanTween.value (gameObject, BarX, adv, 0.25f)
			.setOnUpdate ((float fX) => { BarX = fX; });

		if (adv < 0)
			Invoke ("UpdateProgress", UnityEngine.Random.Range (MinInterval, MaxInterval));
		else
			Invoke ("LoadGame", 0.5f);
	}

	void LoadGame()
	{
		UIUtil.FadeToLevel ("5BBall");
	}
}
