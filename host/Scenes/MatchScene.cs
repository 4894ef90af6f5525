// Host scene builder for the match (5BBall) and the prefabs the match loads: Ball, Player, Accessory,
// the head marker, and BurnCardEffects/<EFFECT> for each power with its visuals. The floor delivers the
// players' ground contacts, as the physics engine would, from where their feet are.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Thinksquirrel.Utilities;

public static partial class Scenes
{
    /// <summary>
    /// The build order matters: the camera exists before its CameraShake is handed over, the Player
    /// prefab must already be registered (RegisterMatchPrefabs, called from RegisterAll),
    /// CardShowSpot is made before the card panels that copy it, and the top bar exists before the
    /// results panel takes it.
    /// </summary>
    static void MatchScene()
    {
        var cam = MainCamera();
        // The project's physics setting: the court's speeds are hundreds of units a second.
        Physics2D.gravity = new Vector2(0f, -500f);
        // Every object the match looks up is wired here as a GameLogic field, so later steps hang
        // their parts on this one component.
        var gl = Obj<GameLogic>("GameLogic");
        gl.cameraShake = cam.gameObject.AddComponent<CameraShake>();
        gl.PlayerPrefab = EngineLoop.Prefab("Player");
        gl.PlayerPrefabName = "Player";
        Obj<GameTime>("GameTime");
        Obj<CrowdSound>("CrowdSound").gameObject.AddComponent<AudioSource>();

        // With x of -250 the home hoop's inward side is +1 (towards the court's centre); the away
        // hoop at 250 gets -1. The net is written straight into GameLogic's field through the out
        // argument.
        gl.HomeHoop = Hoop("HomeHoop", -250f, GameLogic.HOMEBASKET, "Left", out gl.HomeNet);
        gl.AwayHoop = Hoop("AwayHoop", 250f, GameLogic.AWAYBASKET, "Right", out gl.AwayNet);
        // The floor spans y -74 to -54. With the feet box 20 high and 30 below an unscaled,
        // unrotated player, the feet centre is at py-30, so FloorContacts reports contact while
        // |py-30+64| <= 20, that is py from -54 to -14.
        var floor = Obj<BoxCollider2D>("Floor");
        floor.tag = "Floor";
        floor.size = new Vector2(1000f, 20f);
        floor.transform.position = new Vector3(0f, -64f, 0f);
        floor.gameObject.AddComponent<FloorContacts>();
        // Both courts hang under one background renderer; GameLogic picks among them through
        // CourtOptions.
        var background = Obj<SpriteRenderer>("CourtBackground").transform;
        gl.CourtOptions = new[] { CourtObj("Court1", background), CourtObj("Court2", background) };
        // FarLeft and FarRight sit at x ±300, 50 units outside the hoops at ±250.
        gl.FarLeft = Obj("FarLeft").transform;
        gl.FarLeft.position = new Vector3(-300f, 0f, 0f);
        gl.FarRight = Obj("FarRight").transform;
        gl.FarRight.position = new Vector3(300f, 0f, 0f);
        gl.HomeScore = Score("HomeScore");
        gl.AwayScore = Score("AwayScore");
        gl.Player1Shadow = Obj<BallArrow>("Player1Shadow");
        gl.Player2Shadow = Obj<BallArrow>("Player2Shadow");
        // Both popups start inactive and stay asleep until the game shows them.
        gl.EventNotification = Ui<PopupText>("EventNotification", null, false);
        gl.BonusNotification = Ui<PopupText>("BonusNotification", null, false);

        // The card panels copy this RectTransform into each card, so it has to exist first.
        gl.CardShowSpot = Ui("CardShowSpot").GetComponent<RectTransform>();
        gl.Player1BurnCards = CardPanel("Player1", GameLogic.HOMEBASKET, gl.CardShowSpot);
        gl.Player2BurnCards = CardPanel("Player2", GameLogic.AWAYBASKET, gl.CardShowSpot);
        // The two panels link to each other only after both are built.
        gl.Player1BurnCards.OtherCardPanel = gl.Player2BurnCards;
        gl.Player2BurnCards.OtherCardPanel = gl.Player1BurnCards;
        gl.TheTopBar = TopBarObj(null, false);

        // The results panel starts hidden like the other panels, and the tap-to-continue object
        // under it is shared by GameLogic and the panel; the button lives under that object, so it
        // appears with it.
        var res = Panel("ResultsPanel", null);
        var rp = res.AddComponent<ResultsPanel>();
        rp.ResultText = Tmp("ResultText", res.transform);
        rp.PointsScored = Tmp("PointsScored", res.transform);
        rp.BonusCoins = Tmp("BonusCoins", res.transform);
        rp.WinMultiplier = Tmp("WinMultiplier", res.transform);
        rp.TotalCoins = Tmp("TotalCoins", res.transform, "0");
        rp.TheTopBar = gl.TheTopBar;
        rp.BurnCardPanelHome = gl.Player1BurnCards;
        rp.BurnCardPanelAway = gl.Player2BurnCards;
        rp.TapToContinue = gl.TapToContinue = Ui("TapToContinue", res.transform, false);
        Btn("TapToContinueButton", rp.TapToContinue.transform, gl.OnResultsContinue);
        gl.Results = rp;

        // The free-gift button sits under the gift text, not directly under the panel.
        gl.EarnPanel = Panel("EarnPanel", null);
        gl.FreeGiftPanel = Panel("FreeGiftPanel", null);
        var gift = Tmp("FreeGiftText", gl.FreeGiftPanel.transform, "FREE GIFT!");
        Btn("FreeGiftButton", gift.transform, gl.OnFreeGiftButton);
        Tmp("FreeGiftInText", gl.FreeGiftPanel.transform);
        gl.ContinuePanel = Panel("ContinuePanel", null);
        Btn("ContinueButton", gl.ContinuePanel.transform, gl.OnPostGameMenuContinue);
        gl.WaitingForOpponentPanel = Panel("WaitingForOpponentPanel", null);

        gl.PauseMenu = Panel("PauseMenu", null);
        Btn("ContinueFromPauseButton", gl.PauseMenu.transform, gl.ContinueFromPauseMenu);
        Btn("QuitFromPauseButton", gl.PauseMenu.transform, gl.QuitFromPauseMenu);
        gl.ConfirmQuitMenu = Panel("ConfirmQuitMenu", null);
        Btn("ConfirmQuitButton", gl.ConfirmQuitMenu.transform, gl.ConfirmQuit);
        Btn("CancelQuitButton", gl.ConfirmQuitMenu.transform, gl.CancelQuit);
        Btn("PauseButton", null, gl.OnPauseClick);
        // The on-screen controls send pointer down and up; each is a button here.
        Btn("LeftButtonDown", null, gl.OnLeftButtonDown);
        // A held on-screen control becomes two clicks: its Down button on press, its Up button on
        // release.
        Btn("LeftButtonUp", null, gl.OnLeftButtonUp);
        Btn("RightButtonDown", null, gl.OnRightButtonDown);
        Btn("RightButtonUp", null, gl.OnRightButtonUp);
        Btn("JumpButtonDown", null, gl.OnJumpButtonDown);
        Btn("JumpButtonUp", null, gl.OnJumpButtonUp);

        // The tips panel carries an Image that is disabled, so it exists but draws nothing; both
        // tips start inactive.
        var tips = Ui<TipsPanel>("TipsPanel", null);
        tips.gameObject.AddComponent<Image>().enabled = false;
        tips.PushTip = Ui("PushTip", tips.transform, false);
        Btn("PushTipContinueButton", tips.PushTip.transform, tips.OnPushTipContinue);
        tips.DunkTip = Ui("DunkTip", tips.transform, false);
        Btn("DunkTipContinueButton", tips.DunkTip.transform, tips.OnDunkTipContinue);
        // Trigger zones in world space near the home hoop: the ball zone spans x -270 to -110 and
        // y -60 to 140, the player zone x -250 to -50 and y -74 to 26.
        tips.DunkTipBallCollider = Zone("DunkTipBallZone", new Vector3(-190f, 40f, 0f), new Vector2(160f, 200f));
        tips.DunkTipPlayerCollider = Zone("DunkTipPlayerZone", new Vector3(-150f, -24f, 0f), new Vector2(200f, 100f));
    }

    // A hoop as the code walks it: Hoop (backboard collider) / RimFoot / Rim / RimColliderFront, a net,
    // and the named shot and dunk targets.
    static GameObject Hoop(string name, float x, int basket, string side, out Cloth net)
    {
        // Sign of the hoop's x, flipped, so every inward offset below points towards the centre of
        // the court.
        float inward = -Mathf.Sign(x);
        var hoop = Obj(name);
        hoop.transform.position = new Vector3(x, 40f, 0f);
        // The backboard collider is a child named "Hoop" at the hoop's origin; at 6 by 60 it spans
        // world y 10 to 70.
        var board = Obj<BoxCollider2D>("Hoop", hoop.transform);
        board.tag = "Backboard";
        board.size = new Vector2(6f, 60f);
        var foot = Obj<BoxCollider2D>("RimFoot", board.transform);
        foot.tag = "Rim";
        // The rim sits 15 inward from its foot and the front collider 15 further in; for the home
        // hoop at x -250 that puts the rim at -235 and the front at -220.
        var rim = Obj<Rim>("Rim", foot.transform);
        rim.Basket = basket;
        rim.transform.localPosition = new Vector3(inward * 15f, 0f, 0f);
        var front = Obj<CircleCollider2D>("RimColliderFront", rim.transform);
        front.tag = "Rim";
        front.transform.localPosition = new Vector3(inward * 15f, 0f, 0f);
        net = Obj<Cloth>("Net", hoop.transform);
        // For the home hoop this gives the shot target at (-235, 55), above the rim, the dunk
        // release at (-210, 50) and the dunk target at (-235, 30), below the rim.
        Target("Hoop" + side + "Target", hoop, inward * 15f, 15f);
        Target("Hoop" + side + "DunkRelease", hoop, inward * 40f, 10f);
        Target("Hoop" + side + "DunkTarget", hoop, inward * 15f, -10f);
        return hoop;
    }

    // A ground checker overlapping the floor gets the floor's trigger enter, and its exit once it is off.
    class FloorContacts : MonoBehaviour
    {
        /// <summary>
        /// Remembers which checkers are inside the floor, so each enter and each exit is sent once
        /// per change and not every step.
        /// </summary>
        readonly HashSet<GroundChecker> touching = new HashSet<GroundChecker>();

        void FixedUpdate()
        {
            // Recomputed every physics step, as the floor or the feet may have moved.
            Bounds floor = GetComponent<Collider2D>().bounds;
            // Searching every step covers players spawned after the floor was built.
            foreach (var feet in FindObjectsOfType<GroundChecker>())
            {
                // Axis-aligned box overlap: on each axis the centres must be no farther apart than
                // half the summed sizes; boxes that only share an edge count as touching.
                Bounds b = feet.GetComponent<Collider2D>().bounds;
                bool touches = Mathf.Abs(b.center.x - floor.center.x) <= (b.size.x + floor.size.x) / 2f
                    && Mathf.Abs(b.center.y - floor.center.y) <= (b.size.y + floor.size.y) / 2f;
                // HashSet.Add is false when the checker is already inside and Remove is false when
                // it was not, so a message goes out only on the step the state flips; a checker
                // that never touched gets no exit.
                if (touches ? touching.Add(feet) : touching.Remove(feet))
                {
                    // The floor's own collider is the argument, as the engine passes the other
                    // collider.
                    feet.SendMessage(touches ? "OnTriggerEnter2D" : "OnTriggerExit2D", GetComponent<Collider2D>());
                }
            }
        }
    }

    /// <summary>
    /// An empty object placed in the hoop's local space, found later by its name.
    /// </summary>
    static void Target(string name, GameObject hoop, float x, float y)
    {
        Obj(name, hoop.transform).transform.localPosition = new Vector3(x, y, 0f);
    }

    /// <summary>
    /// Each court is a child of the background; its name doubles as CourtName and it gets a 16 by 9
    /// blank sprite.
    /// </summary>
    static Court CourtObj(string name, Transform background)
    {
        var court = Obj<Court>(name, background);
        court.CourtName = name;
        court.BackgroundSprite = Blank(16, 9);
        return court;
    }

    /// <summary>
    /// Score digits: Ones and Tens renderers, with eleven blank sprites filling SpriteNumbers.
    /// </summary>
    static SpriteNumber Score(string name)
    {
        var n = Obj<SpriteNumber>(name);
        n.Ones = Obj<SpriteRenderer>("Ones", n.transform);
        n.Tens = Obj<SpriteRenderer>("Tens", n.transform);
        n.SpriteNumbers = new Sprite[11];
        for (int i = 0; i < 11; i++) n.SpriteNumbers[i] = Blank();
        return n;
    }

    /// <summary>
    /// A trigger box at a world position, used for the tip zones.
    /// </summary>
    static BoxCollider2D Zone(string name, Vector3 pos, Vector2 size)
    {
        var zone = Obj<BoxCollider2D>(name);
        zone.isTrigger = true;
        zone.size = size;
        zone.transform.position = pos;
        return zone;
    }

    // Panel / Slot / Glow (image, animator) / card: BurnCardComponent finds its panel three parents up.
    static BurnCardPanel CardPanel(string player, int basket, RectTransform showSpot)
    {
        // Panel, then Slot1 to Slot3, each with a Glow image, then the card, giving the
        // three-parents-up path the card relies on.
        var panel = Ui<BurnCardPanel>(player + "BurnCards", null);
        panel.gameObject.AddComponent<Animator>();
        panel.PlayerBasket = basket;
        var cards = new BurnCardComponent[3];
        for (int i = 0; i < 3; i++)
        {
            var glow = Ui<Image>("Glow", Ui("Slot" + (i + 1), panel.transform).transform);
            glow.gameObject.AddComponent<Animator>();
            // card is declared inside the loop, so each click listener captures its own card
            // rather than the last one.
            var card = cards[i] = Ui<BurnCardComponent>(player + "Card" + (i + 1), glow.transform);
            card.gameObject.AddComponent<Image>();
            card.CardShowSpot = showSpot;
            card.gameObject.AddComponent<Button>().onClick.AddListener(() => card.BurnCard_Click(true));
            Txt("Streak", Ui<Image>("Fill", card.transform).transform);
            Txt("CardTime", card.transform);
            // The USED label exists from the start but stays inactive until the card is spent.
            Txt("UsedText", card.transform, "USED").gameObject.SetActive(false);
        }
        panel.Card1 = cards[0];
        panel.Card2 = cards[1];
        panel.Card3 = cards[2];
        return panel;
    }

    /// <summary>
    /// Ball and Player register under bare names, the rest under paths; factories that call
    /// EngineLoop.Prefab look their prefab up only when they run, so registration order here does
    /// not matter.
    /// </summary>
    static void RegisterMatchPrefabs()
    {
        EngineLoop.RegisterPrefab("Ball", BallPrefab);
        EngineLoop.RegisterPrefab("Player", PlayerPrefab);
        EngineLoop.RegisterPrefab("Accessory", () =>
        {
            var go = Obj<Accessory>("Accessory").gameObject;
            go.AddComponent<SpriteRenderer>();
            return go;
        });
        EngineLoop.RegisterPrefab("Prefabs/CenterOfHead", () => Obj("CenterOfHead"));
        EngineLoop.RegisterPrefab("Prefabs/EffectVisual", () => Obj<SpriteRenderer>("EffectVisual").gameObject);

        Power<HotShotSpecialPower>("HOT_SHOT", p =>
        {
            p.gameObject.AddComponent<AudioSource>();
            // Explosion and rim fire share the one EffectVisual prefab.
            p.ExplosionPrefab = p.RimFirePrefab = EngineLoop.Prefab("Prefabs/EffectVisual");
        });
        Power<GrowBigSpecialPower>("GROW_BIG", null);
        Power<ShrinkOpponentSpecialPower>("SHRINK_OPPONENT", null);
        Power<BrickLayerSpecialPower>("BRICK_LAYER", p =>
        {
            p.BrickSprite = Blank();
            p.BackboardMat = new PhysicsMaterial2D();
            // Two separate material instances, so changing one leaves the other untouched.
            p.BackboardBrickMat = new PhysicsMaterial2D();
        });
        Power<HighFlyerSpecialPower>("HIGH_FLYER", null);
        Power<LightningSpecialPower>("LIGHTNING", p =>
        {
            // The cloud starts hidden; the bolt is built without followTarget, so it too stays
            // inactive until shown.
            p.cloudSprite = Obj<SpriteRenderer>("Cloud", p.transform);
            p.cloudSprite.gameObject.SetActive(false);
            p.lightning = Bolt("Lightning", p.transform);
        });
        Power<SlowOpponentSpecialPower>("SLOW_OPPONENT", p =>
        {
            // All three prefab fields share the one EffectVisual prefab.
            p.PoofPrefab1 = p.PoofPrefab2 = p.ShoePrefab = EngineLoop.Prefab("Prefabs/EffectVisual");
        });
        Power<SuperSpeedSpecialPower>("SUPER_SPEED", p =>
        {
            // Both bolts under one holder, built with followTarget, so they start active and
            // re-strike.
            var bolts = Obj("Lightning", p.transform).transform;
            p.leftLightning = Bolt("LeftLightning", bolts, true);
            p.rightLightning = Bolt("RightLightning", bolts, true);
        });
    }

    /// <summary>
    /// The factory builds a fresh object named after the effect each time; EffectVisualPrefab is
    /// set before setup runs, so setup may replace it, and a null setup adds nothing more.
    /// </summary>
    static void Power<T>(string effect, System.Action<T> setup) where T : SpecialPower
    {
        EngineLoop.RegisterPrefab("BurnCardEffects/" + effect, () =>
        {
            var p = Obj<T>(effect);
            p.EffectVisualPrefab = EngineLoop.Prefab("Prefabs/EffectVisual");
            if (setup != null) setup(p);
            return p.gameObject;
        });
    }

    /// <summary>
    /// A trigger box under the bone, tagged through AnimationBoneCollider.BoneColliderTag, not the
    /// object's own tag.
    /// </summary>
    static void BoneCollider(string name, string tag, Transform bone)
    {
        var c = Obj<BoxCollider2D>(name, bone);
        c.isTrigger = true;
        c.gameObject.AddComponent<SmoothMoves.AnimationBoneCollider>().BoneColliderTag = tag;
    }

    // A bolt held inactive until shown, or one held active that re-strikes to its target: its rendering type is
    // a serialized internal field, set before it wakes as Unity's loader sets it.
    static Lightning.LightningObject Bolt(string name, Transform parent, bool followTarget = false)
    {
        // Inactive while the component is added, so the private field can be set before the bolt
        // wakes; without followTarget it is left inactive.
        var go = Obj(name, parent);
        go.SetActive(false);
        var bolt = go.AddComponent<Lightning.LightningObject>();
        if (followTarget)
        {
            typeof(Lightning.LightningObject).GetField("lightningRenderingType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(bolt, Lightning.LightningObject.LightningRenderingType.ContinuousRestrikeAndFollow);
            go.SetActive(true);
        }
        return bolt;
    }

    // The ball prefab: a root with the PhotonView, and the child "basketball" that GameLogic finds by name.
    static GameObject BallPrefab()
    {
        // The PhotonView sits on the root and the physics and game parts on the child.
        var root = Obj<PhotonView>("Ball").gameObject;
        var ball = Obj("basketball", root.transform);
        ball.tag = "Ball";
        ball.AddComponent<SpriteRenderer>();
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>();
        // A second box collider is added but disabled, alongside a 3D SphereCollider.
        ball.AddComponent<BoxCollider2D>().enabled = false;
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Pausable2DObject>();
        var b = ball.AddComponent<Basketball>();
        b.MaxVelocity = 600f;
        // The flame trail starts inactive until the ball is on fire.
        b.FlamesTrail = Obj("FlamesTrail", ball.transform);
        b.FlamesTrail.SetActive(false);
        b.BallSprite = Blank();
        return root;
    }

    // The player prefab: body, "Bone Animation" with the bones the code asks for, GroundChecker, the
    // head collider (child of the root) holding TopOfHead, the run blur and the AI.
    static GameObject PlayerPrefab()
    {
        // Root mass 100 and a 30 by 60 body box centred on the root, so the body spans local y -30
        // to 30; the feet box set below spans -40 to -20, reaching 10 under the body.
        var root = Obj<Rigidbody2D>("Player").gameObject;
        root.GetComponent<Rigidbody2D>().mass = 100f;
        root.tag = "Player";
        root.AddComponent<BoxCollider2D>().size = new Vector2(30f, 60f);
        root.AddComponent<PhotonView>();
        root.AddComponent<Pausable2DObject>();
        var bones = Obj("Bone Animation", root.transform);
        bones.AddComponent<Animation>();
        bones.AddComponent<SkinnedMeshRenderer>();
        var anim = bones.AddComponent<SmoothMoves.BoneAnimation>();
        // The clips that play once; the others (Standing, Running, Jump Ball) loop.
        anim.ClipLengths = new Dictionary<string, float>
        {
            { "Jumping", 1f }, { "Landing", 0.25f }, { "Pushing", 0.5f }, { "Stopping", 0.3f },
            { "Dunk1Up", 1f }, { "Dunk1Down", 0.5f }, { "Laughing", 1.5f },
        };
        // The four bones are direct children of "Bone Animation"; the next lines find Left Hand
        // and Head by these names.
        foreach (var bone in new[] { "Head", "Left Hand", "Left Foot", "Right Foot" }) Obj(bone, bones.transform);
        // Bone colliders: the body four levels under the player, as the push finds it, and the hand and head zones.
        BoneCollider("BodyCollider", "PlayerBody", Obj("Torso", Obj("Hips", bones.transform).transform).transform);
        BoneCollider("PushHand", "PushHand", bones.transform.Find("Left Hand"));
        // PushHand and DunkHands both hang on the same Left Hand bone.
        BoneCollider("DunkHands", "DunkHands", bones.transform.Find("Left Hand"));
        BoneCollider("DunkZone", "DunkZone", bones.transform.Find("Head"));
        var feet = Obj<BoxCollider2D>("GroundChecker", root.transform);
        feet.isTrigger = true;
        feet.size = new Vector2(20f, 20f);
        feet.transform.localPosition = new Vector3(0f, -30f, 0f);
        feet.gameObject.AddComponent<GroundChecker>();

        var player = root.AddComponent<Player>();
        // Each attribute is a fresh CharacterAttribute with its default values.
        player.Speed = new CharacterAttribute();
        player.Jump = new CharacterAttribute();
        player.Shoot = new CharacterAttribute();
        player.Special = new CharacterAttribute();
        player.Clutch = new CharacterAttribute();
        player.ThinkSpeed = new CharacterAttribute();
        player.Pushiness = new CharacterAttribute();
        player.Dunkiness = new CharacterAttribute();
        player.Range = new CharacterAttribute();
        player.Height = new CharacterAttribute();
        root.AddComponent<PlayerDefinition>();
        root.AddComponent<PlayerFace>();
        root.AddComponent<PlayerInfoComponent>();
        root.AddComponent<BoneSwap>();
        // The AI's dunk zone is a child placed 40 across and 60 up from the player's origin.
        root.AddComponent<OpponentInput>().DunkZone = Obj("AIDunkZone", root.transform).transform;
        root.transform.Find("AIDunkZone").localPosition = new Vector3(40f, 60f, 0f);
        // A trigger box named PlayerBody, pointing back at the root's Rigidbody2D.
        var body = Obj<BodyChecker>("PlayerBody", root.transform);
        body.PlayerBody = root.GetComponent<Rigidbody2D>();
        body.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        // The run blur starts inactive.
        player.RunBlur = Obj<PlayerMotionBlur>("RunBlur", root.transform);
        player.RunBlur.gameObject.SetActive(false);

        // Held inactive while its parts are added, so whatever it does on waking already sees
        // CenterOfHeadPrefab and the TopOfHead child.
        var head = Obj("HeadCollider", root.transform);
        head.SetActive(false);
        head.tag = "Player";
        head.AddComponent<CircleCollider2D>();
        head.AddComponent<HeadCollider>().CenterOfHeadPrefab = EngineLoop.Prefab("Prefabs/CenterOfHead");
        player.TopOfHead = Obj("TopOfHead", head.transform).transform;
        head.SetActive(true);
        return root;
    }
}
