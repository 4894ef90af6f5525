/*
 * Computer-controlled input: the overridden MoveLeft, MoveRight, Jump, Push and Dunk just return
 * flags that Think sets. Update counts down a think timer, and when it expires Think clears every
 * flag and tries jump, push, dunk and move in that order, stopping at the first that acts. Only
 * the move branch rearms the timer, and only when the ball isn't trapped in a corner, so after a
 * jump, push or dunk the AI thinks again on the next frame. Start derives the reach values from
 * the player's attributes, and RecalcGameEqualizer retunes think speed from the score gap. A
 * separate timer decides when to try a burn card.
 */
using System;
using System.Linq;
using UnityEngine;

public class OpponentInput : PlayerInput {
    private const bool ShowDebugAI = false;

    /// <summary>
    /// Optional marker that CheckJump moves to the projected ball position; Start hides it.
    /// </summary>
    public Transform BallHitZone;

    /// <summary>
    /// Optional marker centred on the head and scaled to the jump reach each frame; PHZCorner marks
    /// one corner of it.
    /// </summary>
    public Transform PlayerHitZone;
    public Transform PHZCorner;

    /// <summary>
    /// Seconds ahead that CheckJump projects the ball.
    /// </summary>
    public float FutureBallTime = .5f;
    /// <summary>
    /// Both reach values are overwritten in Start by CalcJumpAIValues, so inspector values here
    /// don't last.
    /// </summary>
    public float JumpWhenWithin = 60f;
    public float JumpHorzWhen = 30f;
    /// <summary>
    /// Seconds between burn card checks, and also the delay handed to the card panel.
    /// </summary>
    private const float BURN_CARD_THOUGHT_FREQ = 4f;
    private float nextBurnCardThought = BURN_CARD_THOUGHT_FREQ;

    /// <summary>
    /// Seconds before the next think after a move; Start and RecalcGameEqualizer replace it from
    /// the player's attribute.
    /// </summary>
    public float ThinkSpeed;//(seconds)
    /// <summary>
    /// Score gap at which the equalizer stops changing.
    /// </summary>
    public float MaxPtDifferential = 8;
    /// <summary>
    /// Margin from a hoop front within which a ball over or under the hoop counts as trapped.
    /// </summary>
    public float BallInCornerDist = 50;

    public Transform DunkZone;
    /// <summary>
    /// The ball must be within this distance of DunkZone for a dunk.
    /// </summary>
    public float DunkZoneRadius = 100;

    private float timeToNextThought = 0;
    private bool _moveLeft = false;
    private bool _moveRight = false;
    private bool _jump = false;
    private bool _dunk = false;
    private bool _push = false;
    /// <summary>
    /// Latched after one random push roll so the AI doesn't reroll on every think; CanPush clears
    /// it when the opponent leaves push range.
    /// </summary>
    private bool pushDecisionMade = false;

    private Player _player;
    private Player ThisPlayer
    {
        get
        {
            if (_player == null)
            {
                _player = GetComponent<Player>();
            }
            return _player;
        }
    }

    private HeadCollider _head;
    private HeadCollider Head
    {
        get
        {
            if (_head == null)
            {
                _head = GetComponentInChildren<HeadCollider>();
            }
            return _head;
        }
    }


    public override bool MoveLeft()
    {
        return _moveLeft;
    }

    public override bool MoveRight()
    {
        return _moveRight;
    }

    public override bool Push(bool bLeft, bool bRight)
    {
        return _push;
    }

    public override bool Jump()
    {
        return _jump;
    }

    public override bool Dunk()
    {
        return _dunk;
    }

    void Start()
    {
        ThinkSpeed = ThisPlayer.ThinkSpeedAttributeValue;
        CalcJumpAIValues();
        // The debug markers start hidden, but Update still positions them.
        if (PlayerHitZone != null)
        {
            PlayerHitZone.gameObject.SetActive(false);
        }
        if (PHZCorner != null)
        {
            PHZCorner.gameObject.SetActive(false);
        }
        if (BallHitZone != null)
        {
            BallHitZone.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clamps the score gap to plus or minus MaxPtDifferential and maps it to 0..1 in
    /// GameEqualizerPct. It then sets the think speed level to 10 minus ten times that value,
    /// scaled by GameAssist with a floor of 0.7. The gap is away minus home when Basket is the away
    /// basket, else home minus away. Example with the default 8: a gap of +4 gives (4+8)/16 = 0.75,
    /// and with GameAssist 1 the level is (10-7.5)*1 = 2.5; a gap of -8 or worse gives level 10.
    /// </summary>
    public void RecalcGameEqualizer()
    {
        float pointDiff = ThisPlayer.Basket == GameLogic.AWAYBASKET ? GameLogic.Instance.AwayScore.Value - GameLogic.Instance.HomeScore.Value : GameLogic.Instance.HomeScore.Value - GameLogic.Instance.AwayScore.Value;
        pointDiff = Mathf.Max(pointDiff, -MaxPtDifferential);
        pointDiff = Mathf.Min(pointDiff, MaxPtDifferential);
        ThisPlayer.GameEqualizerPct = (pointDiff - -MaxPtDifferential) / (MaxPtDifferential - -MaxPtDifferential);
        float gameAssistAdj = Mathf.Max(GlobalPlayerInfo.Instance.GameAssist,0.7f);
        float level = (10 - (ThisPlayer.GameEqualizerPct * 10)) * gameAssistAdj;
        ThisPlayer.ThinkSpeed.Level = level;
        // Re-read after the level change so the new value is used the next time CheckMove rearms
        // the timer.
        ThinkSpeed = ThisPlayer.ThinkSpeedAttributeValue;

    }

    private const float MIN_JUMP_HORZ = 20;
    private const float MAX_JUMP_HORZ = 100;

    private const float MIN_JUMP_PROXIMITY = 50;
    private const float MAX_JUMP_PROXIMITY = 150;

    /// <summary>
    /// Horizontal reach is 20 plus 80 times the speed pct, and vertical reach is 50 plus 100 times
    /// the jump pct; with both pcts at 0.5 that gives 60 and 100.
    /// </summary>
    void CalcJumpAIValues()
    {
        JumpHorzWhen = MIN_JUMP_HORZ + (80 * ThisPlayer.SpeedAttributePct);
        JumpWhenWithin = MIN_JUMP_PROXIMITY + (MAX_JUMP_HORZ * ThisPlayer.JumpAttributePct);
    }
    public void Update()
    {
        timeToNextThought -= Time.deltaTime;
        nextBurnCardThought -= Time.deltaTime;
        // A timer at or below zero runs Think this frame, and it stays there until CheckMove
        // rearms it.
        if (timeToNextThought <= 0)
        {
            Think();
        }
        
        if (PlayerHitZone != null)
        {
            PlayerHitZone.position = Head.transform.position;
            // The box is twice each reach in size; the scale is rewritten only when a reach
            // changes.
            if (PlayerHitZone.localScale.x != (JumpHorzWhen * 2) || PlayerHitZone.localScale.y != (JumpWhenWithin * 2))
            {
                PlayerHitZone.localScale = new Vector3(JumpHorzWhen * 2, JumpWhenWithin * 2, 1);
            }

        }
        if (PHZCorner != null)
        {
            // Marks the point one horizontal reach right of the head and one vertical reach above
            // it.
            this.PHZCorner.transform.position = Head.transform.position + new Vector3(JumpHorzWhen, JumpWhenWithin, 0);
        }
	}

    
    private void Think()
    {
        // Clearing first stops a flag from an earlier cycle from lingering unless a branch sets it
        // again.
        _moveLeft = false;
        _moveRight = false;
        _jump = false;
        _dunk = false;
        _push = false;
        // Priority: jump beats push, push beats dunk, and moving happens only when none of them
        // acted.
        if (!CheckJump())
        {
            if (!CheckPush())
            {
                if (!CheckDunk())
                {
                    CheckMove();
                }
            }
        }
        // The card timer counts down every frame; it is looked at when the AI thinks.
        if (nextBurnCardThought <= 0)
        {
            // An attempted card pauses further checks for 20 seconds; otherwise the next check
            // comes BURN_CARD_THOUGHT_FREQ seconds later.
            if (ConsiderUsingBurnCard())
            {
                nextBurnCardThought = 20f;
            }
            else
            {
                nextBurnCardThought = BURN_CARD_THOUGHT_FREQ;
            }
        }
    }


    /// <summary>
    /// Needs more than 10 seconds left; then a uniform roll in 0..1 times the clutch multiplier
    /// must exceed 0.1. With a multiplier of 1 that is about a 90% chance. On success, the panel
    /// for this player's basket is asked to activate a random card after a 4-second delay.
    /// </summary>
    private bool ConsiderUsingBurnCard()
    {
        var decided = false;
        if (GameTime.Instance.TotalSecondsLeft > 10)
        {
            var decisionPct = UnityEngine.Random.Range(0, 1f) * ThisPlayer.CalcClutchMultiplier();
            if (decisionPct > .1f)
            {
                GameLogic.Instance.GetBurnCardPanel(ThisPlayer.Basket).DelayedActivateRandomCard(BURN_CARD_THOUGHT_FREQ);
                decided = true;
            }
        }

        return decided;
    }

    /// <summary>
    /// Projects the ball FutureBallTime seconds ahead from a point 10 right of and 10 below its
    /// centre. A jump needs the player grounded, the ball falling, the projected point above the
    /// head by less than JumpWhenWithin, and within twice JumpHorzWhen horizontally. Example: a
    /// ball at (100, 200) moving (-40, -100) with 0.5 s gives (110, 190), then (90, 140).
    /// </summary>
    private bool CheckJump()
    {
        bool jump = false;
        
        Vector2 curBallPos = new Vector2(GameLogic.Instance.Ball.transform.position.x + 10, GameLogic.Instance.Ball.transform.position.y - 10);
        Vector2 futureBallPos = curBallPos + GameLogic.Instance.Ball.GetComponent<Rigidbody2D>().velocity * FutureBallTime;
        
        if (BallHitZone != null)
        {
            BallHitZone.position = new Vector3(futureBallPos.x, futureBallPos.y, 0);
        }

        if (ThisPlayer.IsGrounded)
        {
            if (GameLogic.Instance.Ball.GetComponent<Rigidbody2D>().velocity.y < 0)
            {
                // Head minus ball, so a negative x means the ball comes down to the right.
                Vector3 proximity = new Vector2(Head.transform.position.x, Head.transform.position.y) - futureBallPos;
                var proxHeight = futureBallPos.y - Head.transform.position.y;
                if (proxHeight > 0 && proxHeight < JumpWhenWithin && Mathf.Abs(proximity.x) < (JumpHorzWhen * 2))
                {
                    jump = true;
                    _jump = true;
                    // A ball projected to either side steers that way with strength |dx|/reach,
                    // capped at 1. With reach 40 and dx -20 this gives 0.5 to the right.
                    if (proximity.x < 0)
                    {
                        _moveRight = true;
                        ThisPlayer.JumpHorzVelocityOverride = Mathf.Clamp01(Mathf.Abs(proximity.x / JumpHorzWhen));
                    }
                    else if (proximity.x > 0)
                    {
                        _moveLeft = true;
                        ThisPlayer.JumpHorzVelocityOverride = -Mathf.Clamp01(Mathf.Abs(proximity.x / JumpHorzWhen));
                    }
                }
            }
        }
        // With an x difference of exactly 0, the jump goes straight up, sets no direction and
        // leaves JumpHorzVelocityOverride at its earlier value.
        return jump;
    }

    /// <summary>
    /// Makes at most one random roll per approach. If the roll is under PushinessAttributeValue the
    /// AI pushes toward the opponent; either way the decision stays latched until CanPush clears
    /// it.
    /// </summary>
    private bool CheckPush()
    {
        bool push = false;
        if (CanPush(ThisPlayer.MyOpponent))
        {
            if (!pushDecisionMade)
            {
                var pushPct = UnityEngine.Random.Range(0, 1f);
                if (pushPct < ThisPlayer.PushinessAttributeValue)
                {
                    // Positive means the opponent is to the right, so the push heads toward them;
                    // an equal x sets neither direction.
                    var oppDist = ThisPlayer.MyOpponent.transform.position.x - this.transform.position.x;
                    _moveLeft = oppDist < 0;
                    _moveRight = oppDist > 0;
                    push = true;
                    _push = true;
                }
                pushDecisionMade = true;
            }
        }
        return push;
    }

    /// <summary>
    /// Every condition must hold, checked left to right, so the random roll is drawn only when the
    /// rest pass. Dunkiness.LevelPct is then the chance per think: 0.3 dunks on about 30% of
    /// eligible thinks.
    /// </summary>
    private bool CheckDunk()
    {
        bool dunk = false;
        if (ThisPlayer.IsGrounded
            && !_jump
            && !ThisPlayer.IsDunking
            && IsBallWithinDunkZone()
            && ThisPlayer.IsFacingTargetHoop
            && ThisPlayer.IsWithinDunkDistance()
            && !GameLogic.Instance.Ball.IsOverOrUnderHoop()
            && UnityEngine.Random.Range(0, 1f) <= ThisPlayer.Dunkiness.LevelPct)
            {
                _dunk = true;
                dunk = true;
            }
        return dunk;
    }

    private bool IsBallWithinDunkZone()
    {
        // Uses the full 3D distance; DunkZone must be assigned.
        return (DunkZone.position - GameLogic.Instance.Ball.transform.position).magnitude <= DunkZoneRadius;
    }

    /// <summary>
    /// True when the player is grounded, not jumping and not pushing, and the opponent is more than
    /// 20 but less than 90 units away horizontally. Outside that range the push latch resets, but
    /// while airborne or pushing it is left as it is.
    /// </summary>
    private bool CanPush(Player opponent)
    {
        bool push = false;
        if (opponent != null && ThisPlayer.IsGrounded && !ThisPlayer.IsJumping && !ThisPlayer.IsPushing)
        {
            var xDist = Mathf.Abs(opponent.transform.position.x - this.transform.position.x);
            push = xDist > MIN_JUMP_HORZ && xDist < 90;
            if (!push) pushDecisionMade = false;
        }
        return push;
    }
    
    /// <summary>
    /// The corner rule wins when it applies. Otherwise the AI chases a point 10 right of the ball
    /// once the gap exceeds MinDistanceToStartRunning. Between x 160 and 220 any ball to the right
    /// pulls it right, and below -200 a ball further left still sends it right. The left rules
    /// mirror these and apply only when right didn't.
    /// </summary>
    private bool CheckMove()
    {
        if (!CheckBallTrappedInCorner())
        {
            var myPos = this.transform.position.x;
            var ballPos = GameLogic.Instance.Ball.transform.position.x + 10;
            var xDist = ballPos - this.transform.position.x;
            _moveRight = (xDist > MinDistanceToStartRunning()) || (xDist > 0 && myPos > 160 && myPos < 220) || (myPos < -200 && xDist < 0);
            _moveLeft = !_moveRight && ((xDist < -MinDistanceToStartRunning()) || (xDist < 0 && this.transform.position.x < -160 && myPos > -220) || (myPos > 200 && xDist > 0));
            // Only this branch rearms the think timer.
            timeToNextThought = ThinkSpeed;
        }
        return _moveRight || _moveLeft;
    }

    /// <summary>
    /// Applies when the ball is over or under a hoop. Within BallInCornerDist of the left hoop
    /// front with the ball further left, the AI moves toward the ball if it is at or above the top
    /// of its head and away otherwise; the right hoop mirrors this. Returns whether either
    /// direction flag is set.
    /// </summary>
    private bool CheckBallTrappedInCorner()
    {
        if (GameLogic.Instance.Ball.IsOverOrUnderHoop())
        {
            if (this.transform.position.x <= GameLogic.Instance.Ball.HoopLeftFront + BallInCornerDist)
            {
                if (GameLogic.Instance.Ball.transform.position.x < this.transform.position.x)
                {
                    if (GameLogic.Instance.Ball.transform.position.y >= ThisPlayer.TopOfHead.transform.position.y)
                    {
                        _moveLeft = true;
                    }
                    else
                    {
                        _moveRight = true;
                    }
                    return (_moveRight || _moveLeft);
                }
            }
            if (this.transform.position.x >= GameLogic.Instance.Ball.HoopRightFront - BallInCornerDist)
            {
                if (GameLogic.Instance.Ball.transform.position.x > this.transform.position.x)
                {
                    if (GameLogic.Instance.Ball.transform.position.y >= ThisPlayer.TopOfHead.transform.position.y)
                    {
                        _moveRight = true;
                    }
                    else
                    {
                        _moveLeft = true;
                    }
                }
            }
        }
        return (_moveRight || _moveLeft);
    }
    private float MinDistanceToStartRunning()
    {
        // Faster players start running at smaller gaps: 20 times one minus the speed pct, so 0.75
        // gives 5 units and 0 gives 20.
        return (1 - ThisPlayer.SpeedAttributePct) * MIN_JUMP_HORZ;
    }
}
