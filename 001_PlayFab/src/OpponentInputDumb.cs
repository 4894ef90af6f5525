/*
 * Simpler computer input with polled flags like OpponentInput, but only for moving and jumping.
 * Each think clears the flags and tries, in order, a jump during the "Jump Ball" animation, a jump
 * whose head path crosses the ball's projected path, and a move toward the ball. Each branch that
 * acts sets the think timer: 1 s after a jump, 0.1 s while waiting in the jump ball, and 0.05 s
 * after a move. Jump reach comes straight from the player's Jump and Speed levels.
 */
using System.Linq;
using UnityEngine;

public class OpponentInputDumb : PlayerInput {

    private float timeToNextThought = 0;
    private bool _moveLeft = false;
    private bool _moveRight = false;
    private bool _jump = false;

    private Player _player;

    /// <summary>
    /// Vertical reach runs from 50 to 200 and horizontal from 10 to 60 as the levels go from 0 to
    /// 1; at 0.5 they give 125 and 35.
    /// </summary>
    private float JumpHeight { get { return 50 + (_player.Jump.LevelPct * 150); } }
    private float JumpHorz { get { return 10 + (_player.Speed.LevelPct * 50); } }

    void Awake()
    {
        // Cached once here; every check below relies on it.
        _player = GetComponent<Player>();
    }

    public override bool MoveLeft()
    {
        return _moveLeft;
    }

    public override bool MoveRight()
    {
        return _moveRight;
    }

    public override bool Jump()
    {
        return _jump;
    }


    public void Start()
    {
    }

    public void Update()
    {
        timeToNextThought -= Time.deltaTime;
        if (timeToNextThought <= 0)
        {
            Think();
        }
		
	}

    private void Think()
    {
        _moveLeft = false;
        _moveRight = false;
        _jump = false;
        if (!CheckJumpBall())
        {
            if (!CheckJump())
            {
                CheckMove();
            }
        }
    }

    /// <summary>
    /// Acts only once the player is loaded, the ball is within 20 of x 0 and the "Jump Ball"
    /// animation is playing. A fresh random height from 170 to 240 is drawn each think. When the
    /// falling ball drops below that height, the AI jumps moving left and waits 1 s; otherwise it
    /// looks again in 0.1 s.
    /// </summary>
    private bool CheckJumpBall()
    {
        bool jump = false;
        if (_player != null && _player.IsLoaded)
        {
            var ballX = GameLogic.Instance.Ball.transform.position.x;
            if (Mathf.Abs(ballX) < 20 && _player.BoneAnimations.IsPlaying("Jump Ball"))
            {
                float BALL_JUMP_HEIGHT = 170f + (UnityEngine.Random.Range(0f, 1f) * 70f);
                var checkHeight = GameLogic.Instance.Ball.GetComponent<Rigidbody2D>().velocity.y < 0
                    && GameLogic.Instance.Ball.transform.position.y < BALL_JUMP_HEIGHT;
                if (checkHeight)
                {
                    _moveLeft = true;
                    _jump = true;
                    timeToNextThought = 1f;
                    jump = true;
                }
                else
                {
                    timeToNextThought = .1f;
                }
            }
        }
        return jump;
    }

    /// <summary>
    /// Tries a straight jump first, then one to the left, then one to the right, and takes the
    /// first whose path crosses the ball.
    /// </summary>
    private bool CheckJump()
    {
        bool jump = CheckJump(new Vector2(0, JumpHeight));
        if (!jump)
        {
            jump = CheckJump(new Vector2(-JumpHorz, JumpHeight));
        }
        if (!jump)
        {
            jump = CheckJump(new Vector2(JumpHorz, JumpHeight));
        }
        return jump;
    }

    /// <summary>
    /// Skipped when the ball is over or under a hoop or rising faster than 30. The ball segment
    /// runs from 10 right of and 10 below its centre to where it will be in 0.5 s. The head segment
    /// runs from the top of the head to that point plus jumpDist. A crossing sets the jump, a
    /// direction from the sign of jumpDist.x and a 1 s wait.
    /// </summary>
    private bool CheckJump(Vector2 jumpDist)
    {


        if (!GameLogic.Instance.Ball.IsOverOrUnderHoop())
        {
            if (GameLogic.Instance.Ball.transform.GetComponent<Rigidbody2D>().velocity.y <= 30)
            {
                var curBallPos = new Vector2(GameLogic.Instance.Ball.transform.position.x + 10, GameLogic.Instance.Ball.transform.position.y - 10);
                var futureBallPos = curBallPos + GameLogic.Instance.Ball.GetComponent<Rigidbody2D>().velocity * .5f;

                var curPlayerPos = new Vector2(_player.TopOfHead.position.x, _player.TopOfHead.position.y);
                var futurePlayerPos = curPlayerPos + jumpDist;

                // _jump is assigned directly, so a miss leaves it false for the next probe.
                _jump = IsLinesCrossing(curBallPos, futureBallPos, curPlayerPos, futurePlayerPos);
                if (_jump)
                {
                    _moveLeft = Mathf.Sign(jumpDist.x) < 0;
                    _moveRight = Mathf.Sign(jumpDist.x) > 0;
                    timeToNextThought = 1f;
                }
            }
        }
        return _jump;
    }

    //http://www.gamedev.net/topic/626417-c-txy-from-intersectionpoint-of-two-points-on-two-lines/
    private static bool IsLinesCrossing(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Segment test without division. With t the cross product of the two directions, k/t is
        // the position along p1 to p2 and r/t the position along p3 to p4, and both must lie in
        // 0..1. Parallel segments (t of 0) count as not crossing. Example: p1 (0,0), p2 (10,0), p3
        // (5,-5), p4 (5,5) give t 100, k 50 and r 50, both halves, so the result is true.
        var s1 = p2 - p1;
        var s2 = p3 - p4;
        var s3 = p1 - p3;
        var k = s2.y * s3.x - s2.x * s3.y;
        var t = s1.y * s2.x - s1.x * s2.y;
        var r = s1.x * s3.y - s1.y * s3.x;
        var rt = t;
        var result = true;
        if (t == 0 || rt == 0) result = false;
        else if (t > 0)
        {
            if (k < 0 || k > t) result = false;
        }
        else if (k > 0 || k < t) result = false;

        if (result)
        {
            // The same sign-aware range check for r: 0..t when t is positive, t..0 when negative.
            if (rt > 0)
            {
                if (r < 0 || r > rt) result = false;
            }
            else if (r > 0 || r < rt) result = false;
        }
        return result;
    }

    /// <summary>
    /// Uses the same chase rules as OpponentInput, but rearms the timer for only 0.05 s.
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
            timeToNextThought = .05f;
        }
        return _moveRight || _moveLeft;
    }

    /// <summary>
    /// Works like OpponentInput's corner check but with no margin: the player must be at or beyond
    /// the hoop front itself.
    /// </summary>
    private bool CheckBallTrappedInCorner()
    {
        if (GameLogic.Instance.Ball.IsOverOrUnderHoop())
        {
            if (this.transform.position.x <= GameLogic.Instance.Ball.HoopLeftFront)
            {
                if (GameLogic.Instance.Ball.transform.position.x < this.transform.position.x)
                {
                    if (GameLogic.Instance.Ball.transform.position.y >= _player.TopOfHead.transform.position.y)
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
            if (this.transform.position.x >= GameLogic.Instance.Ball.HoopRightFront)
            {
                if (GameLogic.Instance.Ball.transform.position.x > this.transform.position.x)
                {
                    if (GameLogic.Instance.Ball.transform.position.y >= _player.TopOfHead.transform.position.y)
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
        // A speed pct of 0.5 gives 10 units.
        return (1-_player.SpeedAttributePct) * 20;
    }
}
