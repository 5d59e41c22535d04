/*
 * Draws one achievement row. Setup stores the row number and config data, and Open, called each
 * time the goal screen opens, writes the number, description and finished mark and colours main
 * goals.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Goal_Item : MonoBehaviour {
    [SerializeField]
    private Text m_Num;
    [SerializeField]
    private Text m_Desc;
    [SerializeField]
    private Image m_Finish;
    [SerializeField]
    private Image m_Line;
    [SerializeField]
    private GameObject m_Mask;

    [SerializeField]
    private Color m_EnableColor;

    [SerializeField]
    private Color m_DisableColor;

    private int m_Index;
    private AchievementDataConfig.Data m_Data;

    public AchievementDataConfig.Data Data { get { return m_Data; } }

    public void Open() {
        if (m_Data != null) {
            // For example, index 3 shows "03".
            m_Num.text = string.Format("{0:D2}", m_Index);
            m_Desc.text = m_Data.desc;
            m_Finish.gameObject.SetActive(Singleton<GameApplication>.I.Player.achievements.Contains(m_Data.id));

            if (Refer.GoalType.MSTYPE.Equals(m_Data.type)) {
                // Main goals with an id above 7 use the disable colour until the player holds
                // achievement 7. Rows for other types keep their current colours.
                if (m_Data.id > 7 && !Singleton<GameApplication>.I.Player.achievements.Contains(7)) {
                    m_Num.color = m_DisableColor;
                    m_Desc.color = m_DisableColor;
                    m_Line.color = m_DisableColor; 
                }
                else {
                    m_Num.color = m_EnableColor;
                    m_Desc.color = m_EnableColor;
                    m_Line.color = m_EnableColor;
                }
            }
        }
    }

    public void Setup(int index, AchievementDataConfig.Data data) {
        m_Index = index;
        m_Data = data;
    }

}
