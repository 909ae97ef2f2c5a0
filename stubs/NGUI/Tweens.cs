// Stand-in for NGUI's tweens: a tween moves its value over its duration in simulated time, then runs
// onFinished (PingPong never finishes). A placeholder tween found on a blank object starts idle, as a
// scene's tweens usually do until the code plays them.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public float tweenFactor;
    float mDirection = 1f;

    protected UITweener() { enabled = false; }

    protected abstract void OnUpdate(float factor);

    /// <summary>A tween on the root of an instantiated prefab plays when it comes alive, as a tween saved
    /// enabled in a prefab does (the code only listens for its end, e.g. the love-point heart).</summary>
    void Awake() { if (gameObject.instantiated) enabled = true; }

    public void PlayForward() { Play(1f); }
    public void PlayReverse() { Play(-1f); }

    void Play(float direction)
    {
        mDirection = direction;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        tweenFactor = mDirection > 0f ? 0f : 1f;
        OnUpdate(tweenFactor);
    }

    void Update()
    {
        tweenFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
        if (style == Style.Once && (tweenFactor >= 1f || tweenFactor <= 0f))
        {
            tweenFactor = Mathf.Clamp01(tweenFactor);
            OnUpdate(tweenFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        if (style == Style.PingPong && (tweenFactor > 1f || tweenFactor < 0f))
        {
            mDirection = -mDirection;
            tweenFactor = Mathf.Clamp01(tweenFactor);
        }
        OnUpdate(tweenFactor);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        tween.style = Style.Once;
        tween.duration = duration;
        tween.tweenFactor = 0f;
        tween.onFinished.Clear();
        tween.Play(1f);
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value { get; private set; } = 1f;

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
        UIRect rect = gameObject.GetComponent<UIRect>();
        if (rect != null) rect.alpha = value;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        UIRect rect = go.GetComponent<UIRect>();
        tween.from = rect != null ? rect.alpha : 1f;
        tween.to = alpha;
        return tween;
    }
}
