/*
 * Controls one basketball player character in a Unity 2D game. It loads the player's attributes by
 * name, turns input into running, jumping, dunking and pushing on each frame, and reacts to
 * animation triggers, landings and burn-card events. Load fills the CharacterAttribute fields and
 * the current levels, whose setters rescale the body and retune run speed. Start hooks event
 * listeners and derives the hoop targets and the maximum dunk distance from Basket. Update checks
 * GameLogic.Instance state and hands off to OnUpdateDuringGameplay, which reads PlayerInput and
 * calls Move, DoJump and DoDunk. Many checks ask which BoneAnimation clip is playing, so clip
 * names act as shared state.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using SmoothMoves;

public class Player : MonoBehaviour
{
	[SerializeField]
	private string PlayerName;
	[SerializeField]
	private int MyPlayerID;
	[SerializeField]
    public int MyTeamID;                        // 1 = offense, 2 = defense

	// Intrinsic attributes, mix of Defs and Infos
	public CharacterAttribute Speed;
	public CharacterAttribute Jump;
	public CharacterAttribute Shoot;
	public CharacterAttribute Special;
	public CharacterAttribute Clutch;
    public CharacterAttribute ThinkSpeed;
	public CharacterAttribute Pushiness;
	public CharacterAttribute Dunkiness;

	/// <summary>
	/// Scales down the shot chance in UseAutoAim through the factor (1 - GameEqualizerPct). At
	/// 0.25, a raw chance of 0.8 becomes 0.6.
	/// </summary>
	public float GameEqualizerPct;

	private PlayerInput		_pinput;

	public CharacterAttribute Range;
	public CharacterAttribute Height;

	public PlayerMotionBlur		RunBlur;
	public Player				MyOpponent;

	/// <summary>
	/// Set by GetPushed. Cleared by UnStun, either through the one-second Invoke or once the body
	/// has come to rest during gameplay. While it is true, CanMove returns false.
	/// </summary>
	private bool			isStunned;
	public bool				IsDunking;

	/// <summary>
	/// Used in two ways: as the delay in seconds before DoDunk after a dunk input, and as the
	/// smallest angle error that GetFinalShotAngle will correct.
	/// </summary>
	private const float		SHOTISOFFDELTA = 0.1f;
	/// <summary>
	/// Half-width of the random spread added to the perfect angle when a shot is corrected, giving
	/// a result within perfectAngle ± 0.025.
	/// </summary>
	private const float		MAXVARIANCE		= 0.025f;
	/// <summary>
	/// Computed in Start from the rim spacing and DunkLevelPct. IsWithinDunkDistance compares
	/// against it to decide whether a mid-air press becomes a dunk.
	/// </summary>
	private float			maxDunkDist;

	/// <summary>
	/// DunkForceMin and DunkForceVar are passed to CalcAimVelocity when DoDunk launches the player
	/// toward the hoop.
	/// </summary>
	public float DunkForceMin = 300;
	public float DunkForceVar = 400;

	/// <summary>
	/// Window in seconds, counted from fJumpStartTime, in which a second jump press (after a
	/// release) can turn the jump into a dunk.
	/// </summary>
	private float			dunkTimeout		= 0.4f;

	private float			_currentHeightLevel;
	public float JumpHorzVelocityOverride;

    private float _currentSpeedLevel;
    private float _currentJumpLevel;

	/// <summary>
	/// Only the starting value. OnSpeedChanged reassigns it to 50 + pctSpeed * 150, so speed level
	/// 10 gives 200 and level 0 gives 50.
	/// </summary>
	private float		MIN_SPEED = 150f;
	/// <summary>
	/// Horizontal speed cap applied only while airborne, keeping the sign of the velocity.
	/// </summary>
	private float		MAX_SPEED_IN_AIR = 200f;

	public float DunkLevelPct
	{ 
		// The plain mean of three level fractions. For example, 0.6, 0.9 and 0.3 give 0.6. It sets
		// maxDunkDist and the dunk-assist chance in CalcDunkAssist.
		get { return (Shoot.LevelPct + Jump.LevelPct + Height.LevelPct) / 3f; }

	}

	public bool IsUserControlled
	{ get; set; }

    // Do these here and not in PlayerInfo class because easier while testing 
    private float PushDistMin { get { return this.Pushiness.LevelPct * -25; } }
    /// <summary>
    /// CheckPush accepts an opponent whose facing-signed distance lies between PushDistMin and
    /// PushDistMax. The negative minimum lets a slightly-behind opponent count. At
    /// Pushiness.LevelPct 0.5 the window is -12.5 to 55.
    /// </summary>
    private float PushDistMax { get { return this.Pushiness.LevelPct * 110; } }
    /// <summary>
    /// Horizontal velocity given to a pushed opponent. A Pushiness.Value of 0.3 gives 200 + 300 =
    /// 500.
    /// </summary>
    private float PushStrength { get { return 200 + this.Pushiness.Value * 1000; } }
    /// <summary>
    /// Lazily cached, like PlayerInput below but with its own field. Used only by the
    /// button-forwarding methods at the end.
    /// </summary>
    private PlayerInput PInput { get { if (_pinput == null) { _pinput = GetComponent<PlayerInput>(); } return _pinput; } }

    public bool IsStunned { get { return isStunned; } }

    /// <summary>
    /// Magnitude of the ball velocity set by DoDunkThrow along the direction to vIdealDunkTarget.
    /// </summary>
    public float DunkStrength = 20000;

	private Collider2D		_theCollider;
	private Rigidbody2D		_theRigidBody;
	private Transform		_handBone;
	private BoneAnimation	_animations;
	private	PlayerDefinition _playerDef;
	private PlayerInput _playerInput;
	private PlayerInfoComponent _playerInfo;
	private PlayerFace	_playerFace;
	private SpecialPower _thisSpecialPower;
	private HeadCollider	_headCollider;
	private Vector3			_headColliderPos;

	public Transform	TopOfHead;

	/// <summary>
	/// Vector3.zero here means "not yet recorded". ResetToJump records the current pose on its
	/// first call while this is still zero.
	/// </summary>
	public Vector3		StartPosition;
	public Quaternion	StartRotation;

	[HideInInspector]
	public bool		IsLoaded;

	GroundChecker	_groundChecker;

	/// <summary>
	/// Holds names and original speeds of the clips frozen by PauseAnimations, so UnpauseAnimations
	/// can restore each one. It is emptied after restoring.
	/// </summary>
	List<AnimSpeed> PausedClips = new List<AnimSpeed>();

	/// <summary>
	/// The three hoop points below are filled in Start from scene objects picked by Basket.
	/// </summary>
	Vector2		vMyHoopTarget;
	Vector2		vIdealDunkRelease;
	Vector2		vIdealDunkTarget;
	float		lastAnimTime;

	/// <summary>
	/// Reset at the start of each gameplay update and set by Move. When it stays false, the braking
	/// and standing logic near the end of OnUpdateDuringGameplay runs.
	/// </summary>
	bool		bMovingThisFrame;

	/// <summary>
	/// Becomes true once the jump key is seen released while rising. A dunk press in mid-air is
	/// accepted only after that release.
	/// </summary>
	bool		bJumpKeyUp;
	float		fJumpStartTime;

    /// <summary>
    /// Each of these level setters calls its On*Changed handler, so assigning a level updates
    /// scale, run-clip speed and MIN_SPEED immediately.
    /// </summary>
    public float CurrentHeightLevel
    {
        get { return _currentHeightLevel; }
        set
        {
            _currentHeightLevel = value;
            OnHeightChanged();
        }
    }

    public float CurrentSpeedLevel
    {
        get { return _currentSpeedLevel; }
        set
        {
            _currentSpeedLevel = value;
            OnSpeedChanged();
        }
    }

    public float CurrentJumpLevel
    {
        get { return _currentJumpLevel; }
        set
        {
            _currentJumpLevel = value;
            OnJumpChanged();
        }
    }

    /// <summary>
    /// Side identifier compared with GameLogic.HOMEBASKET and GameLogic.AWAYBASKET. It selects hoop
    /// targets, the burn-card panel and the score direction.
    /// </summary>
    public int Basket
    { get; set; }

    public BurnCard[] BurnCards
    {
        // Looked up anew on each access from the panel for this Basket, so it reflects that
        // panel's current cards.
        get { return GameLogic.Instance.GetBurnCardPanel(Basket).Cards; }
    }

    public Collider2D TheCollider
    {
        get
        {
            // Cached getters like this one retry GetComponent while their field is null, so a
            // component added later is found on the next access.
            if (_theCollider == null) { _theCollider = GetComponent<Collider2D>() as Collider2D; }
            return _theCollider;
        }
    }

    public Rigidbody2D TheRigidBody
    {
        get
        {
            if (_theRigidBody == null) _theRigidBody = GetComponent<Rigidbody2D>() as Rigidbody2D;
            return _theRigidBody;
        }
    }

    public Transform HandBone
    {
        get
        {
            // The ball is attached to and released from this transform during dunks and landings.
            if (_handBone == null)
                _handBone = this.BoneAnimations.GetBoneTransform("Left Hand");
            return _handBone;
        }
    }

    public BoneAnimation BoneAnimations
    {
        get
        {
            if (_animations == null)
                _animations = transform.FindChild("Bone Animation").GetComponent<BoneAnimation>();
            return _animations;
        }
    }

    private PlayerDefinition Def // Cached
    {
        get
        {
            if (this._playerDef == null)
            {
                this._playerDef = this.gameObject.GetComponent<PlayerDefinition>() as PlayerDefinition;
            }
            return this._playerDef;
        }
    }

    private PlayerInput PlayerInput // Cached
    {
        get
        {
            if (this._playerInput == null)
            {
                this._playerInput = this.gameObject.GetComponent<PlayerInput>() as PlayerInput;
            }
            return this._playerInput;
        }
    }

    private PlayerInfoComponent ThisPlayerInfo // Cached
    {
        get
        {
            if (this._playerInfo == null)
            {
                this._playerInfo = this.gameObject.GetComponent<PlayerInfoComponent>() as PlayerInfoComponent;
            }
            return this._playerInfo;
        }
    }

    private PlayerFace ThisPlayerFace // Cached
    {
        get
        {
            if (this._playerFace == null)
            {
                this._playerFace = this.gameObject.GetComponent<PlayerFace>() as PlayerFace;
            }
            return this._playerFace;
        }
    }

    private SpecialPower ThisSpecialPower
    {
        get
        {
            if (this._thisSpecialPower == null)
            {
                this._thisSpecialPower = this.gameObject.GetComponent<SpecialPower>() as SpecialPower;
            }
            return this._thisSpecialPower;
        }
    }

    public HeadCollider ThisHeadCollider // Cached
    {
        get
        {
            if (this._headCollider == null)
            {
                // Needs TopOfHead assigned. The HeadCollider is looked up on its parent, not on
                // this object.
                Transform p = TopOfHead.parent;
                this._headCollider = p.GetComponent<HeadCollider>() as HeadCollider;
            }
            return this._headCollider;
        }
    }
    public Vector3 CenterOfHead { get { return this._headColliderPos; } }

    /// <summary>
    /// These accessors return 0 while an attribute is null, such as before Load has run.
    /// </summary>
    public float SpeedAttributeValue { get { return this.Speed != null ? this.Speed.Value : 0; } }
    public float SpeedAttributePct { get { return this.Speed != null ? this.Speed.LevelPct : 0; } }
    public float JumpAttributeValue { get { return this.Jump != null ? this.Jump.Value : 0; } }
    public float JumpAttributePct { get { return this.Jump != null ? this.Jump.LevelPct : 0; } }
    public float ShootAttributeValue { get { return this.Shoot != null ? this.Shoot.Value : 0; } }
    public float SpecialAttributeValue { get { return this.Special != null ? this.Special.Value : 0; } }
    public float RangeAttributeValue { get { return this.Range != null ? this.Range.Value : 0; } }
    public float HeightAttributeValue { get { return this.Height != null ? this.Height.Value : 0; } }
    public float ClutchAttributeValue { get { return this.Clutch != null ? this.Clutch.Value : 0; } }
    /// <summary>
    /// Null gives 0.4. A Value of 0.1 gives 0.3.
    /// </summary>
    public float ThinkSpeedAttributeValue { get { return this.ThinkSpeed != null ? (0.4f - this.ThinkSpeed.Value) : 0.4f; } } // in reverse orger to slower value = quicker AI
    public float PushinessAttributeValue { get { return this.Pushiness != null ? this.Pushiness.Value : 0; } }
    public float DunkinessAttributeValue { get { return this.Dunkiness != null ? this.Dunkiness.Value : 0; } }

    public string GetPlayerName()
    {
        return PlayerName;
    }

    public bool IsGrounded
    {
        // Depends on _groundChecker, which Start assigns. Before that, the access fails.
        get { return _groundChecker.IsGrounded; }
    }

    public bool IsJumping
    { get { return this.BoneAnimations.IsPlaying("Jumping"); } }

    public bool IsPushing
    { get { return this.BoneAnimations.IsPlaying("Pushing"); } }

    public bool IsFacingTargetHoop
    { get { return ((((this.transform.localRotation.eulerAngles.y == 0) ? 1 : -1) == ((Basket == GameLogic.HOMEBASKET) ? 1 : -1))); } }

    void Start()
    {
        try // Try/catch so continues if runs ahead of GameLogic.Start and calls methods that use GameLogic.Instance
        {
            // Appends a random number so duplicate player objects get distinct names. If Init runs
            // after this, its name replaces this one.
            this.gameObject.name = this.gameObject.name + UnityEngine.Random.Range(3, 100000).ToString();

            GameEvents.Instance.AddListener<BurnCardBeginActivateEvent>(this.GameEvents_OnBurnCardBeginActivate);
            GameEvents.Instance.AddListener<BasketMadeEvent>(this.GameEvents_OnBasketMade);

            // The child "GroundChecker" supplies IsGrounded and the landing event that resets dunk
            // state.
            _groundChecker = transform.FindChild("GroundChecker").GetComponent<GroundChecker>();
            _groundChecker.OnLanding += new EventHandler(_groundChecker_OnLanding);

            this.BoneAnimations.RegisterUserTriggerDelegate(OnAnimUserTrigger);
            this.BoneAnimations.RegisterColliderTriggerDelegate(OnAnimCollider);


            // A home-basket player aims at the right-hand hoop markers. If a named object is
            // missing, Find returns null, and the exception lands in the catch and skips the rest
            // of Start.
            vMyHoopTarget = (Basket == GameLogic.HOMEBASKET) ? GameObject.Find("HoopRightTarget").transform.position : GameObject.Find("HoopLeftTarget").transform.position;
            vIdealDunkRelease = (Basket == GameLogic.HOMEBASKET) ? GameObject.Find("HoopRightDunkRelease").transform.position : GameObject.Find("HoopLeftDunkRelease").transform.position;
            vIdealDunkTarget = (Basket == GameLogic.HOMEBASKET) ? GameObject.Find("HoopRightDunkTarget").transform.position : GameObject.Find("HoopLeftDunkTarget").transform.position;

            // Range runs from 100 at DunkLevelPct 0 up to 60% of the rim spacing at 1. With rims
            // 1000 apart and a pct of 0.5: 100 + (600 - 100) * 0.5 = 350.
            maxDunkDist = 100f + ((GameLogic.Instance.AwayRim.transform.position.x - GameLogic.Instance.HomeRim.transform.position.x) * 0.6f - 100) * this.DunkLevelPct;

            // Need to remove one of the OpponentInput components, can't do it in editor setup because would
            // throw errors in editor in AI vs AI games, which would mean there are always errors on start
            if (GameLogic.Instance.isMultiplayer)
            {
                // Even if the player is calc'd to be an A.I. player (hence OpponentInput attached),
                // we neuter the remote opponent's A.I. so peer takes control of both players. This means remote player
                // gets own local A.I., and thus perfect info about user's actions so passing and stealing are aware
                OpponentInput ai = this.gameObject.GetComponent<OpponentInput>() as OpponentInput;
                // Destroy is deferred to the end of the frame, unlike the DestroyImmediate in
                // Init.
                if (ai != null) { GameObject.Destroy(ai); }
            }

        }
        catch (System.Exception ex)
        {
        }
    }

    public void Init(int playerID, int teamID, bool isUserControlled, string playerName, bool isMultiplayer)
    {
        // For example, player 1, user-controlled, single player gives "Player1_UserCtrl_1P".
        string goName = string.Format("Player{0}_{1}_{2}", playerID,
                            (isUserControlled) ? "UserCtrl" : "AIorRemote",
                            (isMultiplayer) ? "Multiplayer" : "1P");

        this.gameObject.name = goName;

        this.MyPlayerID = playerID;
        this.MyTeamID = teamID;
        this.PlayerName = playerName;
        this.IsUserControlled = isUserControlled;

        // The AI component is removed for user-controlled players and for any multiplayer game, at
        // once, so the jump-ball reset that follows gives the player no AI equalizer.
        if (isUserControlled == true || isMultiplayer == true)
        {
            OpponentInput ai = this.gameObject.GetComponent<OpponentInput>() as OpponentInput;
            if (ai != null) { GameObject.DestroyImmediate(ai); }
        }

        if (isUserControlled == true)
        {
            // Only user-controlled players get a PlayerInput here. Others rely on whatever input
            // component the object already has.
            PlayerInput pi = this.gameObject.AddComponent<PlayerInput>();
            pi.PlayerID = playerID;
        }
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The reader must take values in the same order they are sent: the name first, then the
        // position.
        if (stream.isWriting)
        {
            stream.SendNext(this.PlayerName);
            stream.SendNext(transform.position);
        }
        else
        {
            string s = (string)stream.ReceiveNext();
            this.transform.position = (Vector3)stream.ReceiveNext();
            MeasureIt.Set("OnPhotonSerializeView " + this.PlayerName, transform.position);
        }
    }

    
    void _groundChecker_OnLanding(object sender, EventArgs e)
    {
        // The landing clip and the queued standing clip play only during BALL_IN_PLAY. Ball
        // release and the IsDunking reset happen on every landing.
        if (GameLogic.Instance != null && GameLogic.Instance.State == GameState.BALL_IN_PLAY)
        {
            this.PlayAnimation("Landing");
            this.QueueAnimation("Standing");
        }
        // A ball still held in the hand at touchdown is let go, so a dunk cut short does not carry
        // the ball along.
        if (GameLogic.Instance.Ball.IsAttachedTo(this.HandBone))
        {
            GameLogic.Instance.Ball.AttachTo(null);
        }

        IsDunking = false;
    }

    void GameEvents_OnBurnCardBeginActivate(BurnCardBeginActivateEvent e)
    {
        // A card counts as this player's when its playerBasket equals this Basket.
        bool cardIsForMe = ((e.CardComponent.playerBasket == this.Basket));

        ThisPlayerFace.OverrideLookTarget(e.CardComponent.transform);
        FacialExpressions expr = FacialExpressions.Grin;
        if (cardIsForMe)
        {
            // About 30% of draws exceed 0.7, so the owner mostly looks shocked and sometimes
            // smiles. Others are mostly upset and sometimes unhappy.
            expr = (UnityEngine.Random.Range(0f, 1f) > 0.7f) ? FacialExpressions.Smile : FacialExpressions.Shocked;
        } else
        {
            expr = (UnityEngine.Random.Range(0f, 1f) > 0.7f) ? FacialExpressions.Unhappy : FacialExpressions.Upset;
        }
        ThisPlayerFace.OverrideExpression(expr);

        // The look and expression overrides are lifted after a random 3 to 5 seconds.
        Invoke("EndExpressionAndLookOverride", UnityEngine.Random.Range(3f, 5f));
    }

    void GameEvents_OnBasketMade(BasketMadeEvent e)
    {
    }

    void EndExpressionAndLookOverride()
    {
        ThisPlayerFace.EndExpressionOverride();
        ThisPlayerFace.ReleaseLookTargetOverride();
    }

    public void AddCard(BurnCard card)
    {
        // The card is stamped with this Basket before it goes onto the matching panel.
        card.Basket = Basket;
        GameLogic.Instance.GetBurnCardPanel(Basket).AddCard(card);
    }

    public void PlayAnimation(string animation)
    {
        // Does nothing if the clip is already playing, so per-frame calls do not restart it.
        if (!this.BoneAnimations.IsPlaying(animation))
        {
            this.BoneAnimations.Play(animation);

            if (Basket == GameLogic.AWAYBASKET)
            {
                float diff = Time.time - lastAnimTime;
                lastAnimTime = Time.time;
            }
        }

    }

    public void PauseAnimations()
    {
        // Only enabled clip states are frozen. Each one's speed is recorded before it is set to 0.
        foreach (AnimationState anim in this.BoneAnimations.GetComponent<Animation>())
        {
            if (anim.enabled)
            {
                this.PausedClips.Add(new AnimSpeed() { Name = anim.name, Speed = anim.speed });
                anim.speed = 0;
            }
        }
    }
    public void UnpauseAnimations()
    {
        foreach (AnimSpeed anim in this.PausedClips.ToList())
        {
            // Restores each recorded clip by name to the speed it had when paused.
            this.BoneAnimations.GetComponent<Animation>()[anim.Name].speed = anim.Speed;
        }

        this.PausedClips.Clear();
    }


    private void QueueAnimation(string animation)
    {
        // CompleteOthers waits for the running clips to finish before starting this one, and
        // StopAll stops the rest when it starts.
        this.BoneAnimations.PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopAll);
    }


    public void ResetToJump()
    {
        // Hacky, can't record start when players initialized because nobody's set their position

        if (StartPosition == Vector3.zero)
        {
            StartPosition = this.transform.position;
            StartRotation = this.transform.rotation;
        }

        // Puts the player back at the recorded start. OnHeightChanged then reapplies the
        // height-based scale.
        if (this.transform.position != StartPosition)
        {
            this.transform.position = StartPosition;
            this.OnHeightChanged();
        }

        if (this.transform.rotation != StartRotation)
        {
            this.transform.rotation = StartRotation;
        }

        // Zeroing velocity stops any leftover motion from carrying the player off the start spot.
        this.TheRigidBody.velocity = Vector2.zero;
        this.PlayAnimation("Jump Ball");

        OpponentInput ai = this.GetComponent<OpponentInput>() as OpponentInput;
        // Only players that still carry an OpponentInput recalculate their equalizer. Init removes
        // it for user and multiplayer players.
        if (ai != null) { ai.RecalcGameEqualizer(); }
    }

    void Update()
    {
        if (Basket == GameLogic.HOMEBASKET)
        {
            var xDiff = (Basket == GameLogic.HOMEBASKET) ? GameLogic.Instance.AwayRim.transform.position.x : GameLogic.Instance.HomeRim.transform.position.x;
            var distanceToB = Mathf.Abs(xDiff - this.transform.position.x);
        }

        // Nothing happens while physics is paused or during GAME_INIT and PRE_JUMP_BALL. Every
        // other state runs the gameplay update.
        if ((GameLogic.Instance != null) && (!GameLogic.Instance.IsPhysicsPaused))
        {
            switch (GameLogic.Instance.State)
            {
                case GameState.GAME_INIT:
                case GameState.PRE_JUMP_BALL:

                    return;

                default:
                    OnUpdateDuringGameplay();
                    break;

            }
        }
    }

    private void OnUpdateDuringGameplay()
    {
        bMovingThisFrame = false;
        // The grounded branch runs only if the player is free to move and has an input source. Its
        // checks go in order: jump, then dunk, then movement and push.
        if ((_groundChecker.IsGrounded) && CanMove() && (this.PlayerInput != null))
        {
            if (!this.BoneAnimations.IsPlaying("Jumping") && this.PlayerInput.Jump())
            {
                this.DoJump();
            }
            else if (this.PlayerInput.Dunk())
            {
                this.DoJump();
                // DoDunk runs 0.1 s after the jump velocity is applied, through Invoke.
                this.Invoke("DoDunk", Player.SHOTISOFFDELTA);
            }
            else
            {
                var moveLeft = false;
                var moveRight = false;

                // Movement and push input are read only when no push or jump clip is playing.
                if ((!this.BoneAnimations.IsPlaying("Pushing")) && (!this.BoneAnimations.IsPlaying("Jumping")))
                {
                    moveLeft = this.PlayerInput.MoveLeft();
                    moveRight = this.PlayerInput.MoveRight();

                    if (moveRight)
                    {
                        this.Move(1f);
                    }
                    else if (moveLeft)
                    {
                        this.Move(-1f);
                    }
                    else
                    {
                        if (this.BoneAnimations.IsPlaying("Running"))
                        {
                            this.PlayAnimation("Standing");
                        }

                    }

                    if (this.PlayerInput.Push(moveLeft, moveRight) && _groundChecker.IsGrounded)
                    {
                        this.BoneAnimations.Play("Pushing");
                        // Unity's integer Random.Range excludes the upper bound, so this picks
                        // "push1" or "push2".
                        var sound = string.Format("push{0}", UnityEngine.Random.Range(1, 3));
                        GameSounds.Instance.Play(sound);
                        // A push stops horizontal motion but keeps the vertical velocity.
                        this.TheRigidBody.velocity = new Vector3(0, this.TheRigidBody.velocity.y, 0);
                    }

                }
            }
        }
        else if (IsJumping)
        {
            // In the air, the first frame that finds the key up while rising arms bJumpKeyUp. A
            // later press inside dunkTimeout, while facing the target hoop, then tries the dunk.
            if (!bJumpKeyUp && TheRigidBody.velocity.y > 0 && (this.PlayerInput != null) && !this.PlayerInput.Jump())
            {
                bJumpKeyUp = true;
            }
            else if (bJumpKeyUp && (this.PlayerInput != null) && BoneAnimations.IsPlaying("Jumping") && PlayerInput.Jump() && (Time.time - fJumpStartTime < dunkTimeout) && IsFacingTargetHoop)
            {
                bJumpKeyUp = false;
                if (!IsWithinDunkDistance())
                {
                    // Too far from the rim, the press only plays a sound and does not dunk.
                    GameSounds.Instance.Play("boing");
                }
                else
                {
                    DoDunk();
                }
            }
        }
        else if (isStunned && TheRigidBody.velocity == Vector2.zero)
        {
            UnStun();
        }

        if (!bMovingThisFrame && _groundChecker.IsGrounded && !BoneAnimations.IsPlaying("Jumping") && !BoneAnimations.IsPlaying("Pushing"))
        {
            // Above 40 units/s, a grounded player who is not moving brakes with an opposing force
            // of 6,000,000 * deltaTime. At 60 fps this is about 100,000 per frame. Below that
            // speed, the standing clip resumes.
            if (Mathf.Abs(TheRigidBody.velocity.x) > 40)
            {
                if (!BoneAnimations.IsPlaying("Stopping"))
                    BoneAnimations.Play("Stopping");

                TheRigidBody.AddForce(new Vector2(6000000 * Time.deltaTime * Mathf.Sign(TheRigidBody.velocity.x) * -1, 0));
            }
            else if (!BoneAnimations.IsPlaying("Jump Ball"))
            {

                PlayAnimation("Standing");
            }
        }

        if (!_groundChecker.IsGrounded)
        {
            // Can't set max velocity for highest level of speed attribute, because when running
            // straight at someone, you bounce off of them, and speeds up. 
            if (Mathf.Abs(TheRigidBody.velocity.x) > MAX_SPEED_IN_AIR)
            {
                // For example, a velocity of -260 in the air becomes -200, with vertical speed
                // unchanged.
                TheRigidBody.velocity = new Vector2(MAX_SPEED_IN_AIR * Mathf.Sign(TheRigidBody.velocity.x), TheRigidBody.velocity.y);
            }
        }
    }

    public bool IsWithinDunkDistance()
    {
        // A home-basket player measures against AwayRim and an away-basket player against HomeRim.
        // Only x is compared.
        float xDiff = (Basket == GameLogic.HOMEBASKET) ? GameLogic.Instance.AwayRim.transform.position.x : GameLogic.Instance.HomeRim.transform.position.x;
        float distanceToB = Mathf.Abs(xDiff - this.transform.position.x);

        // With maxDunkDist 350, a player 300 units from that rim in x may dunk and one 400 away
        // may not.
        return (distanceToB <= maxDunkDist);
    }

    public void Move(float fDir)
    {
        bMovingThisFrame = true;
        try
        {
            if (_groundChecker.IsGrounded)
            {
                // Force is fDir * Speed.CalcValue(level) * deltaTime. If the player is slower than
                // MIN_SPEED or not moving in fDir's sign, velocity is set straight to MIN_SPEED *
                // fDir. Because Mathf.Sign(0) is 1, starting left from rest snaps to -MIN_SPEED.
                // An fDir other than ±1, such as a JumpHorzVelocityOverride, never matches the
                // sign, so velocity is set on every call.
                float da = Speed.CalcValue(this.CurrentSpeedLevel);
                TheRigidBody.AddForce(new Vector2(fDir * da * Time.deltaTime, 0));
                if (MIN_SPEED > Mathf.Abs(TheRigidBody.velocity.x) || Mathf.Sign(TheRigidBody.velocity.x) != fDir)
                {
                    TheRigidBody.velocity = new Vector2(MIN_SPEED * fDir, TheRigidBody.velocity.y);
                }
            }
        }
        catch (Exception exeptionIgnore)
        {
            Exception exeption = exeptionIgnore;
        }

        // A negative direction turns the player 180° about Y. Zero or positive faces 0°.
        // Quaternion y then reads 1 or 0, which later facing checks rely on.
        transform.rotation = Quaternion.Euler(0, (fDir < 0) ? 180 : 0, 0);

        if (!this.BoneAnimations.IsPlaying("Jumping") && !this.BoneAnimations.IsPlaying("Landing"))
        {
            this.PlayAnimation("Running");
        }
    }

    public void DoJump()
    {
        if (GameLogic.Instance.BallIsInPlay && !BoneAnimations.IsPlaying("Jumping"))
        {

            PlayAnimation("Jumping");

            GameSounds.Instance.Play("jump");

            // Jump speed is added to the current vertical velocity, not assigned.
            TheRigidBody.velocity += new Vector2(0, Jump.CalcValue(this.CurrentJumpLevel));

            if (this.PlayerInput.MoveRight())
            {
                // JumpHorzVelocityOverride replaces the unit direction for this one jump and is
                // cleared right after.
                this.Move(this.JumpHorzVelocityOverride != 0 ? JumpHorzVelocityOverride : 1);
            }
            else if (this.PlayerInput.MoveLeft())
            {
                this.Move(this.JumpHorzVelocityOverride != 0 ? JumpHorzVelocityOverride : -1);
            }
            this.JumpHorzVelocityOverride = 0;

            // Starting the dunk window and clearing bJumpKeyUp lets the air logic require a fresh
            // release before a dunk press.
            fJumpStartTime = Time.time;
            bJumpKeyUp = false;
        }
    }

    public void DoDunk()
    {

        if ((GameLogic.Instance.State == GameState.BALL_IN_PLAY))
        {
            this.BoneAnimations.Stop("Jumping");
            this.PlayAnimation("Dunk1Up");

            // The y adjustment works good in "RIM_DOESNT_MOVE" game, but not in regular. overshoots
            Vector2 vTarget = vMyHoopTarget + new Vector2(Mathf.Sign(vMyHoopTarget.x) * 80, 60);
            Vector2 vDunk = this.transform.CalcAimVelocity(vTarget, float.MaxValue, this.DunkForceMin, this.DunkForceVar);
            // Doubling x makes the player travel farther toward the hoop than the aim velocity
            // alone.
            this.TheRigidBody.velocity = new Vector2(vDunk.x * 2, vDunk.y); // Add the *2 so ball comes back to guy, looks better

            this.IsDunking = true;
        }
    }

    // Gets called by user trigger in animation - when player is supposed to boost at end of jump
    public void OnJumpPointReached(UserTriggerEvent evt)
    {
        // Only a trigger tagged exactly "OnJumpPointReached" adds Jump.Value to the upward
        // velocity.
        if (evt.tag == "OnJumpPointReached")
        {
            TheRigidBody.velocity += new Vector2(0, this.Jump.Value);
        }
    }

    private bool CanMove()
    {
        // Movement is blocked while stunned, while landing, jumping, pushing or laughing clips
        // play, or while the body is kinematic.
        return (!isStunned
                && !BoneAnimations.IsPlaying("Landing")
                && !BoneAnimations.IsPlaying("Jumping")
                && !BoneAnimations.IsPlaying("Pushing")
                && !BoneAnimations.IsPlaying("Laughing")
                && !TheRigidBody.isKinematic);
    }

    private void UnStun()
    {
        // Cancelling the pending Invoke stops the timer from GetPushed from firing again after an
        // early recovery.
        CancelInvoke("UnStun");
        isStunned = false;
        ThisPlayerFace.EndExpressionOverride();
        if (IsUserControlled)
        {
            GameEvents.Instance.Raise(new GotPushedEvent());
        }
    }

    public bool IsShooting()
    {
        // True during the jump clip or whenever the body is rising.
        return (BoneAnimations.IsPlaying("Jumping") || (TheRigidBody.velocity.y > 0));
    }

    // lessThan = 0 to 1
    private bool ChooseRandom(float ifLessThan, bool showCalc = false)
    {
        // For a user, the random ceiling shrinks toward ifLessThan as GameAssist falls. With
        // assist 0.5 and chance 0.4 the ceiling is 0.7, so success is about 0.57. For the AI, the
        // chance itself is scaled: 0.4 * 0.5 = 0.2. Assist 1 leaves both unchanged.
        float ceiling = 1f;
        if (this.IsUserControlled)
        {
            ceiling = ifLessThan + ((1f - ifLessThan) * GlobalPlayerInfo.Instance.GameAssist); // If game assist, then shred the legs out of the ceiling so user will more sucess with his artificially reduced levels
        }
        else
        {
            ifLessThan *= GlobalPlayerInfo.Instance.GameAssist; // If game assist, then lower the enemy stats
        }

        float val = UnityEngine.Random.Range(0f, ceiling); // High chance for users if assist
        return val <= ifLessThan;
    }

    public bool UseAutoAim(Basketball ball, Vector2 vDir, float fShotStrength)
    {
        var shotMult = GetShotDistanceMultiplier(ball.transform.position.x, vDir);
        var clutchMult = CalcClutchMultiplier();

        // For example, Shoot 0.5, distance multiplier 1.2, clutch 1.3 and equalizer 0.1 give 0.5 *
        // 1.2 * 1.3 * 0.9 ≈ 0.70, before ChooseRandom applies assist.
        float s = ShootAttributeValue * shotMult * clutchMult * (1 - GameEqualizerPct);

        bool yes = ChooseRandom(s, true);

        return yes;
    }

    private float GetShotDistanceMultiplier(float fBallPosX, Vector2 vShotDir)
    {
        float awayPostionX = GameLogic.Instance.AwayHoop.transform.position.x;
        float homePositionX = GameLogic.Instance.HomeHoop.transform.position.x;

        // A leftward shot measures from the home hoop, and any other shot from the away hoop. The
        // distance is then taken as a fraction of the hoop span. In a 1000-unit span, 150 gives
        // 0.15 (short multiplier), 300 gives 0.3 (mid), and 600 gives long.
        float distanceFromOppHoop = (vShotDir.x < 0) ? fBallPosX - homePositionX : awayPostionX - fBallPosX;

        float pctAwayFromOppHoop = Mathf.Abs(distanceFromOppHoop / (awayPostionX - homePositionX));

        float retVal = ThisPlayerInfo.Info.ShotLongMultiplier;
        if (pctAwayFromOppHoop < 0.2f)
        { retVal = ThisPlayerInfo.Info.ShotShortMultiplier; }
        else if (pctAwayFromOppHoop < 0.45f)
        { retVal = ThisPlayerInfo.Info.ShotMidMultiplier; }

        return retVal;
    }

    public float CalcClutchMultiplier()
    {
        // Only a deficit counts. Leading or tied gives exactly 1, also once no seconds are left.
        int pointsBehind = ((this.Basket == 1)) ? (GameLogic.Instance.AwayScore.Value - GameLogic.Instance.HomeScore.Value) : (GameLogic.Instance.HomeScore.Value - GameLogic.Instance.AwayScore.Value);
        if (pointsBehind <= 0)
            return 1;

        float absDiff = Convert.ToSingle(Mathf.Max(pointsBehind, 0));
        // Deficit squared divided by seconds left over Clutch.Value. Three points behind with 60 s
        // left and Clutch 2 gives 9 / 30 = 0.3, so the multiplier is 1.3. It grows as time runs
        // out.
        float clutchFraction = (absDiff * absDiff) / (Convert.ToSingle(GameTime.Instance.TotalSecondsLeft) / this.ClutchAttributeValue);

        return 1 + clutchFraction;
    }

    public float GetFinalShotAngle(float shootAngle, float perfectAngle)
    {
        float fShotAngle = shootAngle;
        float fOff = perfectAngle - shootAngle;
        // Only errors larger than 0.1 and smaller than Shoot.Value are corrected. With Shoot 0.3,
        // perfect 1.0 and shot 0.85, the error of 0.15 snaps the shot to 1.0 ± 0.025. Errors of
        // 0.05 or 0.4 keep the player's angle.
        if (Mathf.Abs(fOff) < Shoot.Value && Mathf.Abs(fOff) > SHOTISOFFDELTA)
        {
            fShotAngle = perfectAngle + UnityEngine.Random.Range(-MAXVARIANCE, MAXVARIANCE);
        }
        return fShotAngle;
    }

    public void Load(string playerName)
    {
        PlayerName = playerName;
        // Look and info are loaded by name before the attributes are read from Info, since every
        // getter below reads that loaded Info.
        this.Def.LoadLookFromResources(playerName);
        this.ThisPlayerInfo.LoadInfoFromResources(PlayerInfo.Filename(playerName));

        Speed = this.ThisPlayerInfo.Info.GetSpeedAttribute();
        Jump = this.ThisPlayerInfo.Info.GetJumpAttribute();
        Shoot = this.ThisPlayerInfo.Info.GetShootAttribute();
        Special = this.ThisPlayerInfo.Info.GetSpecialAttribute();
        Range = this.ThisPlayerInfo.Info.GetRangeAttribute();
        Height = this.ThisPlayerInfo.Info.GetHeightAttribute();
        Clutch = this.ThisPlayerInfo.Info.GetClutchAttribute();
        ThinkSpeed = this.ThisPlayerInfo.Info.GetThinkSpeedAttribute();
        Pushiness = this.ThisPlayerInfo.Info.GetPushinessAttribute();
        Dunkiness = this.ThisPlayerInfo.Info.GetDunkinessAttribute();


        // Each level setter already calls its change handler, so the explicit calls repeat the
        // same update.
        this.CurrentHeightLevel = this.Height.Level;
        this.OnHeightChanged();

        this.CurrentSpeedLevel = this.Speed.Level;
        this.OnSpeedChanged();
        this.CurrentJumpLevel = this.Jump.Level;
        this.OnJumpChanged();

        this.Def.SetExpression(FacialExpressions.Neutral);

        // Head Pos is the local position of the ball that he uses to dunk, head should always be 0,0
        this.SetHeadCollider(ThisPlayerInfo.Info.HeadPos, ThisPlayerInfo.Info.HeadColliderPos, ThisPlayerInfo.Info.HeadColliderRadius);

        // Team 2 bodies take the sorting layer reported by the face component.
        if (MyTeamID == 2)
        {
            SkinnedMeshRenderer bodyRenderer = BoneAnimations.gameObject.GetComponent<SkinnedMeshRenderer>();
            bodyRenderer.sortingLayerName = ThisPlayerFace.BodySortingLayer();
        }

        // Set last, after attributes, levels and head collider are in place.
        IsLoaded = true;


    }

    private void SetHeadCollider(Vector2 vPos, Vector2 vColliderPos, float fRadius)
    {
        this.ThisHeadCollider.SetTransform(vPos, vColliderPos, fRadius);
    }

    private void OnHeightChanged()
    {
        // Width changes by 80% of the height change around a base of 0.9. A heightMul of 1.2 gives
        // a scale of (1.06, 1.2). A heightMul of 1.0 gives (0.9, 1.0).
        float heightMul = Height.CalcValue(this.CurrentHeightLevel);

        // Effect of height should be limited because at extreme sizes, hard for user to dunk
        float diff = heightMul - 1;
        gameObject.transform.localScale = new Vector3(0.9f + (diff * 0.8f), heightMul, 1f);

        float pctHeight = CurrentHeightLevel / 10f;
        OnSpeedChanged();
    }

    private void OnSpeedChanged()
    {
        AnimationStateSM anim = BoneAnimations["Running"];
        float pctHeight = CurrentHeightLevel / 10f;
        float pctSpeed = CurrentSpeedLevel / 10f;

        // Use height to take edge off of speed, and vice-versa
        float blended = (1 - pctHeight + pctSpeed) / 2;
        anim.speed = 0.2f + (1.8f * blended);

        MIN_SPEED = 50 + (pctSpeed * 150);
    }

    private void OnJumpChanged()
    {

    }

    void Instance_OnPowerTimerStarted(object sender, EventArgs e)
    {
        // The sender must be a boxed int basket. Only the matching player's SpecialPower, if any,
        // is switched.
        int basket = (int)sender;
        if (basket == this.Basket && this.ThisSpecialPower != null)
        {
            this.ThisSpecialPower.enabled = true;
        }
    }

    void Instance_OnPowerTimerEnded(object sender, EventArgs e)
    {
        int basket = (int)sender;
        if (basket == this.Basket && this.ThisSpecialPower != null)
        {
            this.ThisSpecialPower.enabled = false;
        }

    }

    /// <summary>
    /// Called by the animation system when an animation containing a user trigger is happening
    /// </summary>
    /// <param name="e">The user trigger event.</param>
    private void OnAnimUserTrigger(UserTriggerEvent e)
    {
        // Event tags can contain a list of commands. Let's split by comma and run each one
        var events = e.tag.Split(new[] { ',' });
        foreach (var evt in events)
        {

            if (!string.IsNullOrEmpty(evt))
                this.ProcessUserTrigger(evt);
        }
    }

    private void ProcessUserTrigger(string tag)
    {
        switch (tag)
        {
            case "UnhappyFace":
                ThisPlayerFace.OverrideExpression(FacialExpressions.Unhappy);
                break;
            case "UpsetFace":
                ThisPlayerFace.OverrideExpression(FacialExpressions.Upset);
                break;
            case "LaughingFace":
                ThisPlayerFace.OverrideExpression(FacialExpressions.Laugh);
                break;
            case "HideEyeballs":
                ThisPlayerFace.HideEyes();
                break;
            case "ShowEyeballs":
                ThisPlayerFace.ShowEyes();
                break;
            case "ReleaseFace":
                ThisPlayerFace.EndExpressionOverride();
                break;
            case "LookStraight":
                // Quaternion y of 0 means facing right, so the player looks at FarRight. Otherwise
                // the player looks at FarLeft.
                Transform zone = (this.transform.rotation.y == 0) ? GameLogic.Instance.FarRight : GameLogic.Instance.FarLeft;
                ThisPlayerFace.OverrideLookTarget(zone);
                break;
            case "ReleaseLook":
                ThisPlayerFace.ReleaseLookTargetOverride();
                break;
            case "EnablePushCollider":
                break;
            case "DisablePushCollider":
                break;
            case "DunkThrow":
                DoDunkThrow();
                break;
            case "PushMidWay":
                CheckPush();
                break;

        }

    }

    private void DoDunkThrow()
    {
        // Acts only if the ball is in this player's hand. It fixes the ball's position, releases
        // it and marks it dunked before moving it.
        if (GameLogic.Instance.Ball.IsAttachedTo(this.HandBone))
        {
            GameLogic.Instance.Ball.SetAttachedPosition();
            GameLogic.Instance.Ball.AttachTo(null);
            GameLogic.Instance.Ball.WasDunked = true;

            // Adjust the ball position given dunkiness level and stay attributes. Takes the ball towards better shot, or randomly off of it
            // They calc in pixels because easier to tweak in inspector transform that way
            GameLogic.Instance.Ball.transform.position = this.CalcDunkAssist();

            // Velocity points from the ball's current spot to the ideal dunk target, scaled to
            // DunkStrength whatever the distance.
            Vector2 idealDunkDir = (vIdealDunkTarget - new Vector2(GameLogic.Instance.Ball.transform.position.x, GameLogic.Instance.Ball.transform.position.y));
            Vector2 force = idealDunkDir.normalized * this.DunkStrength;
            GameLogic.Instance.Ball.Velocity = force;
            GameLogic.Instance.Ball.ShotByPlayer = this;
        }
    }

    private Vector2 CalcDunkAssist()
    {
        // With probability DunkLevelPct, adjusted by ChooseRandom's assist, the ball jumps to the
        // ideal release point. Otherwise it stays where it was released.
        return (this.ChooseRandom(this.DunkLevelPct)) ? vIdealDunkRelease : new Vector2(GameLogic.Instance.Ball.transform.position.x, GameLogic.Instance.Ball.transform.position.y);
    }

    private void CheckPush()
    {
        if (this.MyOpponent != null)
        {
            // The distance is signed along the facing, so an opponent in front is ahead whichever
            // way the player faces. The push direction below uses facing too.
            var dist = (this.MyOpponent.transform.position.x - this.transform.position.x) * ((this.transform.rotation.y == 0) ? 1 : -1);

            // A stunned opponent cannot be pushed again. Inside the window, the push goes along
            // this player's facing with PushStrength.
            if (!this.MyOpponent.IsStunned && dist > this.PushDistMin && dist < this.PushDistMax)
            {
                this.MyOpponent.GetPushed((this.transform.rotation.y == 0) ? new Vector3(PushStrength, 0) : new Vector3(-PushStrength, 0));
            }
        }
    }

    private void OnAnimCollider(ColliderTriggerEvent e)
    {
        switch (e.tag)
        {
            case "PushHand": // Only works while trigger is on, and only active right in the middle of animation
                // Reacts only on trigger entry, and only while the opponent exists and is not
                // stunned.
                if ((this.MyOpponent != null) && !this.MyOpponent.IsStunned && e.triggerType == ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter2D)
                {
                    // Ensure it is the opponent, could be his hand triggering this because it overlaps
                    var bc = e.otherCollider.GetComponent<AnimationBoneCollider>() as AnimationBoneCollider;
                    if (bc != null)
                    {
                        string tag = bc.BoneColliderTag;
                        // Assumes the body collider sits four levels below the Player root. That
                        // path must hold or GetComponent returns null. This hand-contact push uses
                        // a fixed 600 rather than PushStrength.
                        if (tag == "PlayerBody" && e.otherCollider.transform.parent.parent.parent.parent.GetComponent<Player>().Basket != this.Basket)
                        {
                            e.otherCollider.transform.parent.parent.parent.parent.GetComponent<Player>().GetPushed((this.transform.rotation.y == 0) ? new Vector3(600, 0) : new Vector3(-600, 0));
                        }
                    }

                }
                break;
            case "DunkHands":
                if (e.otherCollider.tag == "Ball")
                {
                    // The ball is attached to the hand bone at a fixed offset of (-8, -11).
                    GameLogic.Instance.Ball.AttachTo(this.HandBone, new Vector3(-8, -11, 0));
                }
                break;
            case "DunkZone": // rim will activate this zone, which immediately triggers the animation when he touches the rim
                if (e.otherCollider.tag == "Rim")
                {
                    // Touching the rim switches the dunk from the rising clip to the downward one.
                    this.PlayAnimation("Dunk1Down");
                }
                break;
        }
    }

    public void OverrideExpression(FacialExpressions expr, float fSeconds = 0)
    {
        ThisPlayerFace.OverrideExpression(expr);
        if (fSeconds > 0)
        {
            // A duration of 0 keeps the override until EndExpressionOverride is called. A positive
            // value ends it by name through Invoke.
            this.Invoke("EndExpressionOverride", fSeconds);
        }
    }

    public void EndExpressionOverride()
    {
        ThisPlayerFace.EndExpressionOverride();
    }

    public void OverrideLookTarget(Transform target, float fSeconds = 0)
    {
        ThisPlayerFace.OverrideLookTarget(target);
        if (fSeconds > 0)
        {
            this.Invoke("EndLookTargetOverride", fSeconds);
        }
    }

    public void EndLookTargetOverride()
    {
        ThisPlayerFace.ReleaseLookTargetOverride();
    }

    public void GetPushed(Vector2 vForce)
    {
        // The push replaces the velocity instead of adding to it, and the player stays stunned
        // until UnStun.
        this.TheRigidBody.velocity = vForce;
        this.isStunned = true;
        ThisPlayerFace.OverrideExpression(FacialExpressions.Shocked);

        // Plays "getPushed1" or "getPushed2", since the integer upper bound is excluded.
        var sound = string.Format("getPushed{0}", UnityEngine.Random.Range(1, 3));
        GameSounds.Instance.Play(sound);

        // Only an away-basket player pushed during live play adds a notification and a bonus coin.
        if (this.Basket == GameLogic.AWAYBASKET && GameLogic.Instance.BallIsInPlay)
        {
            GameLogic.Instance.DoBonusNotification("Push", 1);
            GameLogic.Instance.BonusCoins++; // Yay a coin for being evil
        }

        // Recovery after one second, unless the at-rest check in the gameplay update calls UnStun
        // first and cancels this.
        Invoke("UnStun", 1.0f);
    }

    /// <summary>
    /// UI button events are passed to PlayerInput when the object has one. Players without it
    /// ignore them.
    /// </summary>
    public void OnLeftButtonDown() { if (this.PInput != null) PInput.OnLeftButtonDown(); }
    public void OnLeftButtonUp() { if (this.PInput != null) PInput.OnLeftButtonUp(); }

    public void OnRightButtonDown() { if (this.PInput != null) PInput.OnRightButtonDown(); }
    public void OnRightButtonUp() { if (this.PInput != null) PInput.OnRightButtonUp(); }

    public void OnJumpButtonDown() { if (this.PInput != null) PInput.OnJumpButtonDown(); }
    public void OnJumpButtonUp() { if (this.PInput != null) PInput.OnJumpButtonUp(); }

}
