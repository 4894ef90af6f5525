// Host scene builders: the tournament bracket and the prize wheel's parts (its controller is not in the
// game, so the wheel is built for the wheel scripts only).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly string[] BracketSlots =
    {
        "QuarterGame1Home", "QuarterGame1Away", "QuarterGame2Home", "QuarterGame2Away", "SemiGame1Home", "SemiGame1Away",
        "ChampGameHome", "Champion",
        "QuarterGame3Home", "QuarterGame3Away", "QuarterGame4Home", "QuarterGame4Away", "SemiGame2Home", "SemiGame2Away",
        "ChampGameAway",
    };

    static void TournamentScene()
    {
        MainCamera();
        var ts = Obj<TournamentScreen>("TournamentScreen");
        ts.UnknownChar = Blank();
        ts.PlayGameChar = Blank();
        ts.SimGameChar = Blank();
        Tagged(Ui<Animator>("Header", null).gameObject, "GUIHeader");
        Tagged(TopBarObj().gameObject, "GUIElement1");

        // 15 slots; the first eight sit in the left half (anchor x 0.25), which picks the winner animation.
        var brackets = Tagged(Ui<Animator>("Brackets", null).gameObject, "GUIBrackets");
        for (int i = 0; i < BracketSlots.Length; i++)
        {
            var slot = Ui<TourneyChar>(BracketSlots[i], brackets.transform);
            var img = slot.gameObject.AddComponent<Image>();
            img.rectTransform.anchorMin = new Vector2(i < 8 ? 0.25f : 0.75f, 0.5f);
            var b = slot.gameObject.AddComponent<Button>();
            b.onClick.AddListener(ts.OnPlayGameButton);
            b.enabled = false;
            slot.gameObject.AddComponent<Animator>().enabled = false;
        }

        ts.UnlockPanel = Panel("UnlockPanel", null);
        ts.ShowPlayerCard = Ui<PlayerCardScrollable>("UnlockedPlayerCard", ts.UnlockPanel.transform);
        Btn("UnlockContinueButton", ts.UnlockPanel.transform, ts.OnUnlockClick);
        ts.NewTournamentButton = Btn("NewTournamentButton", null, ts.OnNewTournament);
        ts.NewTournamentButton.gameObject.SetActive(false);
        ts.RestartButton = Btn("RestartButton", null, ts.OnRestartClick).gameObject;
        Btn("BackButton", null, ts.OnBackButton);
    }

    static void PrizeWheelScene()
    {
        MainCamera();
        var wheel = Obj<Rigidbody2D>("Wheel");
        var arrow = Obj<WheelArrow>("WheelArrow");
        arrow.transform.position = new Vector3(0f, 110f, 0f);
        arrow.Poles = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            arrow.Poles[i] = Obj("Pole" + i, wheel.transform).transform;
            arrow.Poles[i].localPosition = Quaternion.Euler(0f, 0f, i * 45f) * new Vector3(0f, 100f, 0f);
            var slice = Obj<WheelSlice>("Slice" + i, wheel.transform);
            slice.gameObject.AddComponent<SpriteRenderer>();
            slice.transform.localRotation = Quaternion.Euler(0f, 0f, i * 45f + 22.5f);
        }
        var wof = Obj<WheelOfFortune>("WheelOfFortune");
        wof.TargetWheel = wheel;
        wof.WheelArrow = arrow.transform;

        var pickup = Obj<CardPickup>("CardPickup");
        pickup.gameObject.SetActive(false);
        pickup.gameObject.AddComponent<Animator>();
        Obj<MeshRenderer>("CardFace", pickup.transform);
        pickup.Highlighter = Obj<ParticleSystem>("Highlighter", pickup.transform);
        pickup.Highlighter.gameObject.SetActive(false);
        pickup.Glow = Obj("Glow", pickup.transform);
        pickup.Glow.SetActive(false);
        pickup.RequiredText = Obj<TMPro.TextMeshPro>("RequiredText", pickup.transform);
    }
}
