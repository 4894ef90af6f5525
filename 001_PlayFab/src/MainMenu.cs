/*
 * Runs the main menu. It reflects the login state from game events and stores the chosen mode and
 * player count in the global player info. It then plays pop-out animations on the menu parts and
 * loads the mode's scene after a short delay. The listeners added in Start are removed in
 * OnDestroy, so the event hub stops calling this menu once it is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Animator quickGameAnimator;
    public Animator multiplayerAnimator;
    public Animator tournamentAnimator;
    public GameObject LoginUI;
    public GameObject LogoutUI;
    public Text SignedInAs;

    /// <summary>
    /// Each access searches the scene by tag again, so the tagged objects must exist whenever
    /// LoadScene runs.
    /// </summary>
    private Animator logo1Animator { get { return GameObject.FindGameObjectWithTag("GUIElement1").GetComponent<Animator>(); } }
    private Animator logo2Animator { get { return GameObject.FindGameObjectWithTag("GUIElement2").GetComponent<Animator>(); } }
    private Animator charsAnimator { get { return GameObject.FindGameObjectWithTag("GUIElement4").GetComponent<Animator>(); } }
    private Animator optionsAnimator { get { return GameObject.FindGameObjectWithTag("GUIElement5").GetComponent<Animator>(); } }
    private Animator leaderboardsAnimator { get { return GameObject.FindGameObjectWithTag("GUIElement6").GetComponent<Animator>(); } }

    void Start()
    {
        GlobalContent.Instance.ShowBannerAd(false);
        GameEvents.Instance.AddListener<PlayerLoggedInEvent>(GameEvents_OnLoggedIn);
        GameEvents.Instance.AddListener<PlayerNotLoggedInEvent>(GameEvents_OnLogout);
        ShowHideSignIn();
    }

    void OnDestroy()
    {
        GameEvents.Instance.RemoveListener<PlayerLoggedInEvent>(GameEvents_OnLoggedIn);
        GameEvents.Instance.RemoveListener<PlayerNotLoggedInEvent>(GameEvents_OnLogout);
    }

    private void ShowHideSignIn()
    {
        // Counts as signed in only when authenticated and a session username exists. The login and
        // logout panels are always set opposite to each other.
        bool isSignedIn = PlayFabManager.IsAuthenticated && !string.IsNullOrEmpty(PlayFabManager.SessionUsername);
        if (LogoutUI != null) LogoutUI.SetActive(isSignedIn);
        if (LoginUI != null) LoginUI.SetActive(!isSignedIn);
        if (SignedInAs != null && isSignedIn)
        {
            SignedInAs.text = string.Format("{0}", PlayFabManager.SessionUsername).ToUpper();
        }
    }

    private void GameEvents_OnLoggedIn(PlayerLoggedInEvent e)
    {
        Debug.Log("OnLoggedIn: saving SocialLoginStatus");

        // save to disk
        Debug.Log("OnLoggedIn: " + e.Username);
        GlobalPlayerInfo.Instance.Login(e.Username, e.Password);

        ShowHideSignIn();
    }

    public void GameEvents_OnLogout(PlayerNotLoggedInEvent e)
    {
        GlobalPlayerInfo.Instance.Logout();
        ShowHideSignIn();
    }

    void Update()
    {
		// GetKey is true on every frame the key is held, so holding Escape quits immediately.
		if (Input.GetKey(KeyCode.Escape)) Application.Quit();
    }

    /// <summary>
    /// Both quick game buttons use the same mode and differ only in the player count stored for the
    /// next scene.
    /// </summary>
    public void LoadQuickGame1P() {
        GlobalPlayerInfo.Instance.CurPlayerCount = 1;
        LoadScene("QuickGame");
    }

    public void LoadQuickGame2P() {
        GlobalPlayerInfo.Instance.CurPlayerCount = 2;
        LoadScene("QuickGame");
    }

    public void LoadScene(string gameMode)
    {
        // The mode is recorded before the scene changes, so the next scene can read it.
        GlobalPlayerInfo.Instance.CurrentGameMode = gameMode;
        string sceneName = GetSceneName(gameMode);
        logo1Animator.Play("LogoPopOut");
        logo2Animator.Play("Logo2PopOut");
        quickGameAnimator.Play("QuickGamePopOut");
        multiplayerAnimator.Play("QuickGamePopOut");
        tournamentAnimator.Play("MainTournamentPopOut");
        optionsAnimator.Play("CharButtonPopOut");
        charsAnimator.Play("CharButtonPopOut");
        // The 0.75-second delay lets the pop-out animations play before the level is replaced.
        StartCoroutine(DelayThenLoad(0.75f, sceneName));
    }

    private string GetSceneName(string gameMode)
    {
        // Any mode not listed below, including "QuickGame", loads the versus screen.
        string modeSceneName = "4VSScreen";
        switch (gameMode)
        {
            case "Options":
                modeSceneName = "7Options";
                break;
            case "Tournament":
                modeSceneName = "2CharacterSelect";
                break;
            case "Multiplayer":
                modeSceneName = "10Multiplayer";
                break;
            default:
                break;
        }
        return modeSceneName;
    }

    public void OnRate()
    {
        GlobalPlayerInfo.GoToRating();
        GlobalPlayerInfo.UnlockPlayer("Braaains");
    }

    public void OnLeaderboards()
    {
        PlayFabManager.Instance.ShowLeaderboards();
    }

    IEnumerator DelayThenLoad(float loadDelay, string loadScene)
    {
        yield return new WaitForSeconds(loadDelay);
        Application.LoadLevel(loadScene);
    }

}
