using UnityEngine;

/// <summary>
/// Popup and panel animations built on NGUI tweens. Each one restarts the tween on the target and
/// calls onFinished (when not null) once the tween has ended.
/// </summary>
public static class AnimationUtil
{
    /// <summary>
    /// Length of the popup scale-in and scale-out.
    /// </summary>
    public const float POPUP_SCALE_DURATION = 0.3f;

    public static void PopupScaleIn(GameObject target, EventDelegate.Callback onFinished)
    {
        TweenScale tween = TweenScale.Begin(target, POPUP_SCALE_DURATION, Vector3.one);
        tween.from = Vector3.zero;
        play(tween, onFinished);
    }

    public static void PopupScaleOut(GameObject target, EventDelegate.Callback onFinished)
    {
        TweenScale tween = TweenScale.Begin(target, POPUP_SCALE_DURATION, Vector3.zero);
        tween.from = Vector3.one;
        play(tween, onFinished);
    }

    public static void PopupAlphaIn(GameObject target, EventDelegate.Callback onFinished, float duration)
    {
        TweenAlpha tween = TweenAlpha.Begin(target, duration, 1f);
        tween.from = 0f;
        play(tween, onFinished);
    }

    public static void PopupAlphaOut(GameObject target, EventDelegate.Callback onFinished, float duration)
    {
        TweenAlpha tween = TweenAlpha.Begin(target, duration, 0f);
        tween.from = 1f;
        play(tween, onFinished);
    }

    /// <summary>
    /// Slides target (local position, z kept) from (fromX, fromY) to (toX, toY). curveName names an
    /// easing curve ("animationCurveIn" / "animationCurveOut", Strings.CURVE_IN / CURVE_OUT); the NGUI
    /// stand-in has no animation curves, so it is ignored and the slide is linear.
    /// </summary>
    public static void TweenPositionAmation(GameObject target, EventDelegate.Callback onFinished,
                                            float fromX, float fromY, float toX, float toY, float duration, string curveName)
    {
        float z = target.transform.localPosition.z;
        TweenPosition tween = TweenPosition.Begin(target, duration, new Vector3(toX, toY, z));
        tween.from = new Vector3(fromX, fromY, z);
        play(tween, onFinished);
    }

    /// <summary>
    /// Replaces the tween's finish callbacks (Begin reuses the tween already on the object, so an old
    /// callback must not fire again), puts the value at from and plays forward.
    /// </summary>
    static void play(UITweener tween, EventDelegate.Callback onFinished)
    {
        tween.onFinished.Clear();
        if (onFinished != null)
            EventDelegate.Set(tween.onFinished, onFinished);

        tween.ResetToBeginning();
        tween.PlayForward();
    }
}
