/*
 * Shows each gameplay tip once over a paused game: the push tip on the first GotPushedEvent, and
 * the dunk tip when the ball and Player1 reach their detection areas. Showing a tip sets its flag
 * in GlobalPlayerInfo and saves it, and the matching Continue handler hides the tip and resumes
 * play a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoBehaviour {

	public GameObject PushTip;
	public GameObject DunkTip;

	public BoxCollider2D DunkTipBallCollider;
	public BoxCollider2D DunkTipPlayerCollider;

	public static TipsPanel Instance;


	// Use this for initialization
	void Start () 
	{
		Instance = this;


		if (!GlobalPlayerInfo.Instance.ShowedPushTip)
		{
			GameEvents.Instance.AddListener<GotPushedEvent>(OnGotPushed);
		}

		if (!GlobalPlayerInfo.Instance.ShowedDunkTip)
		{
			StartCoroutine("CheckDunkTip");
		}
		else
		{
			// When the dunk tip has already been seen, the detection areas are destroyed, since
			// nothing here checks them.
			Destroy(DunkTipBallCollider.gameObject);
			Destroy(DunkTipPlayerCollider.gameObject);
		}
	}


	/// <summary>
	/// Polls every 0.25 s until both are inside their areas, then shows the tip and ends.
	/// </summary>
	IEnumerator CheckDunkTip()
	{
		bool bKeepChecking = true;

		while(bKeepChecking)
		{
			yield return new WaitForSeconds(0.25F);

			if (CheckDunkColliders())
			{
				ShowDunkTip();
				bKeepChecking = false;
			}
		}
	}


	void OnGotPushed(GotPushedEvent e)
	{
		if (!GlobalPlayerInfo.Instance.ShowedPushTip)
		{
			GameLogic.Instance.PauseGame();

			GetComponent<Image>().enabled = true;

			// Unsubscribing here means later pushes in the game don't reach this handler.
			GameEvents.Instance.RemoveListener<GotPushedEvent>(OnGotPushed);

			if (PushTip != null) { PushTip.SetActive(true); }

			GlobalPlayerInfo.Instance.ShowedPushTip = true;
			GlobalPlayerInfo.Instance.Save();
		}

	}
		
	public void OnPushTipContinue()
	{
		if (PushTip != null) { PushTip.SetActive(false); }

		GetComponent<Image>().enabled = false;

		StartCoroutine("DelayedUnpause");
	}

	bool  CheckDunkColliders()
	{
		// Make sure the ball is moving to the Home HOOP / Player
		bool bReturn = (GameLogic.Instance.Ball.Velocity.x < 0);

		// Bounds are world-space boxes, so the ball and Player1 positions are tested directly
		// against them.
		bReturn = (bReturn && DunkTipBallCollider.bounds.Contains(GameLogic.Instance.Ball.transform.position));
		bReturn = (bReturn && DunkTipPlayerCollider.bounds.Contains(GameLogic.Instance.Player1.transform.position));

		return (bReturn);
	}

	void ShowDunkTip()
	{
		if (!GlobalPlayerInfo.Instance.ShowedDunkTip)
		{
			GameLogic.Instance.PauseGame();
            
			GetComponent<Image>().enabled = true;

			if (DunkTip != null) { DunkTip.SetActive(true); }

			GlobalPlayerInfo.Instance.ShowedDunkTip = true;
			GlobalPlayerInfo.Instance.Save();
		}
	}

	public void OnDunkTipContinue()
	{
		if (DunkTip != null) { DunkTip.SetActive(false); }

		GetComponent<Image>().enabled = false;

		// The areas are disabled rather than destroyed; the coroutine has already stopped checking
		// them.
		DunkTipBallCollider.gameObject.SetActive(false);
		DunkTipPlayerCollider.gameObject.SetActive(false);

		StartCoroutine("DelayedUnpause");
	}

	IEnumerator DelayedUnpause()
	{
		yield return new WaitForSeconds (1.0F);
		GameLogic.Instance.UnPauseGame();
	} 

}
