/*
 * A tab button that switches its own open and closed visuals. Initiate stores a callback that
 * OnClick calls with this tab, so the owner decides which tab to Open and which to Close. Content
 * only exposes the content object; this class never toggles it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UI_TabItem : MonoBehaviour
{
    [SerializeField]
    Text    m_TabName;
    [SerializeField]
    Color   m_OpenTextColor;
    [SerializeField]
    Color   m_CloseTextColor;
    [SerializeField]
    Image   m_SpriteOpen;    
    [SerializeField]
    Image   m_SpriteClose;
    [SerializeField]
    GameObject m_ContentObj;
    [SerializeField]
    GameObject m_ContentBg;   
    
    Action<UI_TabItem> m_OnChoose;

    public GameObject Content
    {
        get { return m_ContentObj; }
    }

    public void Initiate(Action<UI_TabItem> onChoose)
    {
        m_OnChoose = onChoose;
    }

    public void Open()
    {
        // The label and background are optional and null-checked. The two sprites are not checked,
        // so they must be assigned.
        if (m_TabName != null)
            m_TabName.color = m_OpenTextColor;

        m_SpriteOpen.gameObject.SetActive(true);
        m_SpriteClose.gameObject.SetActive(false);
        if (m_ContentBg != null)
        {
            m_ContentBg.SetActive(true);
        }
    }

    public void Close()
    {
        if (m_TabName != null)
            m_TabName.color = m_CloseTextColor;

        m_SpriteOpen.gameObject.SetActive(false);
        m_SpriteClose.gameObject.SetActive(true);
        if (m_ContentBg != null)
        {
            m_ContentBg.SetActive(false);
        }
    }

    public void OnClick()
    {
        // Clicks that arrive before Initiate are ignored.
        if (m_OnChoose != null)
            m_OnChoose(this);
    }
}
