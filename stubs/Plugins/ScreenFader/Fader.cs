// Stand-in for the Screen Fader plugin (plugin stand-in, not the vendor's code). Fader.Instance is a driver kept across
// scene loads that runs the queued steps in order over time: FadeIn and FadeOut take their time (nothing is drawn), LoadLevel.
using System.Collections.Generic;
using UnityEngine;

public interface IFader
{
    IFader FadeIn(float time = 1);
    IFader FadeOut(float time = 1);
    IFader LoadLevel(string levelName);
}

public class Fader : MonoBehaviour, IFader
{
    class Step
    {
        public float Time;
        public string Level;
    }

    static Fader instance;
    readonly Queue<Step> steps = new Queue<Step>();
    Step current;
    float elapsed;

    public static IFader Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("ScreenFader");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DefaultScreenFader>();
            }
            return instance;
        }
    }

    public IFader FadeIn(float time = 1)
    {
        steps.Enqueue(new Step { Time = time });
        return this;
    }

    public IFader FadeOut(float time = 1)
    {
        steps.Enqueue(new Step { Time = time });
        return this;
    }

    public IFader LoadLevel(string levelName)
    {
        steps.Enqueue(new Step { Level = levelName });
        return this;
    }

    protected void Update()
    {
        if (current == null)
        {
            if (steps.Count == 0)
            {
                return;
            }
            current = steps.Dequeue();
            elapsed = 0;
            if (current.Level != null)
            {
                // The load happens at the end of this frame; the next step starts in the new scene.
                Application.LoadLevel(current.Level);
                current = null;
                return;
            }
        }
        elapsed += Time.deltaTime;
        if (elapsed >= current.Time)
        {
            current = null;
        }
    }
}

public class DefaultScreenFader : Fader
{
}
