// The host's scene and prefab builders: each scene the game loads is built from what its scripts look up
// (names, tags, child paths, public fields), with buttons wired to the handlers the scene's buttons call.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineLoop.RegisterScene("PrileRexLogo", Splash);
        EngineLoop.RegisterScene("1MainMenu", MainMenuScene);
        EngineLoop.RegisterScene("2CharacterSelect", CharacterSelectScene);
        EngineLoop.RegisterScene("3Tournament", TournamentScene);
        EngineLoop.RegisterScene("4VSScreen", VsScene);
        EngineLoop.RegisterScene("5BBall", MatchScene);
        EngineLoop.RegisterScene("6PrizeWheel", PrizeWheelScene);
        EngineLoop.RegisterScene("7Options", OptionsScene);
        EngineLoop.RegisterScene("8Loading", LoadingScene);
        EngineLoop.RegisterScene("9Store", StoreScene);
        EngineLoop.RegisterScene("10Multiplayer", MultiplayerScene);

        EngineLoop.RegisterPrefab("Prefabs/PlayFabManager", PlayFabManagerObj);
        EngineLoop.RegisterPrefab("Prefabs/PlayFabTitleData", () => Obj<PlayFabTitleData>("PlayFabTitleData").gameObject);
        EngineLoop.RegisterPrefab("Prefabs/CardScrollable", CardPrefab);
        EngineLoop.RegisterPrefab("Prefabs/LeaderboardCellView", () =>
        {
            var cell = Ui<LeaderboardCellView>("LeaderboardCell", null);
            cell.RankText = Txt("RankText", cell.transform);
            cell.NameText = Txt("NameText", cell.transform);
            cell.ValueText = Txt("ValueText", cell.transform);
            return cell.gameObject;
        });
        RegisterMatchPrefabs();
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Obj<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    // A UI object (RectTransform); an inactive one stays asleep until the game shows it.
    static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (!active) go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Ui(name, parent, active).AddComponent<T>();
    }

    static GameObject Tagged(GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var b = Ui<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
    {
        var t = Ui<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    static InputField Field(string name, Transform parent)
    {
        return Ui<InputField>(name, parent);
    }

    // A panel the game shows later: inactive, with an Animator for its pop animations.
    static GameObject Panel(string name, Transform parent)
    {
        var go = Ui(name, parent, false);
        go.AddComponent<Animator>();
        return go;
    }

    static Camera MainCamera()
    {
        var cam = Obj<Camera>("Main Camera");
        cam.tag = "MainCamera";
        return cam;
    }

    static Sprite Blank(int w = 4, int h = 4)
    {
        return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), Vector2.zero);
    }

    static TopBar TopBarObj(Transform parent = null, bool active = true)
    {
        var bar = Ui<TopBar>("TopBar", parent, active);
        bar.gameObject.AddComponent<Animator>();
        bar.CoinText = Tmp("CoinText", bar.transform, "0");
        return bar;
    }

    // The card of the pickers and the store: a button the card panel instantiates and wires.
    static GameObject CardPrefab()
    {
        var card = Ui("CardScrollable", null);
        card.AddComponent<Image>();
        card.AddComponent<Button>();
        card.AddComponent<CardScrollable>();
        return card;
    }

    // Picker grandparent → CardScrollRect → CardInfoScrollPanel, as VsScreen and MultiplayerScreen walk it.
    static CardInfoScrollPanel CardPicker(string name, Transform parent, bool active = false)
    {
        var rect = Ui<CardScrollRect>("CardScrollRect", Ui(name, parent, active).transform);
        var panel = Ui<CardInfoScrollPanel>("CardScrollPanel", rect.transform);
        panel.CardPrefab = EngineLoop.Prefab("Prefabs/CardScrollable");
        return panel;
    }

    // VsPlayerPanel with the children it finds: name text, stars (fill under a background), portrait,
    // three cards with a "Streak" text, and the select arrows under TopPanel.
    static VsPlayerPanel PlayerPanel(string name, UnityAction prev, UnityAction next, UnityAction<int> cardClick)
    {
        var p = Ui<VsPlayerPanel>(name + "Panel", null);
        var top = Ui("TopPanel", p.transform).transform;
        Txt(name + "Name", top);
        Btn(name + "PrevButton", Ui("SelectPanelLeft", top).transform, prev);
        Btn(name + "NextButton", Ui("SelectPanelRight", top).transform, next);
        p.SpeedStars = Stars(name + "SpeedStars", p.transform);
        p.JumpStars = Stars(name + "JumpStars", p.transform);
        p.ShootStars = Stars(name + "ShootStars", p.transform);
        p.SpecialStars = Stars(name + "SpecialStars", p.transform);
        p.PlayerImage = Ui<Image>(name + "Image", p.transform);
        var cards = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            cards[i] = Ui<Image>(name + "Card" + i, p.transform);
            cards[i].gameObject.AddComponent<Button>().onClick.AddListener(() => cardClick(slot));
            Tmp("Streak", cards[i].transform);
        }
        p.BurnCard0 = cards[0];
        p.BurnCard1 = cards[1];
        p.BurnCard2 = cards[2];
        return p;
    }

    static Image Stars(string name, Transform parent)
    {
        return Ui<Image>("AttributeStarsFill", Ui<Image>(name, parent).transform);
    }

    // Shown when a booster would pass the player's limit (VsScreen and MultiplayerScreen).
    static GameObject CantUpgradePanel(UnityAction onContinue, out TextMeshProUGUI text2)
    {
        var panel = Panel("CantUpgradePanel", null);
        text2 = Tmp("CantUpgradeText2", panel.transform);
        Btn("CantUpgradeContinueButton", panel.transform, onContinue);
        return panel;
    }
}
