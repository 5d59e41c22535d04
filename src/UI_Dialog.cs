/*
 * Shows and hides a dialog by scaling its transform between a closed and an open scale, using
 * either a HOTween tween or the project's Begin tween depending on the flag set by SetTweenType.
 * IsTweening blocks a second Open or Close until the running tween completes. The completion
 * callbacks set IsShowing, clear IsTweening and run the caller's callbacks; closing also
 * deactivates the object.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class UI_Dialog : MonoBehaviour
{
    private Transform m_Transform;
    protected Vector3 CloseScaleVer = Vector3.zero;
    protected Vector3 OpenScaleVer = Vector3.one;
    
    public float m_TweenDuration = 0.3f;
    private bool m_TweenWithTimeScale = true;
    
    public bool IsShowing { get; set; }
    public bool IsTweening { get; set; }

    public Action OnClose { get; set; }

    private void Awake()
    {
        m_Transform = transform;
        IsTweening = false;
    }

    public virtual void Open(Action onComplete = null)
    {
        if (IsTweening)
            return;
        
        // Awake does not run while the object is inactive, so the transform may need caching here
        // before activation.
        if (m_Transform == null)
        {
            m_Transform = gameObject.transform;
        }
        gameObject.SetActive(true);
        Action onOpen = () =>
        {
            IsShowing = true;
            IsTweening = false;
            onComplete?.Invoke();
        };

        if (m_TweenWithTimeScale)
        {
            m_Transform.localScale = OpenScaleVer;
            // From animates from the closed scale back to the open scale just assigned.
            HOTween.From(m_Transform, m_TweenDuration, new TweenParms().Prop("localScale", CloseScaleVer)
                .OnComplete(new TweenDelegate.TweenCallback(() =>
                {
                    onOpen();
                })));    
        }
        else
        {
            m_Transform.localScale = CloseScaleVer;
            gameObject.Begin(m_TweenDuration)
                .SetOnUpdate((factor) =>
                {
                    m_Transform.localScale = Vector3.Lerp(CloseScaleVer, OpenScaleVer, factor);
                })
                .SetOnComplete(onOpen)
                .Play();
        }

        // Stays true until the tween's completion callback clears it; if that callback never runs,
        // later Open and Close calls are ignored.
        IsTweening = true;
    }

    public virtual void Close(Action onClose)
    {
        if (IsTweening)
            return;
        
        m_Transform.localScale = OpenScaleVer;
        Action onClosed = () =>
        {
            gameObject.SetActive(false);
            IsShowing = false;
            IsTweening = false;
            onClose?.Invoke();
            // Both the argument and the OnClose property fire, the argument first.
            OnClose?.Invoke();
        };
        
        if (m_TweenWithTimeScale)
        {
            HOTween.To(m_Transform, m_TweenDuration, new TweenParms().Prop("localScale", CloseScaleVer)
                .OnComplete(new TweenDelegate.TweenCallback(() =>
                {
                    onClosed();
                })));    
        }
        else
        {
            gameObject.Begin(m_TweenDuration)
                .SetOnUpdate((factor) =>
                {
                    m_Transform.localScale = Vector3.Lerp(OpenScaleVer, CloseScaleVer, factor);
                })
                .SetOnComplete(onClosed)
                .Play();
        }
        
        IsTweening = true;
    }

    public UI_Dialog SetTweenType(bool withTimeScale)
    {
        m_TweenWithTimeScale = withTimeScale;
        // Returns itself so the call can chain into Open or Close.
        return this;
    }
    
    public virtual void Close()
    {
        Close(null);
    }
}
