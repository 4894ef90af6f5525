// Stand-in for the LeanTween tweening library (plugin stand-in, not the vendor's code). A hidden driver object kept
// across scene loads advances every tween each frame by Time.deltaTime: delay, ease curve, exact final value,
// completion callback; a tween whose target object was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public enum LeanTweenType { linear, easeInExpo, easeOutExpo, easeOutBounce }

public class LTDescr
{
    internal GameObject Target;
    internal float Duration, Delay, Elapsed, From, To = 1f;
    internal LeanTweenType Ease = LeanTweenType.linear;
    internal Action Begin;
    internal Action<float> Apply, OnUpdate;
    internal Action OnComplete;
    bool begun;

    public LTDescr setEase(LeanTweenType ease)
    {
        Ease = ease;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        Delay = delay;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        OnUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        OnComplete = onComplete;
        return this;
    }

    internal bool Advance(float dt)
    {
        Elapsed += dt;
        if (Elapsed < Delay)
        {
            return false;
        }
        if (!begun)
        {
            begun = true;
            if (Begin != null)
            {
                Begin();
            }
        }
        float t = Duration > 0 ? Mathf.Clamp01((Elapsed - Delay) / Duration) : 1f;
        float e = t >= 1f ? 1f : LeanTween.Evaluate(Ease, t);
        if (Apply != null)
        {
            Apply(e);
        }
        if (OnUpdate != null)
        {
            OnUpdate(e >= 1f ? To : From + (To - From) * e);
        }
        if (t < 1f)
        {
            return false;
        }
        if (OnComplete != null)
        {
            OnComplete();
        }
        return true;
    }
}

public static class LeanTween
{
    sealed class Driver : MonoBehaviour
    {
        void Update()
        {
            Tick(Time.deltaTime);
        }
    }

    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static Driver driver;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = Add(gameObject, time, null, null);
        tween.From = from;
        tween.To = to;
        return tween;
    }

    public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(onUpdate);
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector2 start = Vector2.zero, end = new Vector2(to.x, to.y);
        return Add(rectTransform.gameObject, time, () => start = rectTransform.anchoredPosition,
            e => rectTransform.anchoredPosition = e >= 1f ? end : start + (end - start) * e);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale(rectTransform.gameObject, to, time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 start = Vector3.zero;
        return Add(gameObject, time, () => start = t.localScale,
            e => t.localScale = e >= 1f ? to : start + (to - start) * e);
    }

    public static LTDescr rotate(RectTransform rectTransform, float to, float time)
    {
        Vector3 start = Vector3.zero;
        return Add(rectTransform.gameObject, time, () => start = rectTransform.localRotation.eulerAngles,
            e => rectTransform.localRotation = Quaternion.Euler(start.x, start.y, e >= 1f ? to : start.z + (to - start.z) * e));
    }

    static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            go.hideFlags = HideFlags.HideInHierarchy;
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<Driver>();
        }
        LTDescr tween = new LTDescr { Target = target, Duration = time, Begin = begin, Apply = apply };
        tweens.Add(tween);
        return tween;
    }

    static void Tick(float dt)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            bool done;
            try
            {
                done = tween.Target == null || tween.Advance(dt);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                done = true;
            }
            if (done)
            {
                tweens.Remove(tween);
            }
        }
    }

    internal static float Evaluate(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInExpo:
                return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeOutExpo:
                return 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1f / d)
                {
                    return n * t * t;
                }
                if (t < 2f / d)
                {
                    t -= 1.5f / d;
                    return n * t * t + 0.75f;
                }
                if (t < 2.5f / d)
                {
                    t -= 2.25f / d;
                    return n * t * t + 0.9375f;
                }
                t -= 2.625f / d;
                return n * t * t + 0.984375f;
            default:
                return t;
        }
    }
}
