// The start: plays Unity's part for the game. It registers the scenes and prefabs, loads the splash
// scene and runs frames, reading one command a line from standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
            {
                break;
            }
        }
        return 0;
    }

    /// <summary>A fresh world with every scene and prefab registered and the splash scene loaded.</summary>
    public static void Start(string dataFolder = null)
    {
        EngineLoop.Reset(dataFolder);
        Scenes.RegisterAll();
        EngineLoop.LoadScene("PrileRexLogo");
        EngineLoop.Step();
    }
}

/// <summary>The host's commands, one a line; the tests drive the game through them too.</summary>
public static class Commands
{
    const float Frame = 1f / 60f;

    public static bool Run(string line)
    {
        string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (a[0])
            {
                case "wait": EngineLoop.Run(F(a[1]), Frame); break;
                case "click": Click(a[1]); break;
                case "type": Type(a[1], string.Join(" ", a.Skip(2))); break;
                case "press": EngineLoop.SetKey(Key(a[1]), true); EngineLoop.Step(Frame); break;
                case "release": EngineLoop.SetKey(Key(a[1]), false); EngineLoop.Step(Frame); break;
                case "key": Run("press " + a[1]); Run("release " + a[1]); break;
                case "drag": Drag(Find(a[1]), new Vector2(F(a[2]), F(a[3])), new Vector2(F(a[4]), F(a[5]))); break;
                case "move": Find(a[1]).transform.position = new Vector3(F(a[2]), F(a[3]), Find(a[1]).transform.position.z); break;
                case "turn": Find(a[1]).transform.rotation = Quaternion.Euler(0f, 0f, F(a[2])); break;
                case "velocity": Need<Rigidbody2D>(a[1]).velocity = new Vector2(F(a[2]), F(a[3])); break;
                case "spin": Need<Rigidbody2D>(a[1]).angularVelocity = F(a[2]); break;
                case "hit": Hit(Find(a[1]), Find(a[2])); break;
                case "trigger": Need<SmoothMoves.BoneAnimation>(a[1]).FireUserTrigger(a[2]); EngineLoop.Step(Frame); break;
                case "peer": Peer(a); break;
                case "focus": EngineLoop.SetFocus(a[1] == "on"); EngineLoop.Step(Frame); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + a[0]); break;
            }
        }
        catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is ArgumentException)
        {
            Console.WriteLine("bad command: " + line + " (" + ex.Message + ")");
        }
        return !EngineLoop.QuitRequested;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

    /// <summary>The active object of that name (a path such as "Panel/OK" works too); NAME#N is the Nth of that name;
    /// a name ending in * stands for any name it begins (Player1_* for the match's numbered "Player1_UserCtrl_...").</summary>
    public static GameObject Find(string name)
    {
        string[] nth = name.Split('#');
        string prefix = nth[0].TrimEnd('*');
        GameObject go = nth.Length == 1 && prefix == name ? GameObject.Find(name)
            : UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => prefix == nth[0] ? g.name == prefix : g.name.StartsWith(prefix))
                .ElementAtOrDefault(nth.Length == 1 ? 0 : int.Parse(nth[1]) - 1);
        if (go == null)
        {
            throw new ArgumentException("no active object named " + name);
        }
        return go;
    }

    static T Need<T>(string name) where T : Component
    {
        T c = Find(name).GetComponentInChildren<T>();
        if (c == null)
        {
            throw new ArgumentException(name + " has no " + typeof(T).Name);
        }
        return c;
    }

    /// <summary>Fills an input field (focused, as a tap would leave it) or sets a slider.</summary>
    static void Type(string name, string text)
    {
        GameObject go = Find(name);
        if (go.GetComponent<Slider>() != null)
        {
            go.GetComponent<Slider>().value = F(text);
        }
        else
        {
            InputField field = Need<InputField>(name);
            field.text = text;
            field.ActivateInputField();
        }
        EngineLoop.Step(Frame);
    }

    /// <summary>Presses the object's button, or clicks its collider as the mouse would (OnMouseDown).</summary>
    static void Click(string name)
    {
        GameObject go = Find(name);
        Button b = go.GetComponentInChildren<Button>();
        if (b == null && go.GetComponent<Collider2D>() != null)
        {
            go.SendMessage("OnMouseDown");
        }
        else if (b == null)
        {
            throw new ArgumentException(name + " has no Button");
        }
        else if (b.interactable && b.enabled)
        {
            b.onClick.Invoke();
        }
        else
        {
            Console.WriteLine(name + " is not interactable");
        }
        EngineLoop.Step(Frame);
    }

    static void Drag(GameObject go, Vector2 from, Vector2 to)
    {
        var e = new PointerEventData(null) { position = from, pressPosition = from };
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        EngineLoop.Step(Frame);
        e.delta = to - from;
        e.position = to;
        foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(e);
        EngineLoop.Step(Frame);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
        EngineLoop.Step(Frame);
    }

    /// <summary>Delivers what the physics engine would: a trigger when either collider is one, else a collision and its end.</summary>
    static void Hit(GameObject a, GameObject b)
    {
        Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
        bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
        if (trigger)
        {
            a.SendMessage("OnTriggerEnter2D", cb);
            b.SendMessage("OnTriggerEnter2D", ca);
        }
        else
        {
            a.SendMessage("OnCollisionEnter2D", new Collision2D(cb, ca));
            b.SendMessage("OnCollisionEnter2D", new Collision2D(ca, cb));
        }
        EngineLoop.Step(Frame);
        if (!trigger)
        {
            // A collision is a bounce: the contact ends a frame later.
            a.SendMessage("OnCollisionExit2D", new Collision2D(cb, ca));
            b.SendMessage("OnCollisionExit2D", new Collision2D(ca, cb));
        }
    }

    /// <summary>The other player: join, rpc, spawn, stream, leave; "sent" prints what the local side sent it since
    /// the last look. VIEW is a view ID or an object's name; an argument player:NAME is that player's info as the
    /// game sends it, X,Y,Z a position.</summary>
    static void Peer(string[] a)
    {
        switch (a[1])
        {
            case "join": PhotonPeer.Join(a.Length > 2 ? a[2] : "Peer"); break;
            case "rpc": PhotonPeer.Rpc(View(a[2]), a[3], a.Skip(4).Select(PeerArg).ToArray()); break;
            case "spawn":
                GameObject go = PhotonPeer.Instantiate(a[2], new Vector3(F(a[3]), F(a[4]), 0f));
                if (go != null) Console.WriteLine(a[2] + " spawned as view " + go.GetComponent<PhotonView>().viewID);
                break;
            case "stream": PhotonPeer.SendStream(View(a[2]), a.Skip(3).Select(PeerArg).ToArray()); break;
            case "leave": PhotonPeer.Leave(); break;
            case "sent":
                peerSeen = peerSeen > PhotonPeer.Sent.Count ? 0 : peerSeen;
                foreach (var m in PhotonPeer.Sent.Skip(peerSeen)) Console.WriteLine("  sent " + m);
                peerSeen = PhotonPeer.Sent.Count;
                return;
        }
        EngineLoop.Step(Frame);
    }

    static int peerSeen;

    static int View(string s) => int.TryParse(s, out int id) ? id : Need<PhotonView>(s).viewID;

    static object PeerArg(string s)
    {
        string[] v = s.Split(',');
        if (s.StartsWith("player:"))
        {
            return (GlobalContent.Instance.GetPlayerInfo(s.Substring(7)) ?? throw new ArgumentException("no player " + s)).SerializeToString();
        }
        return v.Length == 3 ? new Vector3(F(v[0]), F(v[1]), F(v[2])) : (object)s;
    }

    /// <summary>Prints the scene's name, its visible texts and scores, its players (place, face) and its active buttons.</summary>
    public static void Show()
    {
        Console.WriteLine("[scene " + EngineLoop.CurrentScene + "]");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine("  " + t.gameObject.name + ": " + t.text);
        }
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine("  " + t.gameObject.name + ": " + t.text);
        }
        foreach (var n in UnityEngine.Object.FindObjectsOfType<SpriteNumber>())
        {
            Console.WriteLine("  " + n.gameObject.name + ": " + n.Value);
        }
        foreach (var p in UnityEngine.Object.FindObjectsOfType<Player>())
        {
            var head = p.GetComponent<PlayerDefinition>().Look.Head.Sprite;
            Console.WriteLine("  " + p.gameObject.name + " at " + p.transform.position + (head != null && head.sprite != null ? ", face " + head.sprite.texture.name : ""));
        }
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled).Select(b => b.gameObject.name);
        Console.WriteLine("  buttons: " + string.Join(", ", buttons));
    }
}
