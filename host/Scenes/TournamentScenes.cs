// Host scene builders: the tournament's character select and bracket.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Order matters: the scene puts indexes 0 to 7 in the left half and 8 to 14 in the right, so
    /// Champion (index 7) sits left and QuarterGame3Home (index 8) sits right; inserting a name
    /// before index 8 pushes a slot across the boundary.
    /// </summary>
    static readonly string[] BracketSlots =
    {
        "QuarterGame1Home", "QuarterGame1Away", "QuarterGame2Home", "QuarterGame2Away", "SemiGame1Home", "SemiGame1Away",
        "ChampGameHome", "Champion",
        "QuarterGame3Home", "QuarterGame3Away", "QuarterGame4Home", "QuarterGame4Away", "SemiGame2Home", "SemiGame2Away",
        "ChampGameAway",
    };

    static void CharacterSelectScene()
    {
        MainCamera();
        var cs = Obj<CharacterSelectScreen>("CharacterSelectScreen");
        // The single character-select panel has no burn-card action, so it gets a handler that
        // does nothing.
        cs.PlayerPanel = PlayerPanel("Player", cs.OnPrevPlayer, cs.OnNextPlayer, slot => { });
        Btn("SelectButton", null, cs.OnSelect);
        Btn("BackButton", null, cs.OnBack);
    }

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
        // Every slot is built the same way except for its anchor x; with 15 names the loop runs
        // for i from 0 to 14.
        for (int i = 0; i < BracketSlots.Length; i++)
        {
            var slot = Ui<TourneyChar>(BracketSlots[i], brackets.transform);
            var img = slot.gameObject.AddComponent<Image>();
            // For i of 7 this gives 0.25, and for i of 8 it gives 0.75; only anchorMin is set
            // here.
            img.rectTransform.anchorMin = new Vector2(i < 8 ? 0.25f : 0.75f, 0.5f);
            var b = slot.gameObject.AddComponent<Button>();
            // All slots share OnPlayGameButton; their Button and Animator start disabled, so as
            // built no slot takes clicks or animates.
            b.onClick.AddListener(ts.OnPlayGameButton);
            b.enabled = false;
            slot.gameObject.AddComponent<Animator>().enabled = false;
        }

        ts.UnlockPanel = Panel("UnlockPanel", null);
        ts.ShowPlayerCard = Ui<PlayerCardScrollable>("UnlockedPlayerCard", ts.UnlockPanel.transform);
        Btn("UnlockContinueButton", ts.UnlockPanel.transform, ts.OnUnlockClick);
        // NewTournamentButton is kept as the Button and hidden at once, while RestartButton is
        // kept as its GameObject.
        ts.NewTournamentButton = Btn("NewTournamentButton", null, ts.OnNewTournament);
        ts.NewTournamentButton.gameObject.SetActive(false);
        ts.RestartButton = Btn("RestartButton", null, ts.OnRestartClick).gameObject;
        Btn("BackButton", null, ts.OnBackButton);
    }
}
