/*
 * Reveals a string one character at a time at m_Speed characters per second of unscaled time,
 * calling OnFlushFinish when the whole string is shown or when FlushTextComplete skips to the end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UI_FlyingText : MonoBehaviour
{
    [SerializeField]
    private Text m_TargetText;

    private bool m_IsFlying;
    private int m_FlyingIndex;
    private float m_FlyingDelta;
    private int m_Speed = 20;
    private float FrameTime
    {
        get
        {
            return (1f/m_Speed);
        }
    }

    public bool IsFlying
    {
        get { return m_IsFlying; }
    }

    private string m_TargetString = string.Empty;

    public Action OnFlushFinish
    {
        get;
        set;
    }
    
    void Start()
    {
        if (m_TargetText == null)
        {
            m_TargetText = GetComponent<Text>();    
        }
    }

    public void SetText(string text)
    {
        m_TargetString = text;
        StartFly();
    }

    public void FlushTextComplete()
    {
        m_TargetText.text = m_TargetString;
        
        OnFinish();
    }
    
    private void StartFly()
    {
        // An empty string clears the text without calling OnFlushFinish.
        if (string.IsNullOrEmpty(m_TargetString))
        {
            m_TargetText.text = string.Empty;
            m_IsFlying = false;
            return;
        }

        if (m_TargetString.Length <= 1)
        {
            m_TargetText.text = m_TargetString;
            OnFinish();
            return;
        }

        m_IsFlying = true;
        m_FlyingIndex = 0;
        m_FlyingDelta = 0;
        // The first character appears at once; at 20 characters per second each next one takes
        // over 0.05 seconds, so abc finishes after about 0.1 seconds.
        FlushText();
    }

    private void OnFinish()
    {
        m_IsFlying = false;
        OnFlushFinish?.Invoke();
    }
    void Update ()
    {
        if (m_IsFlying)
        {
            m_FlyingDelta += Time.unscaledDeltaTime;
            // At most one character is added per frame, even after a long frame.
            if (m_FlyingDelta > FrameTime)
            {
                m_FlyingIndex ++;
                m_FlyingDelta -= FrameTime;
                FlushText();
            }

            // Index Length-1 means the full string is already on screen.
            if (m_FlyingIndex >= m_TargetString.Length-1)
            {
                OnFinish();
            }
        }
    }

    private void FlushText()
    {
        m_TargetText.text = m_TargetString.Substring(0, m_FlyingIndex + 1);
    }
}
