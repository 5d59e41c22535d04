using UnityEngine;

/// <summary>
/// The GameObject.Begin(duration) extension: gameObject.Begin(0.3f).SetOnUpdate(...)
/// .SetOnComplete(...).SetDelay(...).Play(). Also callable as TweenFuncEx.Begin(gameObject, 0.3f).
/// </summary>
public static class TweenFuncEx
{
    /// <summary>
    /// Adds a tween of duration seconds (unscaled) to target and returns it unstarted; nothing runs
    /// until Play.
    /// </summary>
    public static TweenFunc Begin(this GameObject target, float duration)
    {
        return TweenFunc.Create(target, duration);
    }
}
