/*
 * Runs one basketball match as a scene singleton. It spawns the ball and players, locally or
 * through Photon, picks a random court, and drives a state machine from kick-off through jump
 * ball, scoring, time-up, overtime and the results screen. SetState does each state's entry work
 * and then raises GameStateChangedEvent. Update advances the timed states and turns Escape, pause
 * clicks and focus loss into pause-menu actions. Pausing is layered: a game counter stops music,
 * physics and the clock, while physics pausing freezes every registered Pausable2DObject and the
 * player animations. Scores live on the two SpriteNumber displays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Thinksquirrel.Utilities;
using TMPro;

public class GameLogic : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake and again in InitGame, and cleared in OnDestroy. Other components reach the
    /// running match through it.
    /// </summary>
    public static GameLogic Instance;

    /// <summary>
    /// These are the basket ids. A basket made into HOMEBASKET scores for the away side and vice
    /// versa, as seen in GameEvents_OnBasketMade.
    /// </summary>
    public static int HOMEBASKET = 1, AWAYBASKET = 2;

    /// <summary>
    /// The object prefab is used offline. The name string is used in multiplayer, where
    /// PhotonNetwork.Instantiate loads by name.
    /// </summary>
    public Object PlayerPrefab;

    public string PlayerPrefabName;

    public CameraShake cameraShake;
    public DefaultScreenFader PopupFader;

    public static float VictoryMultiplier = 1.5f;
    public int BonusCoins;
    public static int POWERMETER_MAXVALUE = 20;

    public BurnCardPanel Player1BurnCards;
    public BurnCardPanel Player2BurnCards;
    public RectTransform CardShowSpot;
    public ResultsPanel Results;
    public TopBar TheTopBar;
    public GameObject EarnPanel;
    public GameObject FreeGiftPanel;
    public GameObject ContinuePanel;
    public GameObject WaitingForOpponentPanel;

    /// <summary>
    /// Holds every object that PausePhysics and UnPausePhysics freeze and resume. InitGame rebuilds
    /// it empty, then InitBall and CreateLocalPlayers fill it.
    /// </summary>
    public List<Pausable2DObject> PausableObjects;

    public GameObject PauseMenu;
    public GameObject ConfirmQuitMenu;
    public GameObject TapToContinue;

    public Court[] CourtOptions;
    public Court ThisCourt;
    
    public PopupText EventNotification;
    public PopupText BonusNotification;
    public Transform FarRight;
    public Transform FarLeft;

    /// <summary>
    /// The regulation clock length passed to GameTime.Init. Overtime uses half of it with integer
    /// division, so 18 gives 9.
    /// </summary>
    public int QuarterLength = 18;
    public Transform Scoreboard;
    public BallArrow Player1Shadow;
    public BallArrow Player2Shadow;
    public UnityEngine.UI.Text AssistDisplay;

    private float OrigTimeScale;
    /// <summary>
    /// Nesting counters for game pauses and physics pauses. The IsGamePaused and IsPhysicsPaused
    /// properties report whether each is above zero.
    /// </summary>
    private int gamePauseCount = 0;
    private int physicsPauseCount = 0;
    /// <summary>
    /// Set by OnPauseClick or on focus loss, so the next Update runs the same branch as an Escape
    /// key release.
    /// </summary>
    private bool bEscapeKeyPressed;
    /// <summary>
    /// Set when OVERTIME is entered. It makes GAME_INIT use the halved clock and skip InitPlayers.
    /// </summary>
    private bool IsOvertime;
    private Basketball _ball;
    public Player[] Players;
    private Player _player1;
    private Player _player2;

    public SpriteNumber HomeScore, AwayScore;

    //Hoops are added to the scene in the editor
    public GameObject HomeHoop;
    private Transform HomeHoopRimFront;
    public Cloth HomeNet;

    public GameObject AwayHoop;
    private Transform AwayHoopRimFront;
    public Cloth AwayNet;

    private Rim homeRim, awayRim;

    /// <summary>
    /// The countdown to the jump toss, drawn between 2 and 5 on entering PRE_JUMP_BALL. Update
    /// reduces it only while the game is not paused.
    /// </summary>
    private float PreJumpDelay;

    public bool IsGamePaused
    {
        get
        {
            return gamePauseCount > 0;
        }
    }

    public bool IsPhysicsPaused
    {
        get
        {
            return physicsPauseCount > 0;
        }
    }

    /// <summary>
    /// Changed only through SetBallInPlay, which raises BallInPlayEvent on each real change.
    /// </summary>
    public bool BallIsInPlay { get; private set; }

    public Basketball Ball
    {
        get
        {
            // Looked up by the object name "basketball". This returns null and retries on the next
            // access while no such object exists.
            if (_ball == null)
            {
                var ballObj = GameObject.Find("basketball");
                if (ballObj != null)
                {
                    _ball = ballObj.GetComponent<Basketball>();
                }
            }
            return _ball;
        }
    }

    public Player Player1
    {
        get
        {
            // Returns Players[0] and caches it once non-null. While the slot is empty the lookup
            // repeats on every access.
            if (_player1 == null && Players.Length > 0)
            {
                _player1 = Players[0];
            }
            return _player1;
        }
    }

    public Player Player2
    {
        get
        {
            // Players[1] is not filled by CreateLocalPlayers when that slot is remote in
            // multiplayer, so this can return null. WaitForOpponentToCreatePlayer polls that slot.
            if (_player2 == null && Players.Length > 1)
            {
                _player2 = Players[1];
            }
            return _player2;
        }
    }

    public GameState State { get; private set; }

    public Vector3 HomeHoopRimFrontPos
    {
        get
        {
            if (HomeHoopRimFront == null)
            {
                // Resolved once from a fixed child path inside the hoop. If the path is absent,
                // Find gives null and reading its position throws.
                HomeHoopRimFront = Instance.HomeHoop.transform.Find("Hoop/RimFoot/Rim/RimColliderFront");
            }
            return HomeHoopRimFront.position;
        }
    }

    public Vector3 AwayHoopRimFrontPos
    {
        get
        {
            if (AwayHoopRimFront == null)
            {
                AwayHoopRimFront = Instance.AwayHoop.transform.Find("Hoop/RimFoot/Rim/RimColliderFront");
            }
            return AwayHoopRimFront.transform.position;
        }
    }

    public bool isMultiplayer
    {
        // Game modes are compared as exact strings stored in GlobalPlayerInfo.
        get { return GlobalPlayerInfo.Instance.CurrentGameMode == "Multiplayer"; }
    }

    public bool isTournament
    {
        get { return GlobalPlayerInfo.Instance.CurrentGameMode == "Tournament"; }
    }

    public Rim HomeRim
    {
        get
        {
            if (homeRim == null)
            {
                homeRim = HomeHoop.GetComponentInChildren<Rim>();
            }
            return homeRim;
        }
    }

    public Rim AwayRim
    {
        get
        {
            if (awayRim == null)
            {
                awayRim = AwayHoop.GetComponentInChildren<Rim>();
            }
            return awayRim;
        }
    }

    #region MonoBehaviour

    public void Start()
    {
        // In multiplayer, setup waits until both clients report their courts ready. Offline it
        // runs at once.
        if (isMultiplayer)
            StartCoroutine(InitGameWhenReady());
        else
            InitGame();
    }

    IEnumerator InitGameWhenReady()
    {
        WaitingForOpponentPanel.SetActive(true);
        // Reports this client ready first, then polls every half second until Photon says both
        // are.
        PhotonManager.Instance.MyPlayerCourtIsReady();

        while (!PhotonManager.Instance.IsBothPlayersCourtsReady)
        {
            yield return new WaitForSeconds(.5f);
        }

        InitGame();
    }

    public void InitGame()
    {
        if (AssistDisplay != null)
        {
            AssistDisplay.text = GlobalPlayerInfo.Instance.GameAssist.ToString();
        }

        Instance = this;
        // Keeps the time scale as it was when the match started.
        OrigTimeScale = Time.timeScale;
        // The list is recreated here, so anything registered before InitGame is dropped. InitBall
        // and CreateLocalPlayers add to the new list.
        PausableObjects = new List<Pausable2DObject>();

        CreateBall();

        ChooseACourt();

        CheckHoopsFit();

        // The ball, court and basket listener are set up before players are created. GAME_INIT is
        // entered only afterwards, because it resets and loads the players.
        GameEvents.Instance.AddListener<BasketMadeEvent>(GameEvents_OnBasketMade);

        GlobalContent.Instance.ShowBannerAd(false);
        AudioListener.volume = GlobalContent.Instance.SFXVolume;

        CreateLocalPlayers();

        if (isMultiplayer)
        {
            PhotonManager.Instance.OnDisconnectedPlayer += this.OnDisconnectedPlayer;
            StartCoroutine( WaitForOpponentToCreatePlayer());
        }
        else
        {
            // Offline, the match starts immediately. Multiplayer enters GAME_INIT from
            // WaitForOpponentToCreatePlayer instead.
            SetState(GameState.GAME_INIT);

            if (isTournament)
            {
                // Tournament games are saved right away as a 0–1 loss for the current player, so a
                // match left unfinished keeps that result. AfterTimesUpText overwrites it with the
                // real score.
                if (GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.PlayerHome == GlobalPlayerInfo.Instance.CurrentPlayer)
                {
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.HomeScore = 0;
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.AwayScore = 1;
                }
                else
                {
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.HomeScore = 1;
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.AwayScore = 0;
                }

                GlobalPlayerInfo.Instance.Save();
            }
        }
    }
    
    IEnumerator WaitForOpponentToCreatePlayer()
    {
        // Kick-off waits for both the ball, which only the master client spawns, and the second
        // player slot.
        while (Ball == null || Players[1] == null )
        {
            yield return new WaitForSeconds(.5f);
        }

        WaitingForOpponentPanel.SetActive(false);
        SetState(GameState.GAME_INIT);
    }

    private void CreateBall()
    {
        if (isMultiplayer)
        {
            // Only the master client spawns the networked ball, so one copy is shared by both
            // clients.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Instantiate("Ball", Vector3.zero, Quaternion.identity, 0);
            }
        }
        else
        {
            var ballObj = (GameObject)Instantiate(Resources.Load("Ball"), Vector3.zero, Quaternion.identity);
            // Offline, the PhotonView is removed from the local copy so it does not take part in
            // networking.
            DestroyObject(ballObj.GetComponent<PhotonView>());
        }
    }

    public void InitBall( Basketball ball)
    {
        // Pausable2DObject ball
        var ballPauseObj = Ball.GetComponentInChildren<Pausable2DObject>();
        // The ball is registered for pausing and frozen at once. It stays still until
        // JUMP_BALL_TOSS unpauses it.
        PausableObjects.Add(ballPauseObj);
        ballPauseObj.PausePhysics();

        // Ball Cloth Pairing
        var ballCollider = Ball.GetComponentInChildren<SphereCollider>();
        // Each net's sphere collider list is replaced with just the ball's collider, so the cloth
        // reacts to the ball.
        HomeNet.sphereColliders = new ClothSphereColliderPair[] { new ClothSphereColliderPair(ballCollider) };
        AwayNet.sphereColliders = new ClothSphereColliderPair[] { new ClothSphereColliderPair(ballCollider) };
    }

    private void CreateLocalPlayers()
    {
        var homePlayer = (Player)null;
        var awayPlayer = (Player)null;

        // Allocates slots for two teams. In multiplayer only slots below CurPlayerCount are built
        // here, and the rest stay null.
        var arrPlayersSize = GlobalPlayerInfo.Instance.CurTeamSize*2;
        Players = new Player[arrPlayersSize];

       
        for (var i = 0; i < GlobalPlayerInfo.Instance.CurTeamSize*2; i++)
        {
            // assert:: build local player
            var isCurPlayer = i < GlobalPlayerInfo.Instance.CurPlayerCount;
            var isLocal = !isMultiplayer || isCurPlayer;
            if (isLocal)
            {
                // init team and position
                var team = i == 0 ?  GlobalPlayerInfo.Instance.CurrentPlayer : GlobalPlayerInfo.Instance.CurrentOpponent;
                // The first CurTeamSize slots go to HOMEBASKET and the rest to AWAYBASKET.
                var basket = i < GlobalPlayerInfo.Instance.CurTeamSize ? GameLogic.HOMEBASKET : GameLogic.AWAYBASKET;
                // Spacing is 55 times (floor(i/2)+1), negative on the home side. With team size 1,
                // slot 0 gets -55 and slot 1 gets +55. With team size 2, slots 0 and 1 both get
                // -55, and slots 2 and 3 both get +110.
                var xMod = 55f * (Mathf.Floor(i / (float)2) + 1f) * (basket == GameLogic.HOMEBASKET ? -1 : 1);
                var basketSpot = new Vector3(xMod, -24f, basket == GameLogic.HOMEBASKET ? 0 : 5);
                // Away players are turned 180 degrees about Y to face the other way.
                var rot = basket == GameLogic.HOMEBASKET ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 180, 0);
           
                // create local player in unity or photonNetwork
                var playerObj = (GameObject)null;
                if (isMultiplayer)
                {
                    // assert PhotonNet.Instantiate returns the same PlayerPrefab that created it
                    playerObj = PhotonNetwork.Instantiate(PlayerPrefabName, Vector3.zero, Quaternion.identity, 0);
                }
                else
                {
                    // The offline copy has its PhotonView stripped, the same as the offline ball.
                    playerObj = Instantiate(PlayerPrefab) as GameObject;
                    DestroyObject(playerObj.GetComponent<PhotonView>());
                }

                // init player
                var newPlayer = playerObj.GetComponent<Player>();
                // Init receives a 1-based player number, whether this slot is the current player's
                // own, and the team chosen above.
                newPlayer.Init((i + 1), basket, isCurPlayer, team, isMultiplayer);
                newPlayer.Basket = basket;
                newPlayer.transform.position = new Vector3(xMod, -24f, basket == GameLogic.HOMEBASKET ? 0 : 5);
                newPlayer.transform.rotation = rot;
                var playerPauseObj = playerObj.GetComponent<Pausable2DObject>();
                PausableObjects.Add(playerPauseObj);

                // Each player starts in its jump-ball pose, and its pausable component is already
                // registered for the PRE_JUMP_BALL freeze.
                newPlayer.ResetToJump();

                // stamp local player into localPlayers array
                Players[i] = newPlayer;

                //Player 1 = home basket
                if (basket == GameLogic.HOMEBASKET)
                {
                    homePlayer = newPlayer;
                  
                    //Initialize the player arrow position
                    Player1Shadow.Ball = newPlayer.transform;
                }
                else
                {
                    awayPlayer = newPlayer;
                 
                    //Initialize the player arrow position
                    Player2Shadow.Ball = newPlayer.transform;
                }
            }
        }

        // Players are linked as opponents only when both a home and an away player were built
        // here. With larger teams, the last one built on each side is used.
        if (homePlayer != null && awayPlayer != null)
        {
            homePlayer.MyOpponent = awayPlayer;
            awayPlayer.MyOpponent = homePlayer;
        }
    }

    #endregion

    

    private void CheckHoopsFit()
    {
        if (Camera.main.aspect <= 1.5f)
        {
             
        }
    }

    #region Connection

    // only called on Multiplayer
    private void OnDisconnectedPlayer(PhotonPlayer player)
    {
        // Only a remote player's disconnect ends the match, sending this client back to the
        // multiplayer scene.
        if (!player.isLocal)
        {
             
            Application.LoadLevel("10Multiplayer");
        }

    }

    void OnDestroy()
    {
        // Clears the singleton so nothing reaches this match through it after the scene is gone.
        Instance = null;
        GameEvents.Instance.Destroy();
    }

    #endregion

    void Awake()
    {
        Instance = this;

        // Awake assigns the singleton before Start, so other components can reach it early.
        Fader.Instance.FadeOut(1f);
    }

    

    #region Courts

    private void ChooseACourt()
    {
        if (CourtOptions != null)
        {
            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be picked. With an empty array, index 0 is out of range.
            var i = UnityEngine.Random.Range(0, CourtOptions.Length);
            ThisCourt = CourtOptions[i];

            if (ThisCourt != null)
            {
                ThisCourt.Init();
            }
        }
    }

    #endregion

    public Rim GetRim(int basket)
    {
        // Any value other than AWAYBASKET maps to the home rim.
        return basket == GameLogic.AWAYBASKET ? AwayRim : HomeRim;
    }

    public GameObject GetOpponentHoop(int playersOwnBasket)
    {
        // Any value other than AWAYBASKET returns the away hoop.
        return playersOwnBasket == GameLogic.AWAYBASKET ? HomeHoop : AwayHoop;
    }

    public void SetState(GameState newState)
    {
        // Setting the current state again does nothing and raises no event.
        if (State != newState)
        {
            var prevState = State;
            State = newState;

            switch (newState)
            {
                case GameState.GAME_INIT:
                    // Reached both at kick-off and after overtime; the players and their cards are
                    // loaded at kick-off only.
                    InitTimer();
                    if (!IsOvertime)
                        InitPlayers();
                    if (CrowdSound.Instance != null)
                    {
                        CrowdSound.Instance.CheerHappy();
                    }

                    // After this nested call, State is already PRE_JUMP_BALL. The event raised at
                    // the end of this call therefore reports NewState PRE_JUMP_BALL, with the
                    // state before GAME_INIT as PrevState.
                    SetState(GameState.PRE_JUMP_BALL);
                    // Since State is already PRE_JUMP_BALL, this delayed call changes anything
                    // only if the state has moved on within 1.5 seconds.
                    StartCoroutine(DelayedReset());
                    break;

                case GameState.PRE_JUMP_BALL:
                    if (Player1 != null)
                    {
                        Player1.ResetToJump();
                    }

                    if (Player2 != null)
                    {
                        Player2.ResetToJump();
                    }

                    // The ball is reset only if it is active and enabled.
                    if (Ball.isActiveAndEnabled)
                    {
                        Ball.ResetToJump();
                    }

                    // Passes forceCurState true to every pausable object. This pause is released
                    // in Update once the jump ball starts falling.
                    Instance.PausePhysics("SetState PRE_JUMP", true);

                    PreJumpDelay = UnityEngine.Random.Range(2f, 5f);
                    // The whistle sounds one second before the toss. For example, a delay of 3.4
                    // whistles at 2.4.
                    Invoke("PlayWhistle", PreJumpDelay - 1f);
                    
                    break;
                case GameState.JUMP_BALL_TOSS:
                    (Ball.GetComponent<Pausable2DObject>()).UnpausePhysics();
                    SetBallInPlay(true);
                    // Moves straight on to JUMP_BALL_IN_AIR, so both events from this call report
                    // NewState JUMP_BALL_IN_AIR.
                    SetState(GameState.JUMP_BALL_IN_AIR);
                    break;
                case GameState.JUMP_BALL_IN_AIR:
                    break;
                case GameState.BALL_IN_PLAY_NOT_TOUCHED:
                    break;
               
                case GameState.BALL_THROUGH_BASKET:
                    SetBallInPlay(false);

                    var textBasket = 0;
                    var ballPos = Instance.Ball.transform.position;
                    // The value passed is 2 when the ball is right of centre and 0 otherwise.
                    textBasket = ballPos.x > 0 ? 2 : 0;
                    DoEventNotification("Score!!", textBasket);

                    // Returns to PRE_JUMP_BALL after 1.5 seconds for the next jump ball.
                    StartCoroutine(DelayedReset());
                    break;
               
                //Raise the first alert for Overtime start.
                case GameState.OVERTIME:
                    // The flag is set before the nested GAME_INIT, so that init uses the half
                    // clock and skips InitPlayers. The return skips raising an OVERTIME event, so
                    // listeners only see the events from the nested calls.
                    IsOvertime = true;

                    SetState(GameState.GAME_INIT);
                    return; //Raise a DIFFERENT event
            }

            GameEvents.Instance.Raise(new GameStateChangedEvent { PrevState = prevState, NewState = State });
        }
    }

    void PlayWhistle()
    {
        GameSounds.Instance.Play("whistle");
    }

    void Update()
    {
        #region OnEscapeKeyUp

        // Escape works in steps: it closes the quit confirmation back to the pause menu, then
        // closes the pause menu, or opens the pause menu when nothing is paused.
        if (Input.GetKeyUp(KeyCode.Escape) || bEscapeKeyPressed)
        {
            bEscapeKeyPressed = false;
            if (ConfirmQuitMenu.activeSelf)
            {
                CancelQuit();
            }
            else if (PauseMenu.activeSelf)
            {
                ContinueFromPauseMenu();
            }
            else if (!IsGamePaused)
            {
                ShowPauseMenu();
            }
        }
        #endregion

        switch (State)
        {    
            case GameState.PRE_JUMP_BALL:
                if (!Instance.IsGamePaused)
                {
                    // Uses scaled frame time, so a changed Time.timeScale changes how long the
                    // wait lasts.
                    PreJumpDelay -= Time.deltaTime;

                    if (PreJumpDelay <= 0)
                    {
                        SetState(GameState.JUMP_BALL_TOSS);
                    }
                }
                break;
            case GameState.JUMP_BALL_IN_AIR:
                // Only advance state after ball has started to come down
                if (Ball.GetComponent<Rigidbody2D>().velocity.y < 0)
                {
                    // Releases the pause taken on entering PRE_JUMP_BALL, which frees the players
                    // to move.
                    UnPausePhysics("Ball Coming Down");
                    SetState(GameState.BALL_IN_PLAY_NOT_TOUCHED);
                }
                break;
            case GameState.BALL_IN_PLAY_NOT_TOUCHED:
               
                break;
               
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus opens the pause menu through the Escape path, except while the results
        // screen is showing.
        if (!focusStatus && !Results.isActiveAndEnabled)
        {
            bEscapeKeyPressed = true;
        }
    }

    public void OnPauseClick()
    {
        bEscapeKeyPressed = true;
    }

    #region BallInPlay

    public void SetBallInPlay(bool inPlay)
    {
        // An event is raised only when the value actually changes.
        if (BallIsInPlay != inPlay)
        {
            BallIsInPlay = inPlay;

            GameEvents.Instance.Raise(new BallInPlayEvent { IsInPlay = inPlay });
        }
    }

    #endregion
     
    #region BasketMade

    private void GameEvents_OnBasketMade(BasketMadeEvent e)
    {
        // A basket into HOMEBASKET scores for the away side. Every basket is worth 2.
        if (e.Basket == GameLogic.HOMEBASKET)
        {
            AwayScore.Value += 2;
        }
        else
        {
            HomeScore.Value += 2;
        }
        // Entering BALL_THROUGH_BASKET takes the ball out of play and schedules the next jump
        // ball.
        SetState(GameState.BALL_THROUGH_BASKET);
    }

    IEnumerator DelayedReset()
    {
        yield return new WaitForSeconds(1.5f);
        SetState(GameState.PRE_JUMP_BALL);
    }
#endregion

#region Popups

    public void DoCameraShake()
    {
        cameraShake.Shake();
    }

    public void DoCameraShake(Thinksquirrel.Utilities.CameraShake.ShakeType shakeType, int numShakes, Vector3 vShakeAmount, Vector3 vRotationAmount, float fDistance, float fSpeed, float fDecay, float fUIShakeModifier, bool bMultiplyByTimeScale)
    {
        cameraShake.Shake(shakeType, numShakes, vShakeAmount, vRotationAmount, fDistance, fSpeed, fDecay, fUIShakeModifier, bMultiplyByTimeScale);
    }

#endregion

#region Pause&Quit

    public void ShowPauseMenu()
    {
        PauseGame();
        PauseMenu.SetActive(true);        
    }

    public void ContinueFromPauseMenu()
    {
        GameSounds.Instance.Play("clickSmall");
        UnPauseGame();
        PauseMenu.SetActive(false);
    }

    public void QuitFromPauseMenu()
    {
        GameSounds.Instance.Play("clickBig");
        PauseMenu.SetActive(false);
        ConfirmQuitMenu.SetActive(true);
    }

    public void ConfirmQuit()
    {
        GameSounds.Instance.Play("clickBig");
        ConfirmQuitMenu.SetActive(false);
        // The reported value is the home-minus-away margin; for example, 10 to 14 gives -4.
        int netPts = Instance.HomeScore.Value - Instance.AwayScore.Value;
        // Analytics failures are discarded so the quit always continues.
        try { Analytics.gua.sendEventHit("Game","Quit",GlobalPlayerInfo.Instance.CurrentOpponent, netPts);} catch (System.Exception) { }  
        // Leaves the scene the same way as the post-game Continue button.
        OnPostGameMenuContinue();
    }

    public void CancelQuit()
    {
        GameSounds.Instance.Play("clickSmall");
        ConfirmQuitMenu.SetActive(false);
        PauseMenu.SetActive(true);
    }

    /// <summary>
    /// Stores the negation of IsRunning at pause time. If the clock was running, resuming calls
    /// PauseTimer(false) and restarts it; if it was stopped, resuming keeps it stopped.
    /// </summary>
    private bool timerStatusWhenPaused;

    public void PauseGame()
    {
        gamePauseCount++;

        // Pauses nest. Only the first one stops music, physics and the clock, for example when the
        // pause menu opens during another pause.
        if (gamePauseCount == 1)
        {
            GlobalContent.Instance.SetMusicEnabled(false);
            PausePhysics("PauseGame");
            timerStatusWhenPaused = !GameTime.Instance.IsRunning;
            PauseTimer(true);
        }

    }

    public void UnPauseGame()
    {
        gamePauseCount--;
        // Clamped at zero, so extra unpauses cannot leave the counter negative.
        gamePauseCount = Mathf.Max(gamePauseCount, 0);

        // Resumes only when the counter is back at zero, restoring music, physics and the earlier
        // clock state.
        if (gamePauseCount <= 0)
        {
            GlobalContent.Instance.SetMusicEnabled(true);
            UnPausePhysics("UnPauseGame");
            PauseTimer(timerStatusWhenPaused);
            gamePauseCount = 0;
        }
    }

    public void PausePhysics(string desc)
    {
        PausePhysics(desc, false);
    }

    public void PausePhysics(string desc, bool forceCurState)
    {
        // Unlike the game counter, every call re-pauses all registered objects and both players'
        // animations.
        physicsPauseCount++;

        foreach (Pausable2DObject po in PausableObjects)
        {
            po.PausePhysics(forceCurState);
        }

        //Freeze game animations
        if (Instance.Player1 != null)
            Instance.Player1.PauseAnimations();

        if (Instance.Player2 != null)
            Instance.Player2.PauseAnimations();

    }

    public void UnPausePhysics(string desc)
    {
        physicsPauseCount--;

        foreach (Pausable2DObject po in PausableObjects)
        {
            po.UnpausePhysics();
        }

        if (Instance.Player1 != null)
            Instance.Player1.UnpauseAnimations();

        if (Instance.Player2 != null)
            Instance.Player2.UnpauseAnimations();

        // The counter is forced to zero, so a single unpause lifts all stacked physics pauses.
        physicsPauseCount = 0;
    }

#endregion

#region PlayerInit

    void InitPlayers()
    {
        // Each player loads inside its own try block, so a failure for Player1 still lets Player2
        // load. Exceptions are discarded.
        try
        {
            Player1.Load(GlobalPlayerInfo.Instance.CurrentPlayer);
            Player1.Basket = GameLogic.HOMEBASKET;
            Player1BurnCards.PlayerBasket = Player1.Basket;

            //Load burn cards for Player 1
            foreach (int index in GlobalPlayerInfo.Instance.CurrentCards)
            {
                // Stored card indexes outside MyCards, including -1, are skipped.
                if (index > -1 && index < GlobalPlayerInfo.Instance.MyCards.Count)
                {
                    BurnCard bc = GlobalPlayerInfo.Instance.MyCards[index];
                    Player1.AddCard(bc);
                }
            }
        }
        catch (System.Exception) { }
        try
        {
            //Load player2 (AI or Multiplayer)
            if (Player2 != null)
            {
                Player2.Load(GlobalPlayerInfo.Instance.CurrentOpponent);
                Player2.Basket = GameLogic.AWAYBASKET;
                Player2BurnCards.PlayerBasket = Player2.Basket;

                foreach (BurnCard bc in GlobalPlayerInfo.Instance.OpponentCards)
                {
                    // Null entries in the opponent's card list are skipped.
                    if (bc != null)
                    {
                        Player2.AddCard(bc);
                    }
                }
            }
        }
        catch (System.Exception) { }
    }

    public Player GetPlayer(int playerBasket)
    {
        // Any basket value that does not equal Player1's returns Player2. The two methods below
        // choose their results the same way.
        return playerBasket == Player1.Basket ? Player1 : Player2;
    }

    public Player GetPlayerOpponent(int playerBasket)
    {
        return playerBasket == Player1.Basket ? Player2 : Player1;
    }

    public BurnCardPanel GetBurnCardPanel(int playerBasket)
    {
        return playerBasket == Player1.Basket ? Player1BurnCards : Player2BurnCards;
    }

#endregion

#region Timers

    void InitTimer()
    {
        if (GameTime.Instance != null)
        {
            // The regulation length is used at kick-off, and half of it is used after overtime is
            // set.
            GameTime.Instance.Init(!IsOvertime ? QuarterLength : QuarterLength / 2);
            // These listeners are added every time GAME_INIT runs, including at overtime.
            GameEvents.Instance.AddListener<PeriodFullyOverEvent>(OnPeriodFullyOver);
            GameEvents.Instance.AddListener<GameClockExpiredEvent>(OnGameClockExpired);
            // The clock starts stopped; GAME_INIT does not start it.
            PauseTimer(true);
            ShowGameControls(true);
        }
    }

    private void OnGameClockExpired(GameClockExpiredEvent e)
    {
        ShowGameControls(false);
    }

    private void OnPeriodFullyOver(PeriodFullyOverEvent e)
    {
        SetBallInPlay(false);
        // The callback runs once the big "TIME'S UP" text finishes.
        EventNotification.DoBigText("TIME'S UP", AfterTimesUpText);
    }

    private void AfterTimesUpText()
    {
        var scoreHome = Instance.HomeScore.Value;
        var scoreAway = Instance.AwayScore.Value;
        
        // A tie shows "OVERTIME" and then enters OVERTIME, which restarts GAME_INIT with the
        // shorter clock.
        if (scoreHome == scoreAway)
        {
            //RESULTS: tie game, so start overtime
            EventNotification.DoBigText("OVERTIME", AfterOvertimeText);
        }
        else
        {
            // Only a home win adds a career win. The results panel is shown for any non-tied
            // result.
            if (scoreHome > scoreAway)
            {
                GlobalPlayerInfo.Instance.CareerWins += 1;
                GlobalPlayerInfo.Instance.Save();
            }   
            //RESULTS: onto results screen
            Results.gameObject.SetActive(true);

            if (isTournament)
            {
                // Tournament scores are stored from the tournament's home side. When the current
                // player is not that side, the scene's home and away scores are swapped.
                if (GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.PlayerHome == GlobalPlayerInfo.Instance.CurrentPlayer)
                {
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.HomeScore = scoreHome;
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.AwayScore = scoreAway;
                }
                else
                {
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.HomeScore = scoreAway;
                    GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress.AwayScore = scoreHome;
                }

                GlobalPlayerInfo.Instance.Save();
            }
        }
    }

    void ShowTopBar()
    {
        TheTopBar.gameObject.SetActive(true);
    }

    void AfterOvertimeText()
    {
        //Start game
        SetState(GameState.OVERTIME);
    }

    public void PauseTimer(bool bPause)
    {
        if (bPause)
        {
            GameTime.Instance.Stop();
        }
        else
        {
            GameTime.Instance.Start();
        }
    }

    public void ShowGameControls(bool bShow)
    {
    }

#endregion

#region EventNotification

    void DisableEventNotification()
    {
        EventNotification.gameObject.SetActive(false);
    }

    public void DoEventNotification(string eventName, int pts)
    {
        EventNotification.gameObject.SetActive(true);
        EventNotification.DoEventNotification(eventName, pts, DisableEventNotification);
    }

    void DisableBonusNotification()
    {
        BonusNotification.gameObject.SetActive(false);
    }

    public void DoBonusNotification(string eventName, int pts)
    {
        BonusNotification.gameObject.SetActive(true);
        BonusNotification.DoBonusNotification(eventName, pts, DisableBonusNotification);
    }

#endregion

#region Controls

    public void OnLeftButtonDown()
    {
        Player1.OnLeftButtonDown();
    }

    public void OnLeftButtonUp()
    {
        Player1.OnLeftButtonUp();
    }

    public void OnRightButtonDown()
    {
        Player1.OnRightButtonDown();
    }

    public void OnRightButtonUp()
    {
        Player1.OnRightButtonUp();
    }

    public void OnJumpButtonDown()
    {
        Player1.OnJumpButtonDown();
    }

    public void OnJumpButtonUp()
    {
        Player1.OnJumpButtonUp();
    }

#endregion

#region Results_Screen
   
    public void OnResultsContinue()
    {
        GameSounds.Instance.Play("clickBig");
        // The results panel animates out, and the post-game menu follows one second later.
        Results.GetComponent<Animator>().Play("ResultsPopOut");
        TapToContinue.SetActive(false);
        Invoke("ShowPostGameMenu", 1f);
    }

    public void OnFreeGiftButton()
    {
        GlobalContent.Instance.ShowBannerAd(true);
        // The free spin is flagged before loading the prize-wheel scene.
        GlobalPlayerInfo.Instance.SpinIsFree = true;

        UIUtil.FadeToLevel("6PrizeWheel");
    }

    public void OnPostGameMenuContinue()
    {

        GameSounds.Instance.Play("clickBig");
        GlobalContent.Instance.ShowBannerAd(true);

        // Multiplayer GameOver
        if (GlobalPlayerInfo.Instance.CurrentGameMode == "Multiplayer")
        {
            UIUtil.FadeToLevel("10Multiplayer");
        }
        else
        {
            if (isTournament)
            {
                UIUtil.FadeToLevel("3Tournament");
            }
            else
            {
                UIUtil.FadeToLevel("4VSScreen");
            }
        }
    }

#endregion

    void ShowPostGameMenu()
    {
        try
        {
            // Stats are reported with null callbacks, and any exception is discarded so the menu
            // still appears.
            PlayFabLeaderboards.ReportPostGameStats(HomeScore.Value, AwayScore.Value, Player1.GetPlayerName(), Player2.GetPlayerName(), null, null);
        }
        catch (System.Exception) { }
        Results.HideTapToContinue();
        
        this.EarnPanel.SetActive(true);
        FreeGiftPanel.SetActive(true);

        // These objects are found by fixed child names; the gift button sits under the gift text
        // object.
        var text = FreeGiftPanel.transform.FindChild("FreeGiftText").GetComponent<TextMeshProUGUI>();

        var btn = text.transform.FindChild("FreeGiftButton").GetComponent<UnityEngine.UI.Button>();

        var frText = FreeGiftPanel.transform.FindChild("FreeGiftInText").GetComponent<TextMeshProUGUI>();

        // A home win lowers the count of wins still needed for a free gift.
        if (HomeScore.Value > AwayScore.Value)
        {
             GlobalPlayerInfo.Instance.WinsToFreeGift = GlobalPlayerInfo.Instance.WinsToFreeGift - 1;
             GlobalPlayerInfo.Instance.Save();
        }

        // When the count reaches zero, the gift button stays visible. A new target of 1 to 3 wins
        // is drawn, because the integer Random.Range excludes 4.
        if (GlobalPlayerInfo.Instance.WinsToFreeGift <= 0)
        {
            frText.gameObject.SetActive(false);
            GlobalPlayerInfo.Instance.CurWinsRequired = UnityEngine.Random.Range(1, 4);
            GlobalPlayerInfo.Instance.WinsToFreeGift = GlobalPlayerInfo.Instance.CurWinsRequired;
            GlobalPlayerInfo.Instance.Save();
        }
        else
        {
            // Otherwise the button and gift text are hidden, and the remaining win count is shown
            // instead.
            btn.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
            frText.text = string.Format("FREE GIFT IN {0} WINS", GlobalPlayerInfo.Instance.WinsToFreeGift);
        }

        ContinuePanel.SetActive(true);
    }

    void reportScoreCallback(bool succeeded, string errorMessage)
    {
        if (!succeeded)
        {
             
        }
    }
}
