using System;
using UnityEngine;

/// <summary>
/// A tween on a GameObject: for the given duration it hands a factor running from 0 to 1 to
/// OnUpdate, then calls OnComplete. It is a component added to the target, so it advances in that
/// object's Update and stops with it (inactive or destroyed). Time is unscaled, so it also runs
/// while Time.timeScale is 0. Every Begin adds its own component; the component removes itself when
/// it ends, unless OnComplete started it again through Reverse.
/// </summary>
public class TweenFunc : MonoBehaviour
{
    private float m_Duration;
    private float m_Delay;
    private float m_Elapsed;
    private bool m_IsPlaying = false;
    private bool m_IsReverse = false;
    /// <summary>
    /// Counts the starts, so the end of a run can tell whether OnComplete started a new one.
    /// </summary>
    private int m_PlayCount = 0;
    private Action<float> m_OnUpdate;
    private Action m_OnComplete;

    /// <summary>
    /// Starts a tween at once: after delay seconds, onUpdate gets 0 to 1 over duration seconds (the
    /// last call gets exactly 1), then onComplete runs.
    /// </summary>
    public static TweenFunc Begin(GameObject target, float duration, Action<float> onUpdate, Action onComplete, float delay = 0)
    {
        TweenFunc tween = Create(target, duration);
        tween.SetOnUpdate(onUpdate).SetOnComplete(onComplete).SetDelay(delay);
        tween.Play();
        return tween;
    }

    /// <summary>
    /// Adds a tween to target that waits for Play (the builder behind GameObject.Begin).
    /// </summary>
    public static TweenFunc Create(GameObject target, float duration)
    {
        TweenFunc tween = target.AddComponent<TweenFunc>();
        tween.m_Duration = duration;
        return tween;
    }

    public TweenFunc SetOnUpdate(Action<float> onUpdate)
    {
        m_OnUpdate = onUpdate;
        return this;
    }

    public TweenFunc SetOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        return this;
    }

    /// <summary>
    /// Seconds of unscaled time to wait after Play before the first update.
    /// </summary>
    public TweenFunc SetDelay(float delay)
    {
        m_Delay = delay;
        return this;
    }

    /// <summary>
    /// Starts the tween from 0. The first update comes on the next Update, never inside this call.
    /// </summary>
    public void Play()
    {
        m_IsReverse = false;
        Restart();
    }

    /// <summary>
    /// Plays the same tween back from 1 to 0 through the same OnUpdate, with no delay, then calls
    /// onComplete (which replaces the earlier one). Meant to be called from OnComplete, while the
    /// component is still there.
    /// </summary>
    public void Reverse(Action onComplete)
    {
        m_OnComplete = onComplete;
        m_Delay = 0;
        m_IsReverse = true;
        Restart();
    }

    private void Restart()
    {
        m_Elapsed = 0;
        m_IsPlaying = true;
        m_PlayCount++;
    }

    private void Update()
    {
        if (!m_IsPlaying)
        {
            return;
        }

        m_Elapsed += Time.unscaledDeltaTime;
        if (m_Elapsed < m_Delay)
        {
            return;
        }

        float factor = 1f;
        if (m_Duration > 0)
        {
            factor = Mathf.Clamp01((m_Elapsed - m_Delay) / m_Duration);
        }
        bool isEnd = factor >= 1f;
        if (isEnd)
        {
            // Stopped before the callbacks, so a callback that throws does not make them repeat.
            m_IsPlaying = false;
        }

        int playCount = m_PlayCount;
        try
        {
            if (m_OnUpdate != null)
            {
                m_OnUpdate(m_IsReverse ? 1f - factor : factor);
            }
            if (isEnd && m_OnComplete != null)
            {
                m_OnComplete();
            }
        }
        finally
        {
            // OnComplete may have destroyed the object, or restarted this tween through Reverse.
            if (isEnd && playCount == m_PlayCount && this != null)
            {
                Destroy(this);
            }
        }
    }
}
