/*
 * Every frame, also in the editor, resizes a Text's rect to the text's preferred width and height,
 * using the Text on the same object when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UI_DynamicText : MonoBehaviour
{
    [SerializeField] private Text m_Target;
    private RectTransform m_TargetTransform;
    private void Start()
    {
        if (m_Target == null)
        {
            m_Target = GetComponent<Text>();
        }

        if (m_Target != null)
        {
            m_TargetTransform = m_Target.GetComponent<RectTransform>();
        }
    }
    

    void Update()
    {
        if (m_TargetTransform!= null)
        {
            m_TargetTransform.sizeDelta = new Vector2(m_Target.preferredWidth, m_Target.preferredHeight);    
        }
    }
}
