// Host scene builders: the splash and the main menu with its PlayFab manager (also the prefab
// "Prefabs/PlayFabManager").
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Splash()
    {
        MainCamera();
        Obj<PrileRexLogo>("PrileRexLogo");
    }

    static void MainMenuScene()
    {
        MainCamera();
        // Built before the menu because the sign-in and sign-out buttons below take their click
        // handlers from this PlayFabManager, not from MainMenu.
        var pfm = PlayFabManagerObj().GetComponent<PlayFabManager>();
        var mm = Obj<MainMenu>("MainMenu");

        // Pop-out animators: three as fields, the others found by tag on every LoadScene.
        Tagged(Ui<Animator>("Logo", null).gameObject, "GUIElement1");
        Tagged(Ui<Animator>("Logo2", null).gameObject, "GUIElement2");
        // The three kept objects serve as parents: CharButtons holds the Rate button, Options the
        // Options button and Leaderboards the Leaderboards button.
        var chars = Tagged(Ui<Animator>("CharButtons", null).gameObject, "GUIElement4");
        var options = Tagged(Ui<Animator>("Options", null).gameObject, "GUIElement5");
        var boards = Tagged(Ui<Animator>("Leaderboards", null).gameObject, "GUIElement6");
        // These three fields must be set before the buttons that follow, which use their
        // transforms as parents, so each panel's buttons end up as its children.
        mm.quickGameAnimator = Ui<Animator>("QuickGame", null);
        mm.multiplayerAnimator = Ui<Animator>("Multiplayer", null);
        mm.tournamentAnimator = Ui<Animator>("Tournament", null);

        Btn("QuickGame1PButton", mm.quickGameAnimator.transform, mm.LoadQuickGame1P);
        Btn("QuickGame2PButton", mm.quickGameAnimator.transform, mm.LoadQuickGame2P);
        // The lambdas capture mm and pass LoadScene the scene's name as a string.
        Btn("MultiplayerButton", mm.multiplayerAnimator.transform, () => mm.LoadScene("Multiplayer"));
        Btn("TournamentButton", mm.tournamentAnimator.transform, () => mm.LoadScene("Tournament"));
        Btn("OptionsButton", options.transform, () => mm.LoadScene("Options"));
        Btn("RateButton", chars.transform, mm.OnRate);
        Btn("LeaderboardsButton", boards.transform, mm.OnLeaderboards);

        mm.LoginUI = Ui("SignInPanel");
        Btn("SignInButton", mm.LoginUI.transform, pfm.onSignInClick);
        mm.LogoutUI = Ui("SignedInPanel", null, false);
        // SignedInAs is made a child of the signed-in panel, so in Unity it is hidden whenever
        // that panel's object is inactive.
        mm.SignedInAs = Txt("SignedInAs", mm.LogoutUI.transform);
        Btn("SignOutButton", mm.LogoutUI.transform, pfm.onSignOutClick);
    }

    // The PlayFab manager with its login, register, loading, canceled, need-to-login and leaderboard panels.
    static GameObject PlayFabManagerObj()
    {
        var go = Ui("PlayFabManager");
        // Every panel below is a child of this object, and the manager's fields are all filled in
        // before the object is returned for MainMenuScene to read.
        var m = go.AddComponent<PlayFabManager>();
        m.TitleID = "B8A1";
        var t = go.transform;

        m.LoginPanel = Panel("LoginPanel", t);
        var lp = m.LoginPanel.transform;
        m.LoginUsername = Field("LoginUsername", lp);
        m.LoginPassword = Field("LoginPassword", lp);
        m.LoginError = Txt("LoginError", lp);
        var login = Btn("LoginButton", lp, m.onLoginClick);
        Btn("RegisterButton", lp, m.onRegisterClick);
        Btn("LoginCancelButton", lp, m.onLoginCancel);
        // Return in either login field presses the login button; the button is held in a variable
        // only for these two calls.
        Enter(m.LoginUsername, login);
        Enter(m.LoginPassword, login);

        m.RegisterPanel = Panel("RegisterPanel", t);
        var rp = m.RegisterPanel.transform;
        m.RegisterUsername = Field("RegisterUsername", rp);
        m.RegisterPassword = Field("RegisterPassword", rp);
        m.RegisterPassword2 = Field("RegisterPassword2", rp);
        m.RegisterEmail = Field("RegisterEmail", rp);
        m.RegisterError = Txt("RegisterError", rp);
        var create = Btn("CreateUserButton", rp, m.onCreateUserClick);
        Btn("RegisterCancelButton", rp, m.onRegisterCancel);
        // On the register panel only the repeated password and the email fields answer Return;
        // Return in the username or first password field does nothing here.
        Enter(m.RegisterPassword2, create);
        Enter(m.RegisterEmail, create);

        m.LoadingPanel = Panel("LoadingPanel", t);
        m.LoginCanceledPanel = Panel("LoginCanceledPanel", t);
        Btn("LoginCanceledOKButton", m.LoginCanceledPanel.transform, m.OnLoginCanceledOKClick);
        m.NeedToLoginPanel = Panel("NeedToLoginPanel", t);
        Btn("NeedToLoginOKButton", m.NeedToLoginPanel.transform, m.OnNeedToLoginOKClick);

        var lb = Panel("LeaderboardPanel", t);
        // The manager gets the PlayFabLeaderboardUI component, not the panel; the panel object
        // stays in lb so the close button can deactivate it directly, bypassing the manager.
        m.LeaderboardPanel = LeaderboardUi(lb);
        Btn("NextLeaderboardButton", lb.transform, m.OnNextLeaderboard);
        Btn("PrevLeaderboardButton", lb.transform, m.OnPrevLeaderboard);
        Btn("LeaderboardCloseButton", lb.transform, () => lb.SetActive(false));
        return go;
    }

    /// <summary>
    /// Adds a fresh ReturnKeyTriggersButton on each call, so wiring the same field twice leaves two
    /// such components on it.
    /// </summary>
    static void Enter(InputField field, Button button)
    {
        field.gameObject.AddComponent<ReturnKeyTriggersButton>().button = button;
    }

    /// <summary>
    /// Puts PlayFabLeaderboardUI on the given panel, wires its title and scroller along with the
    /// scroller's EnhancedScroller and cell prefab, then adds the separate list view; it returns
    /// the component, not the panel.
    /// </summary>
    static PlayFabLeaderboardUI LeaderboardUi(GameObject panel)
    {
        var ui = panel.AddComponent<PlayFabLeaderboardUI>();
        ui.Title = Txt("LeaderboardTitle", panel.transform);
        ui.Scroller = Ui<LeaderboardScrollerController>("LeaderboardScroller", panel.transform);
        // The EnhancedScroller goes on the same object as the controller that is given it.
        ui.Scroller.myScroller = ui.Scroller.gameObject.AddComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>();
        ui.Scroller.leaderboardCellViewPrefab = EngineLoop.Prefab("Prefabs/LeaderboardCellView").GetComponent<LeaderboardCellView>();
        // The list widget beside it, which fills itself with its sample rows.
        var list = Ui<Endgame.ListView>("LeaderboardList", panel.transform);
        // LeaderboardUI is a different class from PlayFabLeaderboardUI; it sits on the list's own
        // object and is handed that list.
        list.gameObject.AddComponent<LeaderboardUI>().ListView = list;
        return ui;
    }
}
