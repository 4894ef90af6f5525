using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the eight-player bracket screen: fills the bracket from the saved tournament, sims games
/// between computer players in turn and starts the player's own match.
/// </summary>
public class TournamentScreen : MonoBehaviour
{
	public static TournamentScreen Instance;

	public GameObject UnlockPanel;
	public PlayerCardScrollable ShowPlayerCard;

	void Start()
	{
		// Only the first instance registers; OnDestroy clears it so the next load of this scene
		// can register again.
		if (Instance == null) Instance = this;

		// Without a chosen player there is no bracket to show, so this returns to character select
		// before filling anything.
		if (GlobalPlayerInfo.Instance.CurrentPlayerInfo == null)
		{
			LoadScene("2CharacterSelect");
			return;
		}

		FillTourney();
		// The delay lets the scene's pop-in play before the next game is simmed or offered.
		Invoke("CheckLastPlayedGame", 2f);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void FillTourney()
	{
		GameObject brackets = GameObject.FindGameObjectWithTag("GUIBrackets");
		TournamentInfo tourney = GlobalPlayerInfo.Instance.GetOrCreateTournament(AlwaysNewTourney);

		// The x scale mirrors the icon: negative for the left half of the bracket, positive for
		// the right.
		FillGame("QuarterGame1", tourney.QuarterGame1, brackets, null, null, -1.5f, -1.5f);
		FillGame("QuarterGame2", tourney.QuarterGame2, brackets, null, null, -1.5f, -1.5f);
		FillGame("QuarterGame3", tourney.QuarterGame3, brackets, null, null, 1.5f, 1.5f);
		FillGame("QuarterGame4", tourney.QuarterGame4, brackets, null, null, 1.5f, 1.5f);

		// A later round's slot stays unknown until the game feeding it, req1 or req2, has a
		// winner.
		FillGame("SemiGame1", tourney.SemiGame1, brackets, tourney.QuarterGame1, tourney.QuarterGame2, -1.5f, -1.5f);
		FillGame("SemiGame2", tourney.SemiGame2, brackets, tourney.QuarterGame3, tourney.QuarterGame4, 1.5f, 1.5f);

		FillGame("ChampGame", tourney.ChampGame, brackets, tourney.SemiGame1, tourney.SemiGame2, -1.5f, 1.5f);

		CheckTourneyComplete();
	}

	/// <summary>
	/// Returns true once the final has a winner or a restart forced completion; on completion it
	/// shows the champion and offers a new tournament unless an unlock panel took over.
	/// </summary>
	bool CheckTourneyComplete()
	{
		var tourney = GlobalPlayerInfo.Instance.GetOrCreateTournament(AlwaysNewTourney);

		bool bComplete = ForceComplete || tourney.ChampGame.HasWinner();
		if (bComplete)
		{
			TourneyChar champ = GetGameResultChar(tourney.ChampGame);
			// The champion icon is always drawn mirrored, at -1.5.
			champ.Set(tourney.ChampGame.Winner(), tourney.ChampGame, -1.5f);

			if (!CheckWinNewPlayerUnlock (tourney, false)) {
				// A forced restart shows the button at once; a normal finish waits two seconds so
				// the winner animation can play.
				Invoke ("EnableNewTournament", ForceComplete ? 0 : 2);
			}

			// Cleared here so a later normal check does not count as forced.
			ForceComplete = false;
		}

		return bComplete;
	}

	/// <summary>
	/// Unlocks the next character only when the player just won the final from a game they played,
	/// or when forced; returns whether a panel was shown.
	/// </summary>
	bool CheckWinNewPlayerUnlock(TournamentInfo tourney, bool bForceRun)
	{
		bool bDidUnlock = false;

		bool bCheckAgain = GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress != null && tourney.ChampGame.Winner () == GlobalPlayerInfo.Instance.CurrentPlayer;
		if (bCheckAgain || bForceRun)
		{
			CheckTourneyWin (tourney.ChampGame);

			string playerName = GlobalPlayerInfo.Instance.GetNextUnlock();
			if (!string.IsNullOrEmpty(playerName)) {
				UnlockPanel.SetActive (true);
				ShowPlayerCard.Show (playerName);

				//AddNewPlayerUnlock
				PlayerInfo pioUnlocked = GlobalContent.Instance.GetPlayerInfo (playerName);
				GlobalContent.Instance.UnlockedPlayerNames.Add (playerName);
				GlobalContent.Instance.Save ();

				bDidUnlock = true;
			}

			// Clearing the game in progress keeps the same win from unlocking or reporting
			// twice on a later check, also when nothing was left to unlock.
			GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress = null;
			GlobalPlayerInfo.Instance.Save ();
		}

		return bDidUnlock;
	}

	bool ForceComplete = false;

	public void OnRestartClick()
	{
		ForceComplete = true;
		CheckTourneyComplete();
		LeanTween.scale(RestartButton, Vector3.zero, 0.25f);
	}

	public void OnUnlockClick()
	{
		UnlockPanel.SetActive (false);
		ShowPlayerCard.Hide ();
		EnableNewTournament ();
	}

	void CheckLastPlayedGame()
	{
		// Handles one pending game per call; ShowGameResult re-invokes this after a sim, so
		// computer games advance one at a time until the player's own game or the end.
		TournamentGame nextGame = GlobalPlayerInfo.Instance.CurrentTournament.GetNextGame();
		if (nextGame != null)
		{
			if (!nextGame.HasPlayer(GlobalPlayerInfo.Instance.CurrentPlayer))
			{
				SimGame(nextGame);
			} 
			else if (nextGame.IsSameAs(GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress) && GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.HasWinner())
			{
				CurrentGame = GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress;
				ShowGameResult();
			}
			else
			{
				TourneyChar nextChar = GetGameResultChar(nextGame);
				if (nextChar != null) {
					nextChar.SetPlayNow();
				}
			}
		}
	}

	void CheckTourneyWin(TournamentGame game)
	{
		if (game.HasPlayer (GlobalPlayerInfo.Instance.CurrentPlayer) && game.Winner() == GlobalPlayerInfo.Instance.CurrentPlayer) {
			bool bIsChamp = GlobalPlayerInfo.Instance.CurrentTournament.ChampGame == game;
			PlayFabLeaderboards.ReportTourneyWin (bIsChamp);
		}
	}

	void SimGame(TournamentGame game)
	{
		// Random.Range with ints excludes the upper bound, so each score is 4 to 19; equal scores
		// are not prevented here.
		game.HomeScore = UnityEngine.Random.Range(4, 20);
		game.AwayScore = UnityEngine.Random.Range(4, 20);

		TourneyChar nextChar = GetGameResultChar(game);
		if (nextChar != null) {
			nextChar.StartSimAnimation();
			GameSounds.Instance.Play("simming");
		}

		CurrentGame = game;
		// The 2.5 s wait lets the sim animation play before the result is written.
		Invoke("ShowGameResult", 2.5f);
	}

	TournamentGame CurrentGame;

	void ShowGameResult()
	{
		ShowGameResult(CurrentGame, true);
	}

	/// <summary>
	/// Saves the result before animating so a scene change mid-animation does not lose it.
	/// </summary>
	void ShowGameResult(TournamentGame game, bool invokeLastPlayed)
	{
		GlobalPlayerInfo.Instance.CurrentTournament.SetResult(game);
		GlobalPlayerInfo.Instance.Save();

		TourneyChar gameResult = GetGameResultChar(game);
		GameSounds.Instance.Play("tada");
		gameResult.StopSimAnimation(game.Winner());

		if (!CheckTourneyComplete())
		{
			if (invokeLastPlayed) {
				Invoke ("CheckLastPlayedGame", 3F);
			}
		} else {
			// Reports the final to the leaderboard; earlier rounds are not reported from here.
			CheckTourneyWin (game);
		}
	}

	/// <summary>
	/// Maps a game to the bracket slot its winner moves into, e.g. QuarterGame2 feeds the away slot
	/// of SemiGame1; returns null when no slot matches.
	/// </summary>
	TourneyChar GetGameResultChar(TournamentGame game)
	{
		TournamentInfo tourney = GlobalPlayerInfo.Instance.CurrentTournament;
		string charName = string.Empty;

		if (tourney.QuarterGame1.IsSameAs(game)) charName = "SemiGame1Home";
		if (tourney.QuarterGame2.IsSameAs(game)) charName = "SemiGame1Away";
		if (tourney.QuarterGame3.IsSameAs(game)) charName = "SemiGame2Home";
		if (tourney.QuarterGame4.IsSameAs(game)) charName = "SemiGame2Away";
		if (tourney.SemiGame1.IsSameAs(game)) charName = "ChampGameHome";
		if (tourney.SemiGame2.IsSameAs(game)) charName = "ChampGameAway";
		if (tourney.ChampGame.IsSameAs(game)) charName = "Champion";

		GameObject brackets = GameObject.FindGameObjectWithTag("GUIBrackets");
		Transform xform = brackets.transform.FindChild(charName);
		return xform != null ? xform.GetComponent<TourneyChar>() : null;
	}

	void SetPlayNow(GameObject brackets, string charName)
	{
		Transform xform = brackets.transform.FindChild(charName);
		TourneyChar tc = xform.GetComponent<TourneyChar>();
		tc.SetPlayNow();
	}

	void FillGame(string gameName, TournamentGame gameInfo, GameObject brackets, TournamentGame req1, TournamentGame req2, float xScaleHome, float xScaleAway)
	{
		// Each side is filled in its own try so a missing child or game does not stop the other
		// side.
		try
		{
			string characterNameHome = string.Format("{0}Home", gameName);
			Transform xformHome = brackets.transform.FindChild(characterNameHome);
			TourneyChar tcHome = xformHome.GetComponent<TourneyChar>();
			tcHome.Set(gameInfo.PlayerHome, req1, xScaleHome);

			if (gameName == "ChampGame") xScaleHome = -Mathf.Abs(xScaleHome);

		} catch (Exception e) { }

		try
		{
			string characterNameAway = string.Format("{0}Away", gameName);
			Transform xformAway = brackets.transform.FindChild(characterNameAway);
			TourneyChar tcAway = xformAway.GetComponent<TourneyChar>();
			tcAway.Set(gameInfo.PlayerAway, req2, xScaleAway);
		}
		catch (Exception e) { }
	}

	public void LoadScene(string sceneName)
	{
		// Stored because the coroutine loads it after the one-second pop-out animations.
		SceneToLoad = sceneName;
		titleAnimator.Play("TitlePopOut");
		bracketsAnimator.Play("TournamentPopOut");
		topBarAnimator.Play("TopBarPopOut");
		StartCoroutine(DelayedSceneLoad());
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnBackButton();
		}

		//DEV KEY :)
#if UNITY_EDITOR
		if (Input.GetKeyUp(KeyCode.G))
		{
			TournamentInfo tourney = GlobalPlayerInfo.Instance.GetOrCreateTournament(AlwaysNewTourney);
			CheckWinNewPlayerUnlock(tourney, true);
		}
#endif
	}

	string SceneToLoad;

	public void OnBackButton()
	{
		// With only one owned player there is nothing to pick, so back goes to the main menu.
		if (GlobalPlayerInfo.Instance.MyPlayers.Count > 1) LoadScene("2CharacterSelect");
		else LoadScene("1MainMenu");
	}

	IEnumerator DelayedSceneLoad()
	{
		yield return new WaitForSeconds(1f);
		// Makes later screens return here.
		UIUtil.ReturnToLevel = "3Tournament";
		Application.LoadLevel(SceneToLoad);
		yield break;
	}

	public void OnPlayGameButton()
	{
		var tourney = GlobalPlayerInfo.Instance.CurrentTournament;
		TournamentGame TGame = tourney.GetNextGame();

		// The player and opponent are locked so the versus screen plays exactly this bracket
		// match.
		GlobalPlayerInfo.Instance.VsCanChangePlayer = false;

		var opponentName = TGame.PlayerHome;
		// Names are compared ignoring case to find which side is the opponent.
		if (TGame.PlayerHome.ToLower() == GlobalPlayerInfo.Instance.CurrentPlayer.ToLower()) opponentName = TGame.PlayerAway;
		GlobalPlayerInfo.Instance.CurrentOpponent = opponentName;
		GlobalPlayerInfo.Instance.VsCanChangeOpponent = false;

		// A copy with zeroed scores is saved so the bracket game itself stays unplayed until the
		// result comes back.
		tourney.GameInProgress = new TournamentGame(TGame);
		tourney.GameInProgress.HomeScore = 0;
		tourney.GameInProgress.AwayScore = 0;

		GameSounds.Instance.Play("clickBig");
		GlobalPlayerInfo.Instance.Save();

		LoadScene("4VSScreen");
	}

	public Sprite UnknownChar;
	public Sprite PlayGameChar;
	public Sprite SimGameChar;

	private Animator titleAnimator { get { return GameObject.FindGameObjectWithTag("GUIHeader").GetComponent<Animator>(); } }
	private Animator bracketsAnimator { get { return GameObject.FindGameObjectWithTag("GUIBrackets").GetComponent<Animator>(); } }
	private Animator topBarAnimator { get { return GameObject.FindGameObjectWithTag("GUIElement1").GetComponent<Animator>(); } }

	public Button NewTournamentButton;
	public GameObject RestartButton;

	void EnableNewTournament()
	{
		NewTournamentButton.gameObject.SetActive(true);
	}

	public bool AlwaysNewTourney = false;
	public void OnNewTournament()
	{
		GlobalPlayerInfo.Instance.GetOrCreateTournament(true);

		GameSounds.Instance.Play("clickBig");
		LoadScene("3Tournament");
	}

}
