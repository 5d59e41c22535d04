using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shrinks its object while a pointer is held down on it and restores the scale on release.
/// Disabling it (as a locked menu item does) stops the effect and puts the scale back.
/// </summary>
public class UI_ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private float m_PressedScale = 0.9f;

    private Vector3 m_NormalScale;
    private bool m_IsPressed = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled || m_IsPressed)
        {
            return;
        }
        m_IsPressed = true;
        m_NormalScale = transform.localScale;
        transform.localScale = m_NormalScale * m_PressedScale;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Release();
    }

    private void OnDisable()
    {
        Release();
    }

    private void Release()
    {
        if (!m_IsPressed)
        {
            return;
        }
        m_IsPressed = false;
        transform.localScale = m_NormalScale;
    }
}
