using UnityEngine;

/// <summary>
/// The Other page of the menu, with its credits page and its law page shown over it. The page's
/// buttons call OpenCredit / OpenLaw; the menu's Back closes an open one first (UI_Menu.Back).
/// </summary>
public class UI_Other : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Credit;

    [SerializeField]
    private GameObject m_Law;

    public void OpenCredit()
    {
        m_Law.SetActive(false);
        m_Credit.SetActive(true);
    }

    public void CloseCredit()
    {
        m_Credit.SetActive(false);
    }

    public bool IsCredit()
    {
        return m_Credit.activeSelf;
    }

    public void OpenLaw()
    {
        m_Credit.SetActive(false);
        m_Law.SetActive(true);
    }

    public void CloseLaw()
    {
        m_Law.SetActive(false);
    }

    public bool IsShowLaw()
    {
        return m_Law.activeSelf;
    }
}
