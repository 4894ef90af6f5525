/*
 * Runs the game ball. While attached to a transform, the ball is kinematic and follows that
 * transform every frame. Once free, FixedUpdate runs checks that depend on the game state: it
 * detects scores by watching the ball move between zones around the two rim fronts, caps its
 * speed, bounds floor rebounds, and turns collisions with each player's layer on or off. Collision
 * callbacks record the last contact and launch shots off a player's head. Backboard and floor hits
 * are damped. BasketMadeEvent and GameClockExpiredEvent from GameEvents are handled here too, for
 * bonuses and for ending the period on the next floor bounce.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
 
 
public class Basketball : MonoBehaviour {
    
    #region Public 
    /// <summary>
    /// Applied to a free ball after tipoff by rescaling its velocity to this length, keeping
    /// direction; for example, (400, 300) has magnitude 500 and becomes (240, 180).
    /// </summary>
    public float MaxVelocity = 300;
    /// <summary>
    /// Angular velocity given on manual shots, with the sign flipped by direction: a ball moving
    /// right gets -1000 and one moving left gets 1000.
    /// </summary>
    public float ShotBackspin = -1000;
    /// <summary>
    /// Multiplies the ball's speed on backboard contact while keeping its direction, so a speed of
    /// 300 leaves at 120.
    /// </summary>
    public float BackboardBounce = 0.4f;
    public float RimBounce = 0.6f;
    /// <summary>
    /// Multiplies speed on floor contact in the same way: a speed of 250 leaves at 100.
    /// </summary>
    public float FloorBounce = 0.4f;
    /// <summary>
    /// These two act as bounds on upward y velocity, not on height, for a free ball below y 20: an
    /// upward 150 is raised to 220, and 400 is lowered to 350.
    /// </summary>
    public float MinBounceHeight = 220f;
    public float MaxBounceHeight = 350f;
    /// <summary>
    /// Set by every head-collider touch and cleared on floor contact; the basket handler awards
    /// bonuses only when this player's Basket is HOMEBASKET.
    /// </summary>
    public Player ShotByPlayer { get; set; }
    /// <summary>
    /// Cleared on every head-collider touch; when true at a basket it adds 2 bonus and shakes the
    /// camera, and it also picks the rim sound.
    /// </summary>
    public bool WasDunked { get; set; }
    /// <summary>
    /// Its active state doubles as the HOT_SHOT flag that CurrentEffect reports.
    /// </summary>
    public GameObject FlamesTrail;
    public Sprite BallSprite;
    #endregion

    #region Properties

    /// <summary>
    /// Balls with x less than this are over or under the left hoop; balls with x greater than
    /// HoopRightFront are over or under the right hoop.
    /// </summary>
    public float HoopLeftFront { get { return GameLogic.Instance.HomeHoopRimFrontPos.x; } }
	public float HoopRightFront { get { return GameLogic.Instance.AwayHoopRimFrontPos.x; } }
	/// <summary>
	/// Looks up the SpriteRenderer on every get and set, with no caching.
	/// </summary>
	public Sprite CurrentSprite { get { return GetComponent<SpriteRenderer>().sprite; } set {  GetComponent<SpriteRenderer>().sprite = value; } }
	public Vector2 Velocity { get { return ThisRigidBody.velocity; } set { ThisRigidBody.velocity = value; } }
    public bool isKinematic { get { return ThisRigidBody.isKinematic; } }
    public float Speed { get { return ThisRigidBody.velocity.magnitude; } }

    /// <summary>
    /// This getter and the two below fetch their component on first use and cache it, so they work
    /// even before Awake has run.
    /// </summary>
    private Pausable2DObject PausableObject {
        get {
            if(_pausable == null)
                _pausable = GetComponent<Pausable2DObject>();
            return _pausable;
        }
    }

	private BoxCollider2D BrickCollider {
		get {
			if (_brickCollider == null)
				_brickCollider = GetComponent<BoxCollider2D>();
			return _brickCollider;
		}
	}
    private Rigidbody2D ThisRigidBody
    {
        get
        {
            if (_thisRigidBody == null)
                _thisRigidBody = GetComponent<Rigidbody2D>();
            return _thisRigidBody;
        }
    }
    /// <summary>
    /// Read fresh each time, so changes to global 2D gravity reach calculateTrajectory at once.
    /// </summary>
    private float Gravity
    {
        get
        {
            return Physics2D.gravity.y;
        }
    }

    // Keep track if the ball is over or under either hoop using the RimFront X position
    public bool IsOverOrUnderHoop() {
        return IsOverOrUnderLeftHoop() || IsOverOrUnderRightHoop();
    }

    public bool IsOverOrUnderLeftHoop() { return transform.position.x < HoopLeftFront; }
    public bool IsOverOrUnderRightHoop() { return transform.position.x > HoopRightFront; }

    public bool isOverEitherHoop() {
        // Uses the left target's height for both sides, 20 units below it, combined with the check
        // that the ball is outside either rim front.
        return transform.position.y > vHoopLeftTarget.y - 20f && IsOverOrUnderHoop();
    }

    public bool isBrick() {
        return CurrentEffect == BurnCardEffect.BRICK_LAYER;
    }

	public bool isBrickActive() {
		// Unlike isBrick, this also needs a BoxCollider2D that exists and is enabled.
		return CurrentEffect == BurnCardEffect.BRICK_LAYER && BrickCollider != null && BrickCollider.enabled;
	}

    /// <summary>
    /// The getter reports HOT_SHOT whenever the trail is active, whatever is stored. The setter
    /// toggles the trail only when the value changes, so setting the same value again leaves the
    /// trail as it was.
    /// </summary>
    public BurnCardEffect CurrentEffect {
        get {
            var newEffect = _currentEffect;
            if(FlamesTrail.activeSelf) newEffect = BurnCardEffect.HOT_SHOT;
            return newEffect;
        }
        set {
            if(_currentEffect != value)
                FlamesTrail.SetActive(value == BurnCardEffect.HOT_SHOT);
	        _currentEffect = value;
        }
    }
    #endregion

    #region Attach to an object

    /// <summary>
    /// When non-null, the rigidbody is kinematic and the ball's position is forced to this
    /// transform's position plus AttachPosition.
    /// </summary>
    private Transform AttachedTo;
    public Vector3 AttachPosition;

    private float HoopHeight;
    /// <summary>
    /// Zone 0 is between the rim fronts. Zones 1 and 2 are left of the left front, above and not
    /// above HoopHeight. Zones 3 and 4 are the same on the right.
    /// </summary>
    private int CurrentZone;
    /// <summary>
    /// Raised by away-basket events credited to a home player and reset to zero by any home-basket
    /// event; other away-basket events leave it unchanged.
    /// </summary>
    private int BasketsInARow;
    private Pausable2DObject _pausable;
    private BoxCollider2D _brickCollider;
    private Rigidbody2D _thisRigidBody;
    private BurnCardEffect _currentEffect;
    private Vector2 vHoopLeftTarget;
    private Vector2 vHoopRightTarget;
    /// <summary>
    /// Set by the clock-expired event and consumed by the next floor contact, so
    /// PeriodFullyOverEvent fires once.
    /// </summary>
    private bool bRaiseGameOverOnNextBounce = false;

    #endregion

    /// <summary>
    /// Resolves the layer indices before any FixedUpdate calls IgnoreLayerCollision; InitBall runs
    /// last, after both listeners are registered.
    /// </summary>
    void Start () 
    {
        GameEvents.Instance.AddListener<BasketMadeEvent>(GameEvents_OnBasketMade);
        GameEvents.Instance.AddListener<GameClockExpiredEvent>(GameEvents_OnGameClockExpired);
        ballLayer = LayerMask.NameToLayer("Ball");
        player1Layer = LayerMask.NameToLayer("Player1");
        player2Layer = LayerMask.NameToLayer("Player2");
        GameLogic.Instance.InitBall(this);
	}

    void OnDestroy()
    {
        // Removes the same two handlers that Start added, so a destroyed ball receives no more
        // events.
        GameEvents.Instance.RemoveListener<BasketMadeEvent>(GameEvents_OnBasketMade);
        GameEvents.Instance.RemoveListener<GameClockExpiredEvent>(GameEvents_OnGameClockExpired);
    }

    public void EnablePhysics(bool bEnabled) {
        // Disable or enable the physics simulation
        if (bEnabled)
            PausableObject.UnpausePhysics();
        else
            PausableObject.PausePhysics();
    }

    public void AttachTo(Transform xform)
    {
        AttachTo(xform, Vector3.zero);
    }

    /// <summary>
    /// Kinematic while attached, so physics does not fight the per-frame tracking. Passing null
    /// releases the ball and makes it dynamic again.
    /// </summary>
    public void AttachTo(Transform xform, Vector3 vLocalPos)
    {
        AttachedTo = xform;
        AttachPosition = vLocalPos;
        ThisRigidBody.isKinematic = AttachedTo != null;
    }

    public bool IsAttachedTo(Transform xform)
    {
        return AttachedTo == xform;
    }

    void GameEvents_OnGameClockExpired(GameClockExpiredEvent e)
    {
        // Raise game over on next bounce
        bRaiseGameOverOnNextBounce = true;
    }

	/// <summary>
	/// Runs for every BasketMadeEvent, at either basket, and always plays a swish; Random.Range
	/// with ints excludes the upper bound, so the sound is swish1 or swish2.
	/// </summary>
	private void GameEvents_OnBasketMade(BasketMadeEvent e)
	{
		var sound = string.Format("swish{0}", Random.Range(1, 3));
		GameSounds.Instance.Play(sound);

        // Only award points and play sounds if it went through the hoop
        string message = string.Empty;
        int bonus = 0;
		// Example: a third straight away basket from a dunk gives the message "3 in a row + Dunk"
		// and a bonus of 3 + 2 = 5.
		if (e.Basket == GameLogic.AWAYBASKET) {
			if (ShotByPlayer != null && ShotByPlayer.Basket == GameLogic.HOMEBASKET) {
                BasketsInARow++;
                if(BasketsInARow > 1) {
                    message = this.AddMsg(message, string.Format("{0} in a row", BasketsInARow));
                    bonus = BasketsInARow;
                }

                if (WasDunked) {
                    message = this.AddMsg(message, "Dunk");
                    bonus += 2;
                }
                else if (lastBounce == BounceLocation.HOME_PLAYER) {
                    message = this.AddMsg(message, "Swish");
                    bonus += 1;
                }
			}
		}
		else
        {
            BasketsInARow = 0;
        }
	
        if(bonus > 0) {
            // The message is uppercased for display, and the same bonus is added to the coin
            // total.
            GameLogic.Instance.DoBonusNotification(message.ToUpper(), bonus);
            GameLogic.Instance.BonusCoins += bonus;
        }

        // The camera shakes for any dunked basket, at either hoop, even when no bonus was given.
        if (WasDunked)
        {
            GameLogic.Instance.DoCameraShake();
        }
	}

    /// <summary>
    /// Adds " + " only when the first part is non-empty: ("", "Dunk") gives "Dunk", and ("2 in a
    /// row", "Swish") gives "2 in a row + Swish".
    /// </summary>
    string AddMsg(string msg1, string msg2) {
        return msg1 + (msg1.Length > 0 ? " + " : string.Empty) + msg2;
    }

    int ballLayer;
    int player1Layer;
    int player2Layer;
    /// <summary>
    /// Kind of the most recent contact, written in OnCollisionEnter2D and read by the block and
    /// swish checks.
    /// </summary>
    BounceLocation lastBounce = BounceLocation.NONE;

    /// <summary>
    /// SetPosition recomputes the zone, so the jump from wherever the ball was cannot count as a
    /// score. The int Range overloads give x in -20..19 and y in 300..449.
    /// </summary>
    public void ResetToJump()
    {
        AttachTo(null);
        SetPosition(_startPosition);
        ThisRigidBody.velocity = new Vector2(Random.Range(-20, 20), Random.Range(300, 450));
        lastBounce = BounceLocation.NONE;
    }

    private void Awake()
    {
        // Both sides' zones use the home rim front's height.
        HoopHeight = GameLogic.Instance.HomeHoopRimFrontPos.y;
        var hoopTarget = GameObject.Find("HoopLeftTarget").transform.position;
        vHoopLeftTarget = new Vector2(hoopTarget.x, hoopTarget.y);
        hoopTarget = GameObject.Find("HoopRightTarget").transform.position;
        vHoopRightTarget = new Vector2(hoopTarget.x, hoopTarget.y);

        // A zero start position counts as unset, so the scene position is captured only once.
        if(_startPosition == Vector3.zero)
            _startPosition = transform.position;
    }

    int GetCurrentZone()
    {
        // Zone 0 means the ball is between the rim fronts. A ball exactly at HoopHeight counts as
        // below, in zone 2 or 4, because the test is strict.
        int result = 0;
        
        // We use the rim position, not the radius of the ball to find out where it is (more natural)
        if (transform.position.x < HoopLeftFront)
        {
            result = transform.position.y > HoopHeight ? 1 : 2;
        }
        else if (transform.position.x > HoopRightFront)
        {
            result = transform.position.y > HoopHeight ? 3 : 4;
        }
        return result;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every rendered frame so a carried ball stays on its owner between physics steps.
        SetAttachedPosition();
    }

    /// <summary>
    /// Public so other code can snap the ball to its owner right away, without waiting for Update.
    /// </summary>
    public void SetAttachedPosition()
    {
        if (AttachedTo != null)
        {
            // Track the owner until ball shot
            transform.position = AttachedTo.position + AttachPosition;
        }
    }

    void FixedUpdate () 
    {
        // Look for the end of a shot
        if (isBallShotUp && ThisRigidBody.velocity.y < 0)
        {
            // A rising shot ends at its apex, when y velocity turns negative; this limits when a
            // head touch counts as a block.
            isBallShotUp = false;
        }

        // State checks, which can detach or move the ball, run before the collision layers are
        // updated for this step.
        this.DoStateSpecificChecks();
        this.CheckIgnoreCollisions();
    }

	bool isBallShotUp = false;
	Vector3 LastBrickPos;
	Quaternion LastBrickRot;
	/// <summary>
	/// Samples the ball once a second and pushes it if its position and rotation have not changed.
	/// The force is 60 up and 60 toward x = 0; for example, x = 100 gives (-60, 60). The loop never
	/// exits on its own.
	/// </summary>
	public IEnumerator EnsureBrickNotStuck()
	{
		while (true) {
			if (transform.position == LastBrickPos && transform.rotation == LastBrickRot) {
				ThisRigidBody.AddForce (new Vector2 (Mathf.Sign (transform.position.x) * -60, 60));
			}

			LastBrickPos = transform.position;
			LastBrickRot = transform.rotation;
			yield return new WaitForSeconds (1);
		}
	}

    void DoStateSpecificChecks() {
        
        if (GameLogic.Instance != null) {

            switch (GameLogic.Instance.State) {
                case GameState.GAME_INIT:
                    // Ball shouldn't do anything if it's at the player on init
                    AttachTo(null);
                    // SetPosition also resets the zone, so holding the ball at its start never
                    // triggers a score.
                    if (transform.position != _startPosition) { SetPosition(_startPosition); }
                    break;
                case GameState.JUMP_BALL_TOSS:
                    break;

                case GameState.JUMP_BALL_IN_AIR:
                    break;
                default: // Only care about fetching or moving after the tipoff is completed

                    // Look for a score
                    // Only look for a score if the game is still running and if the ball isn't carried by a user (ZONE 0)
                    if (AttachedTo == null) {

                        // Scoring is checked only when a GameTime instance exists and the ball is
                        // in play.
                        if (GameTime.Instance != null && GameLogic.Instance.BallIsInPlay) { DetectScore(); }

                        // Keep the max velocity in check
                        var speed = ThisRigidBody.velocity.magnitude;
                        // The speed is capped before the bounce bounds, so the floor clamp can
                        // still raise y velocity above MaxVelocity.
                        if (speed > MaxVelocity) ThisRigidBody.velocity = ThisRigidBody.velocity.normalized * MaxVelocity;

                        // Enforce a MinBounceHeight so a bounce never is so weak it dies
                        var minBounceHeight = MinBounceHeight;
                        var maxBounceHeight = MaxBounceHeight;
                        if (transform.position.y < 20) {
                            if (ThisRigidBody.velocity.y > 0) {
                                if (ThisRigidBody.velocity.y < minBounceHeight) {
                                    ThisRigidBody.velocity = new Vector2 (ThisRigidBody.velocity.x, minBounceHeight);
                                } else if (ThisRigidBody.velocity.y > maxBounceHeight) {
                                    ThisRigidBody.velocity = new Vector2 (ThisRigidBody.velocity.x, maxBounceHeight);
                                }
                            }
                        }
                    } else {

                        // Player controlling ball could suddenly stop dunking, so we release the ball at that point
                        if (!GameLogic.Instance.Player1.IsDunking && !GameLogic.Instance.Player2.IsDunking)
                            AttachTo (null);
                    }
                    break;        
            }
        }
    }

    /// <summary>
    /// Chooses, for each player, whether the ball ignores that player's layer. notInBonus is true
    /// when the clock is stopped or the ball is above a hoop zone, and the brick effect is not
    /// active; then both players are ignored. Otherwise a player is ignored while dunking, or while
    /// grounded with the ball's bottom below the top of their head. For example, a ball at y 100
    /// has its bottom at 87.5, so a grounded player whose head top is at 90 is ignored.
    /// </summary>
    void CheckIgnoreCollisions()
    {
        // If either player is jumping no longer avoid collisions with the ball, with this we also eliminate "shrinking"
        var p1DunkingExcludeActive = GameLogic.Instance.Player1 != null && GameLogic.Instance.Player1.IsDunking;
        var p2DunkingExcludeActive = GameLogic.Instance.Player2 != null && GameLogic.Instance.Player2.IsDunking;

        // Ball collides with player except when under the hoop or sucking in cinematic/bonus time
        var notInBonus = (!GameTime.Instance.IsRunning || isOverEitherHoop()) && !isBrickActive();
        if (!notInBonus) // While playing in normal time
        {
            var pixelBallBottom = transform.position.y - Radius;
            if (GameLogic.Instance.Player1 != null)
            {
                p1DunkingExcludeActive |= GameLogic.Instance.Player1.IsGrounded &&
                                          pixelBallBottom < GameLogic.Instance.Player1.TopOfHead.position.y;
            }
            if (GameLogic.Instance.Player2 != null)
            {
                p2DunkingExcludeActive |= GameLogic.Instance.Player2.IsGrounded &&
                                          pixelBallBottom < GameLogic.Instance.Player2.TopOfHead.position.y;
            }
        }
        p1DunkingExcludeActive |= notInBonus;
        p2DunkingExcludeActive |= notInBonus;

        // These calls reach Physics2D only when the wanted state differs from the cached one.
        IgnorePlayer1Collision(p1DunkingExcludeActive);
        IgnorePlayer2Collision(p2DunkingExcludeActive);
    }

    /// <summary>
    /// A score is a move from zone 1 to 2 (home basket) or from 3 to 4 (away basket), which means
    /// passing down through rim height outside a rim front. Entering from the side, for example
    /// from 0 to 2, only updates the zone.
    /// </summary>
    void DetectScore()
    {
        var nextZone = GetCurrentZone();
        if(nextZone != CurrentZone)
        {
            var detected = $"{CurrentZone}->{nextZone}";
            switch (detected)
            {
                case "1->2":
					GameEvents.Instance.Raise(new BasketMadeEvent() { Basket = GameLogic.HOMEBASKET });
                    break;
                case "3->4":
					GameEvents.Instance.Raise(new BasketMadeEvent() { Basket = GameLogic.AWAYBASKET });
                    break;
                case "2->1": // Ball went back up through the hoop, push it back under the rim
                    // The ball is pinned to rim height, which reads as zone 2 or 4, and any upward
                    // y velocity is reversed, so it cannot climb back up and then score by
                    // dropping through again.
                    transform.position = new Vector3(transform.position.x, HoopHeight, transform.position.z);
                    if(ThisRigidBody.velocity.y > 0)
                        ThisRigidBody.velocity = new Vector2 (ThisRigidBody.velocity.x, -ThisRigidBody.velocity.y);
                    nextZone = 2;
                    break;
                case "4->3": // Ball went back up through the hoop, push it back under the rim
                    transform.position = new Vector3(transform.position.x, HoopHeight, transform.position.z);
                    if(ThisRigidBody.velocity.y > 0)
                        ThisRigidBody.velocity = new Vector2 (ThisRigidBody.velocity.x, -ThisRigidBody.velocity.y);
                    nextZone = 4;
                    break;
            }
            CurrentZone = nextZone;
        }
    }

    /// <summary>
    /// Recomputing the zone after teleporting keeps DetectScore from seeing a false transition.
    /// </summary>
    void SetPosition(Vector3 vPos) {
        transform.position = vPos;
        CurrentZone = GetCurrentZone();
    }

    //Calculate projectile position at time t
    Vector3 calculateTrajectory(float launchAngle, float launchVelocity, float time)
    {
        float VelAlongX_t = launchVelocity * Mathf.Cos(launchAngle);
        VelAlongX_t *= Mathf.Sign(ThisRigidBody.velocity.x);

        float VelAlongY_t = launchVelocity * Mathf.Sin(launchAngle);
        VelAlongY_t *= Mathf.Sign(ThisRigidBody.velocity.y);

        float PosAlongX_t = transform.position.x + (VelAlongX_t * time);
        // The inner bracket expands to vy·t + 0.5·g·t².
        float PosAlongY_t = transform.position.y + (((0.5f * Gravity * time) + VelAlongY_t) * time);
        return new Vector3(PosAlongX_t, PosAlongY_t, 0);
    }

    void DrawTrajectory(Vector2 velocity, Color color) {
        // Asin of the normalized y gives an angle in [-π/2, π/2]; the left or right direction is
        // restored inside calculateTrajectory.
        float launchAngle = Mathf.Asin(velocity.normalized.y);
        List<Vector3> points = new List<Vector3>();
        // Samples positions about every 0.1 s for roughly two seconds of flight.
        for (float t = 0; t < 2; t += 0.1f) {
            Vector3 position = calculateTrajectory (launchAngle, velocity.magnitude, t);
            points.Add (position);
        }

        VectorLine.SetLine3D (color, points.ToArray ());
    }

    /// <summary>
    /// Both flags start false, so the first request to ignore a layer is applied.
    /// </summary>
    bool bIsIgnoringPlayer1Collisions = false;
    bool bIsIgnoringPlayer2Collisions = false;
    
    /// <summary>
    /// The change applies layer-wide, to every object on the Ball and Player1 layers.
    /// </summary>
    public void IgnorePlayer1Collision(bool bIgnore) {
        if (bIgnore != bIsIgnoringPlayer1Collisions) {
            Physics2D.IgnoreLayerCollision(ballLayer, player1Layer, bIgnore);
            bIsIgnoringPlayer1Collisions = bIgnore;
        }
    }

    public void IgnorePlayer2Collision(bool bIgnore) {
        if (bIgnore != bIsIgnoringPlayer2Collisions) {
            Physics2D.IgnoreLayerCollision(ballLayer, player2Layer, bIgnore);
            bIsIgnoringPlayer2Collisions = bIgnore;
        }
    }
    /// <summary>
    /// Every contact clears isBallShotUp after saving it. A head collider may start play, award a
    /// block, take over ShotByPlayer and launch a shot. Other tags damp speed or play sounds. Every
    /// contact except a launched shot raises BallBouncedEvent.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll) 
	{
		bool jumpingAlreadyHandled = false;
	
		// Ignore player collisions if shooting/dunking
		bool wasShotUp = isBallShotUp;
		isBallShotUp = false;


        string collisionTag = coll.collider.gameObject.tag;

        switch(collisionTag) {
            case "Player":
                HeadCollider hc = coll.collider.gameObject.GetComponent<HeadCollider>();
                if (hc != null)
				{
                    // This is the initial touch of the ball on the jump shot. It can bounce between the players. 
                    if (GameLogic.Instance.State == GameState.BALL_IN_PLAY_NOT_TOUCHED)
                    {
                        GameLogic.Instance.SetState(GameState.BALL_IN_PLAY);
                    }

                    // A block is a home player's head touching a ball that was rising after an
                    // away player touched it.
                    if (hc.Player.Basket == GameLogic.HOMEBASKET && lastBounce == BounceLocation.AWAY_PLAYER && wasShotUp)
                    {
                        GameLogic.Instance.DoBonusNotification("Block", 1);
                        GameLogic.Instance.BonusCoins++;
                    }

				    WasDunked = false;
                    ShotByPlayer = hc.Player;
					// Only away-basket players' upward touches start a shot-up phase, so only they
					// can be blocked.
					if (ShotByPlayer.Basket == GameLogic.AWAYBASKET) {
						if (ThisRigidBody.velocity.y > 0) {
							isBallShotUp = true;
						}
					}

													// lastBounce is written after the block check, which
													// needs the previous contact.
													lastBounce = hc.Player.Basket == GameLogic.HOMEBASKET ? BounceLocation.HOME_PLAYER : BounceLocation.AWAY_PLAYER;
                    if (hc.Player.IsShooting()) {
                        // The shot goes along the line from head to ball; a ball right of or level
                        // with the head targets the away hoop.
                        Vector2 vBallToPlayer = (Vector2)transform.position - (Vector2)hc.transform.position;
                        Vector3 vShootTarget = vBallToPlayer.x >= 0 ? GameLogic.Instance.AwayHoop.transform.position : GameLogic.Instance.HomeHoop.transform.position;
                        if (ShotByPlayer.IsUserControlled) {
                            // Shooting at the hoop on THIS SIDE of the screen?
                            bool bMiss = lastBounce == BounceLocation.HOME_PLAYER ? vBallToPlayer.x < 0 : vBallToPlayer.x > 0;
							if (bMiss) { // Random fault
                                vBallToPlayer = new Vector2(vBallToPlayer.x, vBallToPlayer.y * (Random.Range(0, 1.0f) < 0.5f ? 0.3f : 1.7f));
							}
						}

                        Vector3 vPosBall = transform.position;
                        float ballDist = Mathf.Abs(vPosBall.x - vShootTarget.x);

                        float hoopDistance = HoopRightFront - HoopLeftFront;
                        // Strength grows with horizontal distance to the target; a ball halfway
                        // across the span between rim fronts gets 220 + 0.5 × 225 = 332.5.
                        float shotStrength = MinShotStrength + (ballDist / hoopDistance) * LongShotStrength;

						// Minimum shot strength in effect
                        // Allow for adding a momentum to help with shot distance (i.e. vertical shots are longer than horizontal)
                        var playerTossMomentum = hc.Player.GetComponent<Rigidbody2D>().velocity;
                        // A rising player adds 10% of their upward speed, so jumping at 150 adds
                        // 15.
                        if (playerTossMomentum.y > 0)
                        {
                            shotStrength += hc.Player.GetComponent<Rigidbody2D>().velocity.y * 0.1f;
                        }

						if (hc.Player.UseAutoAim(this, vBallToPlayer, shotStrength)) {
							AutoAimShot(hc.Player.Basket, hc.Player.RangeAttributeValue);
						}
						else {
							// On a manual shot the strength is capped at the player's range value.
							shotStrength = Mathf.Min(shotStrength, hc.Player.RangeAttributeValue);
							ThisRigidBody.velocity = vBallToPlayer.normalized * shotStrength;
							// Positive x velocity gets ShotBackspin as is, and negative x velocity
							// gets it negated.
							ThisRigidBody.angularVelocity = ThisRigidBody.velocity.x > 0 ? ShotBackspin : -ShotBackspin;
						}

						GameEvents.Instance.Raise(new ShotTakenEvent() { Shooter = hc.Player });
						GameSounds.Instance.Play("shoot");
						jumpingAlreadyHandled = true;
					}
                }
                break;
            case "Backboard":
                lastBounce = BounceLocation.BACKBOARD;

                var stdSpeed = ThisRigidBody.velocity.magnitude * BackboardBounce;
                ThisRigidBody.velocity = ThisRigidBody.velocity.normalized * stdSpeed;
                GameSounds.Instance.Play("rimHit");
                break;
            case "Rim":
                lastBounce = BounceLocation.RIM;
                // On a dunk, a boing plays only while the ball is rising. A rim hit with no dunk
                // always plays rimHit.
                if (GameLogic.Instance.Ball.WasDunked) {
                    // Play a cool sound for dunking
                    if (ThisRigidBody.velocity.y > 0) {
                        GameSounds.Instance.Play("boing");
                    }
                }
                else {
                    // Play a boing sound
                    GameSounds.Instance.Play("rimHit");
                }
                break;
            case "Floor":
                ShotByPlayer = null;
                lastBounce = BounceLocation.FLOOR;

                // Scale [110f, 350f] to [0f, 1f]
                var minBounceHeight = 110f;
                var maxBounceHeight = 350f;
                // For example, a speed of 230 maps to (230 - 110) / 240 = 0.5; speeds of 110 or
                // less give 0, and speeds of 350 or more give 1.
                float bounceHeightRatio = (ThisRigidBody.velocity.magnitude - minBounceHeight) / (maxBounceHeight - minBounceHeight);
                bounceHeightRatio = Mathf.Clamp01(bounceHeightRatio);

                // The int range excludes 3, so the sound is ballBounce1 or ballBounce2.
                var sound = string.Format("ballBounce{0}", Random.Range(1, 3));
                GameSounds.Instance.Play(sound);

                var stdSpeed2 = ThisRigidBody.velocity.magnitude * FloorBounce;
                ThisRigidBody.velocity = ThisRigidBody.velocity.normalized * stdSpeed2;

                if (bRaiseGameOverOnNextBounce) {
                    // The flag is cleared right after raising, so the period ends only once.
                    GameEvents.Instance.Raise(new PeriodFullyOverEvent());
                    bRaiseGameOverOnNextBounce = false;
                }
                break;
            default:
                break;
        }

		// Bounce listeners are not told about contacts that launched a shot.
		if (!jumpingAlreadyHandled) {
			GameEvents.Instance.Raise(new BallBouncedEvent() { CollidedWith = coll.collider });
		}
	}

	public void AutoAimShot(int targetHoop, float rangeMax) {
		// Home-basket players aim at the right target, the same hoop the basket handler credits
		// them for.
		Vector3 vPosTarget = targetHoop == GameLogic.HOMEBASKET ? vHoopRightTarget : vHoopLeftTarget;
		var vAimedVelocity = transform.CalcAimVelocity(vPosTarget, rangeMax, 200f, 400f);

		// The ball's velocity is replaced only when both aimed components are numbers; otherwise
		// the velocity from the contact stays.
		if (!float.IsNaN(vAimedVelocity.x) && !float.IsNaN(vAimedVelocity.y)) {
			ThisRigidBody.velocity = vAimedVelocity;
		}
	}

    #region Data
	private Vector3 _startPosition = Vector3.zero;
	#endregion

	/// <summary>
	/// Base strength for shots, plus LongShotStrength scaled by distance as a fraction of the span
	/// between rim fronts.
	/// </summary>
	private float MinShotStrength = 220f;
	private float LongShotStrength = 225f; 

	/// <summary>
	/// Used to find the ball's bottom edge for the head-height test in CheckIgnoreCollisions.
	/// </summary>
	private float Radius = 12.5f;
}
