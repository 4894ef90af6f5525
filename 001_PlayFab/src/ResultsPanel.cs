/*
 * Shows the end-of-game summary and pays out the coins. Awake fills the labels from GameLogic
 * scores, records a tournament result, sends analytics and schedules TallyCoins for 3.5 s later.
 * TallyCoins credits the coins to PlayFab, then counts the panel total and the global total up
 * together. CoinsEarnedThisGame reads its inputs back from the labels that Awake filled, so it
 * must run after Awake.
 */
using System;
using PlayFab.ClientModels;
using UnityEngine;

using TMPro;

using PlayFab;

public class ResultsPanel : MonoBehaviour 
{
	public TextMeshProUGUI ResultText;
	public TextMeshProUGUI PointsScored;
	public TextMeshProUGUI BonusCoins;
	public TextMeshProUGUI WinMultiplier;
	public TextMeshProUGUI TotalCoins; 
		
	public TopBar TheTopBar;

	public BurnCardPanel BurnCardPanelHome;
	public BurnCardPanel BurnCardPanelAway;
	public GameObject TapToContinue;

	private AudioSource CoinTallySource;


	/// <summary>
	/// Reading parses the label text, so the label must hold an integer when TallyCoins starts its
	/// count-up from it.
	/// </summary>
	public int CoinTotal {
		get {
			return Convert.ToInt32 (TotalCoins.text);
		}
		set {
			TotalCoins.text = value.ToString();
		}
	}


	/// <summary>
	/// A tie is not a win, so a 10–10 game reads as the opponent's win and gets no multiplier.
	/// </summary>
	private bool PlayerWon()
	{
		return (GameLogic.Instance.HomeScore.Value > GameLogic.Instance.AwayScore.Value);
	}


	// Use this for initialization
	void Awake () {
		ResultText.text = string.Format("{0} WON!", (PlayerWon() ? "You" : GlobalPlayerInfo.Instance.CurrentOpponentInfo.PlayerName).ToUpper());

		PointsScored.text = GameLogic.Instance.HomeScore.Value.ToString();
		BonusCoins.text = GameLogic.Instance.BonusCoins.ToString();

		WinMultiplier.text = (PlayerWon() ? string.Format("X{0}", GameLogic.VictoryMultiplier) : "-");

		UpdateLastPlayedGame();

		Invoke("TallyCoins", 3.5F);

		// Each analytics block swallows exceptions, so a failed send doesn't stop the rest of
		// Awake from running.
		try 
		{
			Analytics.gua.sendEventHit("Game Result", "Points Scored", GlobalPlayerInfo.Instance.CurrentPlayer, GameLogic.Instance.HomeScore.Value);	
			Analytics.gua.sendEventHit("Game Result", "Bonus Points", GlobalPlayerInfo.Instance.CurrentPlayer, GameLogic.Instance.BonusCoins);		
			Analytics.gua.sendEventHit("Game Result", "Coins Earned", GlobalPlayerInfo.Instance.CurrentPlayer, CoinsEarnedThisGame());	
		}
		catch(System.Exception ) {}

		string resultString = PlayerWon() ? "Win" : "Loss";
		// This is negative on a loss; for example, 8–12 sends -4.
		int victoryMargin = GameLogic.Instance.HomeScore.Value - GameLogic.Instance.AwayScore.Value;

		try 
		{
			Analytics.gua.sendEventHit("Game", resultString, GlobalPlayerInfo.Instance.CurrentOpponent, victoryMargin);			
		}
		catch(System.Exception ) {}
	}

	private void UpdateLastPlayedGame()
	{
		// Only tournament games are recorded; other games leave LastGamePlayed unchanged.
		if (GlobalPlayerInfo.Instance.IsTourneyGame)
		{
			GlobalPlayerInfo.Instance.LastGamePlayed = new TournamentGame()
			{
				PlayerHome = GlobalPlayerInfo.Instance.CurrentPlayer,
				PlayerAway = GlobalPlayerInfo.Instance.CurrentOpponent,
				HomeScore = GameLogic.Instance.HomeScore.Value,
				AwayScore = GameLogic.Instance.AwayScore.Value
			};
		}
	}

	private int CoinsEarnedThisGame()
	{
		// For example, a win with 20 points, 5 bonus and a multiplier of 1.5 gives ceil(37.5) =
		// 38, and a loss gives 25.
		float pointsCoinsEarned = Convert.ToSingle(PointsScored.text) + Convert.ToSingle(BonusCoins.text);

		if (PlayerWon()) { pointsCoinsEarned = Mathf.CeilToInt (pointsCoinsEarned * GameLogic.VictoryMultiplier); }

		int nInstantCoins = Mathf.RoundToInt(pointsCoinsEarned);

		return nInstantCoins;
	}


	/// <summary>
	/// Timeline from this call: the top bar appears at 0.5 s, the tap prompt and both count-ups
	/// start at 2.5 s, and the sound stops at 6 s.
	/// </summary>
	private void TallyCoins()
	{
		if (BurnCardPanelHome != null)
		{
			BurnCardPanelHome.PopOut();
		}

		if (BurnCardPanelAway != null)
		{
			BurnCardPanelAway.PopOut();
		}

		if (TheTopBar != null)
		{
			Invoke("ShowTopBar", 0.5F);
		}

		int nInstantCoins = CoinsEarnedThisGame();

		// Coins are credited before any animation, so the count-ups only display an amount already
		// requested.
		PlayFabManager.Instance.AddCoins (nInstantCoins);

		// The panel total counts from its shown value to this game's coins, and the global total
		// counts from its value to that value plus the same coins. CeilToInt keeps each frame a
		// whole number.
		float tallyLength = 3.5F;

		// Count up to results screen total points ----------------------------

		LeanTween.value(gameObject, CoinTotal, nInstantCoins, tallyLength).setOnUpdate( (float fCoins)=>{

			int coins = Mathf.CeilToInt(fCoins);
			CoinTotal = coins;

		}).setDelay(2.5F);

		// Count up from Playfab total ----------------------------------------

		LeanTween.value(gameObject, GlobalPlayerInfo.Instance.CoinTotal, (GlobalPlayerInfo.Instance.CoinTotal + nInstantCoins), tallyLength).setOnUpdate( (float fCoins)=>{

			int coins = Mathf.CeilToInt(fCoins);
			GlobalPlayerInfo.Instance.CoinTotal = coins;

		}).setDelay(2.5F);


		Invoke("ShowTapToContinue", 2.5F);
		Invoke("StopCoinTallySound", 2.5F + tallyLength);
	}


	private void ShowTopBar()
	{
		GameSounds.Instance.Play("shortWhoosh");
		TheTopBar.gameObject.SetActive(true);
	}

	private void ShowTapToContinue()
	{
		TapToContinue.SetActive(true);
	}

	private void StopCoinTallySound()
	{
		// Nulling the source makes a repeat call do nothing.
		if (CoinTallySource != null) { CoinTallySource.Stop(); CoinTallySource = null; }
	}
		

	public void HideTapToContinue()
	{
		TapToContinue.SetActive(false);
	}

	public void PlayWinOrLoseSound()
	{
		string soundName = (PlayerWon() ? "gameResultWin" : "gameResultLose");
		GameSounds.Instance.Play(soundName);
	}


}
