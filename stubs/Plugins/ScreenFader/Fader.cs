// Stand-in for the Screen Fader plugin (plugin stand-in, not the vendor's code). Fader.Instance is a driver kept across
// scene loads that runs the queued steps in order over time: FadeIn (alpha to 1), LoadLevel, FadeOut (alpha to 0).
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
        public float Target, Time;
        public string Level;
    }

    static Fader instance;
    readonly Queue<Step> steps = new Queue<Step>();
    Step current;
    float from, elapsed;

    public float Alpha { get; private set; }

    public bool IsBusy
    {
        get { return current != null || steps.Count > 0; }
    }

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
        steps.Enqueue(new Step { Target = 1, Time = time });
        return this;
    }

    public IFader FadeOut(float time = 1)
    {
        steps.Enqueue(new Step { Target = 0, Time = time });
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
            from = Alpha;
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
        float k = current.Time > 0 ? Mathf.Clamp01(elapsed / current.Time) : 1f;
        Alpha = k >= 1f ? current.Target : from + (current.Target - from) * k;
        if (k >= 1f)
        {
            current = null;
        }
    }
}

public class DefaultScreenFader : Fader
{
}
