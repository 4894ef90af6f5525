/*
 * Plays 5BBall matches through the host's commands and checks what each step leaves behind: game
 * state, clock, scores, card points, the computer player, bonus coins, pauses, results and faces.
 * MatchTest reaches the match in one of two ways: through the menus (ToMatch) or by loading the
 * scene directly (StartMatch). It then supplies the moves a test builds on: the jump-ball tip, a
 * basket at a given hoop, and a header off player 1's head. Random.InitState fixes Unity's random
 * draws so that throws and AI choices repeat from run to run.
 */
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

// The match (5BBall): each job from the menu, then the rules it rests on. The host plays the physics
// engine: it brings the tossed ball down, moves it through a hoop, lifts a jumper off the floor, hits heads.
public abstract class MatchTest : GameTest
{
    /// <summary>
    /// Read anew on each use, so after a scene load or Restart it is the current match's instance.
    /// </summary>
    protected static GameLogic GL => GameLogic.Instance;

    // From the menu: the first owned card equipped, the opponent's cards dealt as given.
    protected void ToMatch(int seed, params BurnCard[] opponentCards)
    {
        // Seeded before the menus, so every random draw from here into the match repeats.
        Random.InitState(seed);
        ToMainMenu();
        Do("click QuickGame1PButton", "wait 1");
        // Set after the quick-game click, while the versus screen is open, so StartGameButton
        // carries these slots into the match.
        GlobalPlayerInfo.Instance.CurrentCards = new[] { 0, -1, -1 };
        // An empty list leaves whatever opponent cards the game has already dealt.
        if (opponentCards.Length > 0) GlobalPlayerInfo.Instance.OpponentCards = opponentCards.ToList();
        Do("click StartGameButton");
        // Polls for up to 10 s (100 steps of 0.1 s). It does not fail on its own; later asserts
        // catch a missed scene.
        for (int i = 0; i < 100 && EngineLoop.CurrentScene != "5BBall"; i++) Do("wait 0.1");
        // One more step, so the match scene's first frame has run before the test looks at it.
        Do("wait 0.1");
    }

    // Straight into the match, set up as the versus screen leaves it.
    protected void StartMatch(params BurnCardEffect[] opponentCards)
    {
        Random.InitState(1);
        GlobalPlayerInfo.Instance.CurrentOpponent = "Braaains";
        // Each requested effect becomes a BurnCard built with a second argument of 4.
        GlobalPlayerInfo.Instance.OpponentCards = opponentCards.Select(e => new BurnCard(e, 4)).ToList();
        EngineLoop.LoadScene("5BBall");
        Do("wait 0.1");
    }

    // Waits for the jump-ball toss and brings the ball down: ball in play.
    protected void Tip()
    {
        // Polls for up to 10 s (200 steps of 0.05 s) for the toss. The downward velocity then
        // counts as the ball coming down, and the first test shows this starts play as
        // BALL_IN_PLAY_NOT_TOUCHED.
        for (int i = 0; i < 200 && GL.State != GameState.JUMP_BALL_IN_AIR; i++) Do("wait 0.05");
        Do("velocity basketball 0 -100", "wait 0.05");
    }

    // Down through the hoop at x (240 the away hoop, where the home side scores; -240 the home hoop).
    protected void Basket(int x) => Do($"move basketball {x} 80", "wait 0.05", $"move basketball {x} 20", "wait 0.05");

    // Player 1 jumps and the ball hits the right of his head; the seed decides the shot's luck.
    protected void ShootOffHead(int seed = 15)
    {
        // The jump is pressed first, so the head position below is read after the jump has
        // started.
        Do("press UpArrow", "release UpArrow");
        Vector3 head = GL.Player1.ThisHeadCollider.transform.position;
        // Seeded right before the hit, so the shot's random draw depends only on the seed and not
        // on how long the test ran.
        Random.InitState(seed);
        Do($"move basketball {head.x + 5} {head.y + 10}", "hit basketball HeadCollider#1");
    }

    /// <summary>
    /// Gives a panel as "EFFECT:points" for all three cards, e.g. "HOT_SHOT:2,NONE:0,NONE:0", so
    /// whole panels compare as strings.
    /// </summary>
    protected static string Cards(BurnCardPanel p) => string.Join(",", new[] { p.Card1, p.Card2, p.Card3 }.Select(c => c.CardInfo.Effect + ":" + c.CurrentPoints));
}

public class MatchTests : MatchTest
{
    [Fact]
    public void MatchRunsFromJumpBallThroughABasketToTimesUpAndResults()
    {
        ToMatch(1);
        Player p1 = GL.Player1, p2 = GL.Player2;
        // Only player 2 carries OpponentInput, the component the computer plays through.
        Assert.True(p1.IsUserControlled && p1.GetComponent<OpponentInput>() == null && p2.GetComponent<OpponentInput>() != null);
        Assert.Equal(new[] { "Ace", "Braaains" }, new[] { p1.GetPlayerName(), p2.GetPlayerName() });
        Assert.Equal(GlobalContent.Instance.GetPlayerInfo("Ace").Jump, p1.Jump.Level);
        Assert.Equal(BurnCardEffect.HOT_SHOT, GL.Player1BurnCards.Card1.CardInfo.Effect);
        Assert.Equal(GlobalPlayerInfo.Instance.OpponentCards, GL.Player2BurnCards.Cards);
        // Before the jump ball the physics is paused and both players stand on the floor.
        Assert.True(GL.State == GameState.PRE_JUMP_BALL && GL.IsPhysicsPaused && p1.IsGrounded && p2.IsGrounded);

        float whistle = 0;
        while (GL.State == GameState.PRE_JUMP_BALL)
        {
            Do("wait 0.05");
            // Records the time of the first whistle log. The toss is expected about one second
            // later, and the 0.9 to 1.1 s range allows for the 0.05 s polling.
            if (whistle == 0 && Logged("sound: whistle")) whistle = Time.time;
        }
        Assert.InRange(Time.time - whistle, 0.9f, 1.1f);
        Assert.Equal(GameState.JUMP_BALL_IN_AIR, GL.State);
        Assert.InRange(GL.Ball.Velocity.y, 300, 449);
        Do("velocity basketball 0 -100", "wait 0.05");
        Assert.True(GL.State == GameState.BALL_IN_PLAY_NOT_TOUCHED && !GL.IsPhysicsPaused && GameTime.Instance.IsRunning);

        // A basket at 240 is the home side's, giving 2-0 and two points on player 1's first card.
        Basket(240);
        Assert.Equal((2, 0), (GL.HomeScore.Value, GL.AwayScore.Value));
        Assert.True(Logged("EventNotification: Score!!"));
        Assert.Equal(2, GL.Player1BurnCards.Card1.CurrentPoints);
        double left = GameTime.Instance.TotalSecondsLeft;
        Do("wait 1.5");
        Assert.Equal(GameState.PRE_JUMP_BALL, GL.State);
        // In the 1.5 s before the next jump ball the clock does not run.
        Assert.Equal(left, GameTime.Instance.TotalSecondsLeft);

        Tip();
        Do("wait 18");
        Assert.Equal(0, GameTime.Instance.TotalSecondsLeft);
        // Eighteen seconds run the clock to zero, but TIME'S UP is logged only after the ball
        // reaches the floor.
        Assert.False(Logged("TIME'S UP"));
        Do("hit basketball Floor", "wait 1.6");
        Assert.True(Logged("EventNotification: TIME'S UP") && GL.Results.isActiveAndEnabled);
        Assert.Equal(1, GlobalPlayerInfo.Instance.CareerWins);
    }

    [Fact]
    public void APauseWhileTheJumpBallIsInTheAirIsReleasedByContinue()
    {
        ToMatch(1);
        for (int i = 0; i < 200 && GL.State != GameState.JUMP_BALL_IN_AIR; i++) Do("wait 0.05");
        Do("key Escape", "click ContinueFromPauseButton", "wait 0.05");
        // After Continue the ball is physical again and still rising, so the pause did not wipe
        // the toss velocity.
        Assert.True(!GL.IsPhysicsPaused && !GL.Ball.GetComponent<Rigidbody2D>().isKinematic && GL.Ball.Velocity.y > 0);
    }

    [Fact]
    public void ATieGoesToOvertimeWithHalfTheClockAndTheSameCards()
    {
        ToMatch(1);
        Tip();
        Basket(-240);
        // Read after player 2's basket, so the points that basket added to player 2's cards are
        // part of the comparison.
        string p2Cards = Cards(GL.Player2BurnCards);
        Tip();
        Basket(240);
        Tip();
        Do("wait 18", "hit basketball Floor", "wait 3.1");
        Assert.True(Logged("EventNotification: OVERTIME") && !GL.Results.isActiveAndEnabled);
        Assert.Equal(GameState.PRE_JUMP_BALL, GL.State);
        // After the 2-2 tie the clock restarts at 9 s, half of the 18 s that ran out the
        // regulation clock.
        Assert.Equal(9, GameTime.Instance.TotalSecondsLeft);
        // Overtime keeps both panels as they were: player 1 still holds HOT_SHOT with 2 points.
        Assert.Equal("HOT_SHOT:2,NONE:0,NONE:0" + p2Cards, Cards(GL.Player1BurnCards) + Cards(GL.Player2BurnCards));
        Tip();
        Basket(240);
        Tip();
        Do("wait 9", "hit basketball Floor", "wait 1.6");
        Assert.True(GL.Results.isActiveAndEnabled);
        Assert.Equal(1, GlobalPlayerInfo.Instance.CareerWins);
    }

    [Fact]
    public void KeysAndButtonsRunJumpPushDunkAndHeadTheBallAtAHoop()
    {
        ToMatch(1);
        Tip();
        Player p1 = GL.Player1, p2 = GL.Player2;
        Do("press RightArrow", "wait 0.1");
        // RightArrow turns player 1 toward the hoop at 240, the one the home side scores on.
        Assert.True(p1.TheRigidBody.velocity.x > 0 && p1.IsFacingTargetHoop && p1.BoneAnimations.IsPlaying("Running"));
        Do("release RightArrow", "click LeftButtonDown", "wait 0.1");
        Assert.True(p1.TheRigidBody.velocity.x < 0 && !p1.IsFacingTargetHoop);
        Do("click LeftButtonUp", "click JumpButtonDown", "click JumpButtonUp");
        Assert.True(p1.IsJumping);
        // The jump sets vertical velocity exactly to the Jump stat's value.
        Assert.Equal(p1.Jump.Value, p1.TheRigidBody.velocity.y);

        Do("wait 1", "key LeftArrow");
        // Player 2 is placed 30 to the left of player 1, who faces left after LeftArrow. The host
        // then fires the push animation's PushMidWay event, which makes the push land.
        Do($"move Player2_* {p1.transform.position.x - 30} -24", "key DownArrow", "trigger Player1_* PushMidWay");
        Assert.True(p2.IsStunned && p2.TheRigidBody.velocity.x < 0);
        Do("wait 1", "key RightArrow", "move Player2_* -20 -24", "key DownArrow");
        // While pushing, player 1 stands still on x.
        Assert.True(p1.IsPushing && p1.TheRigidBody.velocity.x == 0);
        Do("trigger Player1_* PushMidWay");
        Assert.True(p2.IsStunned);
        // Facing right, the push throws player 2 to the right at 600 to 700.
        Assert.InRange(p2.TheRigidBody.velocity.x, 600, 700);
        Do("wait 1");
        Assert.False(p2.IsStunned || p1.IsPushing);

        ShootOffHead();
        Assert.Equal(GameState.BALL_IN_PLAY, GL.State);
        Assert.True(GL.Ball.Velocity.x > 0 && GameSounds.Instance.LastSound == "shoot");

        // Pressing jump again in the air away from the hoop logs the boing sound and starts no
        // dunk.
        Do("wait 1", "press UpArrow", "release UpArrow", "press UpArrow", "release UpArrow");
        Assert.True(Logged("sound: boing") && !p1.IsDunking);
        // At x = 150 and lifted to y = 30, player 1 is in the air; the next press starts a dunk
        // toward the hoop at 240.
        Do("wait 1", "move Player1_* 150 -24", "press UpArrow", "release UpArrow", "move Player1_* 150 30", "wait 0.05");
        Assert.False(p1.IsGrounded);
        Do("press UpArrow", "release UpArrow");
        Assert.True(p1.IsDunking && p1.BoneAnimations.IsPlaying("Dunk1Up") && p1.TheRigidBody.velocity.x > 0);
        Do("move Player1_* 150 -24", "wait 0.05");
        Assert.True(p1.IsGrounded && !p1.IsDunking);
    }

    // Seed 15 draws 0.56 for the shot: Ace (Shoot 0.6, clutch 0.275) is aimed when skill x distance x clutch beats it.
    [Theory]
    [InlineData(60, false, 9, false)]
    [InlineData(60, true, 2, true)]
    [InlineData(170, false, 0, true)]
    public void AHeaderIsAimedByShootingSkillDistanceAndClutch(int x, bool behind, double secondsLeft, bool aimed)
    {
        StartMatch();
        // Being behind 0-2 is the only difference between the first two rows.
        if (behind)
        {
            Tip();
            Basket(-240);
        }
        Tip();
        while (GameTime.Instance.TotalSecondsLeft > secondsLeft) Do("wait 0.1");
        Do($"move Player1_* {x} -24", "wait 0.05");
        ShootOffHead();
        // An aimed header has zero spin. The first two rows differ only in score and clock, so
        // clutch alone turns the x = 60 header aimed; at x = 170 it is aimed even without clutch.
        Assert.Equal(aimed, GL.Ball.GetComponent<Rigidbody2D>().angularVelocity == 0);
    }

    [Fact]
    public void TheComputerPlaysACardSlowsDownWhenAheadChasesTheBallJumpsDunksAndPushes()
    {
        // Seed 9 and three cards at 4 points each. Two baskets put the computer 4-0 ahead.
        ToMatch(9, new BurnCard(BurnCardEffect.GROW_BIG, 4), new BurnCard(BurnCardEffect.SLOW_OPPONENT, 4), new BurnCard(BurnCardEffect.HIGH_FLYER, 4));
        Player p2 = GL.Player2;
        var ai = p2.GetComponent<OpponentInput>();
        float thinkWhenLevel = ai.ThinkSpeed;
        Tip();
        Basket(-240);
        Tip();
        Basket(-240);
        // Polls for up to 5 s for the computer to play a card. The card is expected to pause the
        // game and to come from the third slot.
        for (int i = 0; i < 100 && GL.Player2BurnCards.ActivatedCard == null; i++) Do("wait 0.05");
        Assert.True(GL.IsGamePaused && GL.Player2BurnCards.ActivatedCard == GL.Player2BurnCards.Card3);
        // Being ahead raises ThinkSpeed above the value read while the score was level.
        Assert.True(ai.ThinkSpeed > thinkWhenLevel);

        Do("wait 5");
        Tip();
        // With player 1 far right and the ball resting at -150, player 2 is expected to run left
        // toward the ball and face the hoop it scores on.
        Do("move Player1_* 220 -24", "move basketball -150 0", "velocity basketball 0 0", "wait 0.5");
        Assert.True(p2.TheRigidBody.velocity.x < 0 && p2.BoneAnimations.IsPlaying("Running") && p2.IsFacingTargetHoop);
        Vector3 head = p2.ThisHeadCollider.transform.position;
        // The ball falls onto player 2's head from 60 above, and player 2 is expected to jump for
        // it.
        Do($"move basketball {head.x} {head.y + 60}", "velocity basketball 0 -20", "wait 0.4");
        Assert.True(p2.IsJumping);
        Do("hit basketball HeadCollider#2", "wait 1");
        Assert.Equal(GameState.BALL_IN_PLAY, GL.State);
        Do("move basketball 100 0", "velocity basketball 0 0", "wait 0.5");
        head = p2.ThisHeadCollider.transform.position;
        // Dropped 30 to the left of the head, the ball draws a jump that also moves left.
        Do($"move basketball {head.x - 30} {head.y + 60}", "velocity basketball 0 -20", "wait 0.4");
        Assert.True(p2.IsJumping && p2.TheRigidBody.velocity.x < 0);
        Do("velocity basketball 0 0", "wait 1");

        Do("move Player2_* -100 -24", "move basketball -140 40", "velocity basketball 0 0");
        for (int i = 0; i < 100 && !p2.IsJumping; i++) Do("wait 0.05");
        // Once player 2 has jumped, the host lifts him to y = 30 near the ball at -140; the check
        // expects a dunk.
        Do("move Player2_* -100 30", "wait 0.15");
        Assert.True(p2.IsDunking && p2.BoneAnimations.IsPlaying("Dunk1Up"));

        Do("wait 1", "move Player2_* 0 -24", "move basketball 0 100");
        // Player 1 is moved back and forth between x = 200 and -50, up to 20 times, until the
        // computer pushes. The host then reports the hit.
        for (int i = 0; i < 20 && !p2.IsPushing; i++) Do("move Player1_* 200 -24", "wait 0.05", "move Player1_* -50 -24", "wait 0.05");
        Do("hit PushHand#2 BodyCollider#1");
        Assert.True(GL.Player1.IsStunned && GL.Player1.TheRigidBody.velocity.x < 0);
    }

    [Fact]
    public void TheComputerPlaysItsFullCardWhenALaterSlotIsNotFull()
    {
        ToMatch(9, new BurnCard(BurnCardEffect.GROW_BIG, 10), new BurnCard(BurnCardEffect.SLOW_OPPONENT, 4), new BurnCard(BurnCardEffect.HIGH_FLYER, 8));
        Tip();
        Basket(-240);
        Tip();
        Basket(-240);
        for (int i = 0; i < 100 && GL.Player2BurnCards.ActivatedCard == null; i++) Do("wait 0.05");
        // Card2 is played here, while the all-4 deal in the previous test played Card3.
        Assert.Equal(GL.Player2BurnCards.Card2, GL.Player2BurnCards.ActivatedCard);
    }

    [Fact]
    public void SwishesBasketsInARowADunkAPushAndABlockEarnBonusCoins()
    {
        ToMatch(1);
        Tip();
        ShootOffHead();
        Basket(240);
        Assert.True(Logged("BonusNotification: SWISH +1"));
        Tip();
        ShootOffHead();
        Basket(240);
        Assert.True(Logged("BonusNotification: 2 IN A ROW + SWISH +3"));

        Tip();
        ShootOffHead();
        Do("move Player1_* 150 -24", "press UpArrow", "release UpArrow", "move Player1_* 150 30", "wait 0.05", "press UpArrow", "release UpArrow");
        // The host reports the dunk hands touching the ball and fires the DunkThrow animation
        // event, which marks the ball as dunked.
        Do("hit DunkHands#1 basketball", "trigger Player1_* DunkThrow");
        Assert.True(GL.Ball.WasDunked);
        Basket(240);
        Assert.True(Logged("BonusNotification: 3 IN A ROW + DUNK +5"));

        Tip();
        Do("move Player2_* -20 -24", "key DownArrow", "trigger Player1_* PushMidWay");
        Assert.True(Logged("BonusNotification: Push +1"));
        Vector3 head = GL.Player2.ThisHeadCollider.transform.position;
        // Rising from just above player 2's head, the ball touches player 2's head and then player
        // 1's, which counts as player 1's block.
        Do($"move basketball {head.x} {head.y + 10}", "velocity basketball 0 100", "hit basketball HeadCollider#2", "hit basketball HeadCollider#1");
        Assert.True(Logged("BonusNotification: Block +1"));
        // 1 (swish) + 3 (two in a row with a swish) + 5 (three in a row with a dunk) + 1 (push) +
        // 1 (block) = 11.
        Assert.Equal(11, GL.BonusCoins);
    }

    [Fact]
    public void ACardFillsWithBasketsPlaysItsPowerForItsTimeAndIsUsedUp()
    {
        ToMatch(1);
        BurnCardComponent card = GL.Player1BurnCards.Card1;
        BurnCard hotShot = GlobalPlayerInfo.Instance.MyCards[0];
        for (int points = 2; points <= 6; points += 2)
        {
            Do("click Player1Card1");
            // Clicking a card that is not full starts no animation.
            Assert.False(card.IsAnimating);
            Tip();
            Basket(240);
            Assert.Equal(points, card.CurrentPoints);
        }
        // Full after three baskets (6 points), the card is played. About 2.6 s later the game is
        // still paused for the card's animation.
        Do("click Player1Card1", "wait 2.6");
        Assert.True(GL.IsGamePaused && card.IsAnimating);
        Do("wait 0.2");
        Assert.True(!GL.IsGamePaused && card.IsActivated && Active("HOT_SHOT(Clone)"));
        // The played card leaves MyCards as soon as it activates. The later Restart shows this was
        // saved to the data folder.
        Assert.DoesNotContain(hotShot, GlobalPlayerInfo.Instance.MyCards);

        Tip();
        ShootOffHead();
        Assert.True(GL.Ball.FlamesTrail.activeSelf && GL.Ball.Velocity.x > 0);
        Basket(240);
        Assert.True(Logged("sound: kaboom"));
        Tip();
        // Polls for up to 20 s (40 steps of 0.5 s) for the card's time to run out.
        for (int i = 0; i < 40 && !card.IsUsed; i++) Do("wait 0.5");
        Assert.True(card.IsUsed && TextOf("UsedText") == "USED" && !Active("HOT_SHOT(Clone)"));
        Assert.False(GL.Ball.FlamesTrail.activeSelf);

        Restart();
        Assert.DoesNotContain(GlobalPlayerInfo.Instance.MyCards, c => c.Effect == BurnCardEffect.HOT_SHOT);
    }

    [Fact]
    public void AFullCardIsFilledOnceThoughMoreBasketsFollow()
    {
        ToMatch(1);
        int filled = 0;
        GameEvents.Instance.AddListener<BurnCardFilledEvent>(e => filled++);
        for (int i = 0; i < 4; i++)
        {
            Tip();
            Basket(240);
        }
        // Four baskets would add 8 points, but the card stops at 6 and the filled event fires only
        // once.
        Assert.Equal((6, 1), (GL.Player1BurnCards.Card1.CurrentPoints, filled));
    }

    [Fact]
    public void EscapeThePauseButtonAndLosingFocusPauseContinueResumesQuitConfirmsAndLeaves()
    {
        ToMatch(1);
        Tip();
        // The velocity set here is the value each pause must zero and each Continue must restore.
        Do("velocity basketball 30 -100");
        foreach (string pause in new[] { "key Escape", "click PauseButton", "focus off" })
        {
            Do(pause, "wait 0.05");
            double left = GameTime.Instance.TotalSecondsLeft;
            Do("wait 1");
            Assert.True(Active("PauseMenu") && GL.IsGamePaused && GL.IsPhysicsPaused && !GlobalContent.Instance.MusicEnabled);
            // The clock is read after the pause and checked again one second later: it must not
            // move.
            Assert.Equal(left, GameTime.Instance.TotalSecondsLeft);
            Assert.Equal(Vector2.zero, GL.Ball.Velocity);
            Do("focus on", "click ContinueFromPauseButton");
            Assert.True(!Active("PauseMenu") && GameTime.Instance.IsRunning && GlobalContent.Instance.MusicEnabled);
            Assert.Equal(new Vector2(30, -100), GL.Ball.Velocity);
        }
        Do("key Escape", "wait 0.05", "click QuitFromPauseButton", "key Escape", "wait 0.05");
        // Escape in the quit confirmation goes back to the pause menu instead of closing it.
        Assert.True(Active("PauseMenu") && !Active("ConfirmQuitMenu"));
        Do("click QuitFromPauseButton", "click ConfirmQuitButton", "wait 2");
        Assert.True(Logged("Analytics event: Game|Quit|Braaains|0"));
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
    }

    [Fact]
    public void QuittingATournamentGameLeavesItLostToTheBracket()
    {
        GlobalPlayerInfo.Instance.CurrentGameMode = "Tournament";
        // The user plays as Ace, the away player. The test keeps this object to read the scores
        // written back into it.
        TournamentGame game = GlobalPlayerInfo.Instance.CurrentTournament.GameInProgress = new TournamentGame { PlayerHome = "Braaains", PlayerAway = "Ace" };
        StartMatch();
        Tip();
        Basket(240);
        Do("key Escape", "wait 0.05", "click QuitFromPauseButton", "click ConfirmQuitButton");
        for (int i = 0; i < 50 && EngineLoop.CurrentScene != "3Tournament"; i++) Do("wait 0.1");
        Assert.Equal("3Tournament", EngineLoop.CurrentScene);
        // The user scored 2 before quitting, yet the bracket game holds 1 for Braaains, the home
        // player, and 0 for the away player.
        Assert.Equal((1, 0), (game.HomeScore, game.AwayScore));
    }

    [Fact]
    public void ThePushAndDunkTipsShowOnceAndStaySeen()
    {
        ToMatch(1);
        Tip();
        // Player 2's push hand reaches player 1's body. The first time this happens, the push tip
        // pauses the game.
        Do("hit PushHand#2 BodyCollider#1", "wait 1.1");
        Assert.True(Active("PushTip") && GL.IsGamePaused);
        Do("click PushTipContinueButton", "wait 1.1");
        Assert.False(Active("PushTip") || GL.IsGamePaused);
        // The ball moving left high near -150 brings up the dunk tip the first time.
        Do("move basketball -150 40", "velocity basketball -50 0", "wait 0.3");
        Assert.True(Active("DunkTip") && GL.IsGamePaused);
        Do("click DunkTipContinueButton", "wait 1.1");
        Assert.False(Active("DunkTip") || GL.IsGamePaused);
        Do("hit PushHand#2 BodyCollider#1", "wait 1.1");
        Assert.False(Active("PushTip"));

        Restart();
        // Both tips' seen flags survive Restart, so in the new match neither tip shows and nothing
        // pauses.
        Assert.True(GlobalPlayerInfo.Instance.ShowedPushTip && GlobalPlayerInfo.Instance.ShowedDunkTip);
        StartMatch();
        Tip();
        Do("hit PushHand#2 BodyCollider#1", "move basketball -150 40", "velocity basketball -50 0", "wait 1.1");
        Assert.False(Active("PushTip") || Active("DunkTip") || GL.IsGamePaused);
    }

    static string Tmp(string name) => Get<TMPro.TextMeshProUGUI>(name).text;

    // Full time after one swished basket by the user: 2 points and 1 bonus coin.
    void WinTwoToNothing()
    {
        Tip();
        ShootOffHead();
        Basket(240);
        Tip();
        // Called on a fresh match, this wins 2-0. After the opponent's two baskets in the loss
        // test, it ends 4-2.
        Do("wait 18", "hit basketball Floor", "wait 1.6");
    }

    [Fact]
    public void AWinShowsPointsBonusAndMultiplierAddsTheCoinsThenTheMenuLeadsToTheVersusScreen()
    {
        ToMatch(1);
        int coins = GlobalPlayerInfo.Instance.CoinTotal, server = ServerCoins();
        WinTwoToNothing();
        Assert.Equal(new[] { "YOU WON!", "2", "1", "X1.5" }, new[] { Tmp("ResultText"), Tmp("PointsScored"), Tmp("BonusCoins"), Tmp("WinMultiplier") });
        Assert.Equal(1, GlobalPlayerInfo.Instance.CareerWins);
        Do("wait 9.5");
        // Points plus bonus times the multiplier: (2 + 1) × 1.5 = 4.5, shown as 5.
        Assert.Equal("5", Tmp("TotalCoins"));
        // The same 5 coins are added both locally and on the server.
        Assert.Equal((coins + 5, server + 5), (GlobalPlayerInfo.Instance.CoinTotal, ServerCoins()));
        Assert.True(Active("TopBar") && Active("TapToContinue"));
        Do("click TapToContinueButton", "wait 1.1");
        Assert.Equal("FREE GIFT IN 2 WINS", Tmp("FreeGiftInText"));
        Assert.False(Active("FreeGiftButton"));
        Do("click ContinueButton", "wait 2");
        Assert.Equal("4VSScreen", EngineLoop.CurrentScene);
        int points = -1;
        PlayFab.PlayFabClientAPI.GetLeaderboard(new PlayFab.ClientModels.GetLeaderboardRequest { StatisticName = "Points" }, r => points = r.Leaderboard[0].StatValue, null);
        // The server's Points leaderboard holds this match's 2 points.
        Assert.Equal(2, points);
    }

    [Fact]
    public void ALossShowsTheOpponentAndCountsPointsAndBonusWithoutTheMultiplier()
    {
        StartMatch();
        Tip();
        Basket(-240);
        Tip();
        Basket(-240);
        WinTwoToNothing();
        Assert.Equal(new[] { "BRAAAINS WON!", "2", "1", "-" }, new[] { Tmp("ResultText"), Tmp("PointsScored"), Tmp("BonusCoins"), Tmp("WinMultiplier") });
        Do("wait 9.5", "click TapToContinueButton", "wait 1.1");
        // A loss gets no multiplier: 2 points + 1 bonus = 3.
        Assert.Equal("3", Tmp("TotalCoins"));
        Assert.Equal("FREE GIFT IN 3 WINS", Tmp("FreeGiftInText"));
        Assert.Equal(0, GlobalPlayerInfo.Instance.CareerWins);
    }

    /// <summary>
    /// The current face is the name of the head sprite's texture.
    /// </summary>
    static string Face(Player p) => p.GetComponent<PlayerDefinition>().Look.Head.Sprite.sprite.texture.name;

    [Fact]
    public void PlayersWearTheirLooksAndTheirFacesReactToBasketsCardsAndPushes()
    {
        ToMatch(1);
        Player p1 = GL.Player1, p2 = GL.Player2;
        PlayerLook look = p1.GetComponent<PlayerDefinition>().Look;
        Assert.Equal(new[] { "Head", "Eyes", "Eyeballs" }, p1.GetComponentsInChildren<Accessory>().Select(a => a.BodyPartName).Take(3));
        Assert.Equal(new Vector3(0, 30, 0), look.Eyes.Sprite.transform.localPosition);
        Assert.Equal(new Color(0.53f, 0.39f, 0.15f, 1f), look.Eyeballs.Sprite.color);
        Assert.Equal(look.Eyes.Sprite.transform, look.Eyeballs.Sprite.transform.parent);
        Assert.Equal(("Head", "Head"), (Face(p1), Face(p2)));
        Tip();
        Do("move basketball 300 0", "wait 0.05");
        // With the ball at x = 300 to the right, the eyeballs sit a full EyeballRadius to the
        // right of the eyes, compared to three decimal places.
        Assert.Equal(look.EyeballRadius, look.Eyeballs.Sprite.transform.position.x - look.Eyes.Sprite.transform.position.x, 3);

        Do("move basketball 0 0", "wait 0.05");
        Basket(240);
        // After a basket the scorer smiles and the other player looks unhappy. Four seconds later
        // both faces are back to neutral.
        Assert.Equal(("HeadBigSmile", "HeadUnhappy"), (Face(p1), Face(p2)));
        Do("wait 4");
        Assert.Equal(("HeadNeutral", "HeadNeutral"), (Face(p1), Face(p2)));
        Tip();
        Do("move Player2_* -20 -24", "key DownArrow", "trigger Player1_* PushMidWay");
        // The pushed player looks shocked, and one second later neutral again.
        Assert.Equal("HeadShocked", Face(p2));
        Do("wait 1");
        Assert.Equal("HeadNeutral", Face(p2));
        Basket(240);
        Tip();
        Basket(240);
        // The two further baskets fill the card (6 points). Playing it changes both faces, each to
        // one of two expected looks.
        Do("wait 4", "click Player1Card1", "wait 0.1");
        Assert.Contains(Face(p2), new[] { "HeadUnhappy", "HeadUpset" });
        Assert.Contains(Face(p1), new[] { "HeadSmile", "HeadShocked" });
    }
}
