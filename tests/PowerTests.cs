/*
 * Plays each card power for Blaze against Braaains and checks the players' stats while it runs and
 * after it ends. Players() folds height, jump and speed levels and the visible effects into one
 * string, so a single equality compares a whole state. Each test scores two baskets before
 * clicking the card. The theory checks the state right after the opponent's header, then waits
 * until the card is used and compares the state with the one from before.
 */
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

// Each power from its card, played by Blaze (height 5, jump 3, speed 6) against Braaains (height 7,
// speed 8): what it changes while it runs, after the opponent's header, and that it leaves both as before.
public class PowerTests : MatchTest
{
    /// <summary>
    /// Jump is read for player 1 only; blur is player 1's run blur, brick is a disabled ball
    /// collider, and cloud and strike are active objects.
    /// </summary>
    static string Players()
    {
        Player p1 = GL.Player1, p2 = GL.Player2;
        return $"height {p1.CurrentHeightLevel}/{p2.CurrentHeightLevel} jump {p1.CurrentJumpLevel} speed {p1.CurrentSpeedLevel}/{p2.CurrentSpeedLevel}"
            + (p1.RunBlur.gameObject.activeSelf ? " blur" : "") + (GL.Ball.GetComponent<CircleCollider2D>().enabled ? "" : " brick")
            + (Active("Cloud") ? " cloud" : "") + (Active("Lightning") ? " strike" : "");
    }

    [Theory]
    [InlineData(BurnCardEffect.GROW_BIG, "height 10/7 jump 3 speed 6/8")]
    [InlineData(BurnCardEffect.SHRINK_OPPONENT, "height 5/1 jump 3 speed 6/8")]
    [InlineData(BurnCardEffect.BRICK_LAYER, "height 5/7 jump 3 speed 6/8 brick")]
    [InlineData(BurnCardEffect.HIGH_FLYER, "height 5/7 jump 11 speed 6/8")]
    [InlineData(BurnCardEffect.LIGHTNING, "height 5/7 jump 3 speed 6/8 cloud strike")]
    [InlineData(BurnCardEffect.SLOW_OPPONENT, "height 5/7 jump 3 speed 6/0")]
    [InlineData(BurnCardEffect.SUPER_SPEED, "height 5/7 jump 3 speed 10/8 blur")]
    public void APowerChangesThePlayersForItsTimeThenLeavesThemAsBefore(BurnCardEffect effect, string during)
    {
        // Blaze is unlocked and chosen so that the starting state is height 5, jump 3, speed 6
        // against 7 and 8.
        GlobalPlayerInfo.UnlockPlayer("Blaze");
        GlobalPlayerInfo.Instance.CurrentPlayer = "Blaze";
        GlobalPlayerInfo.Instance.MyCards = new[] { new BurnCard(effect, 4) }.ToList();
        GlobalPlayerInfo.Instance.CurrentCards = new[] { 0, -1, -1 };
        StartMatch();
        string before = Players();
        Tip();
        Basket(240);
        Tip();
        Basket(240);
        // Card1 is the first card slot; by 7.3 s later the game must not be paused.
        Do("click Player1Card1", "wait 7.3");
        Assert.False(GL.IsGamePaused);
        Tip();
        Vector3 head = GL.Player2.ThisHeadCollider.transform.position;
        // A fixed seed gives the header the same random outcome in every run.
        Random.InitState(2);
        // The ball sits just beside and above Braaains's head while he rises, and then it hits the
        // head collider.
        Do($"move basketball {head.x - 5} {head.y + 10}", "velocity Player2_* 0 100", "hit basketball HeadCollider#2", "wait 0.9");
        Assert.Equal(during, Players());

        Do("move basketball 0 -20", "velocity basketball 0 -50", "wait 0.05");
        // After the ball is moved and dropped its collider must be on again, so brick does not
        // outlast that play.
        Assert.DoesNotContain("brick", Players());
        // Polls every 0.5 s, at most 40 times (20 s), until the card is used; the next 2.6 s let
        // the effect wear off.
        for (int i = 0; i < 40 && !GL.Player1BurnCards.Card1.IsUsed; i++) Do("wait 0.5");
        Do("wait 2.6");
        Assert.Equal(before, Players());
        // A used card leaves the owned list.
        Assert.Empty(GlobalPlayerInfo.Instance.MyCards);
    }

    [Fact]
    public void SuperSpeedsBoltsRestrikeToBothFeetUntilTheyAreHidden()
    {
        GlobalPlayerInfo.Instance.MyCards = new[] { new BurnCard(BurnCardEffect.SUPER_SPEED, 4) }.ToList();
        GlobalPlayerInfo.Instance.CurrentCards = new[] { 0, -1, -1 };
        StartMatch();
        Tip();
        Basket(240);
        Tip();
        Basket(240);
        Do("click Player1Card1", "wait 2.9");
        var power = Find("SUPER_SPEED(Clone)").GetComponent<SuperSpeedSpecialPower>();
        // The check runs once in place and once after moving the player, so the bolts must follow
        // the feet.
        foreach (string step in new[] { "wait 0.1", "move Player1_* 100 -24" })
        {
            Do(step, "wait 1.05");
            foreach (var (bolt, foot) in new[] { (power.leftLightning, "Left Foot"), (power.rightLightning, "Right Foot") })
            {
                Vector3[] v = bolt.GetComponent<MeshFilter>().sharedMesh.vertices;
                // The bolt's end is its third-from-last mesh vertex in world space, and it must
                // lie within 0.001 of the foot bone.
                Vector3 end = bolt.transform.TransformPoint(v[v.Length - 3]);
                Assert.True((end - GL.Player1.BoneAnimations.GetBoneTransform(foot).position).magnitude < 1e-3f, foot + " " + end);
            }
        }
        // One second later both bolts are hidden.
        Do("wait 1");
        Assert.False(Active("LeftLightning") || Active("RightLightning"));
    }
}
