/*
 * Holds the cookhouse's scene references and, in Awake, creates the chef from its prefab under the
 * chef anchor, exposing it as m_Chef.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Cookhouse : MonoBehaviour
{
    [SerializeField] public Transform m_ChefAchor;
    [SerializeField] public UI_DishBar m_DishBar;
    [SerializeField] public RectTransform[] m_PayArea;
    [SerializeField] public GridLayoutGroup m_AnchorLaborer;
    [HideInInspector] public UI_Chef m_Chef;

    public void Awake()
    {
        m_Chef = Singleton<GameApplication>.I.InitiateWithParent<UI_Chef>(GameApplication.Path.PATH_PREFAB_UI + "UI_Chef", m_ChefAchor);
    }
}
