/*
 * Shows one story entry in a list. Setup stores the entry's position and config data. Open must
 * come after Setup because it reads m_Data to pick the image, description and number label. Open
 * then sets the lock and new markers by comparing the index with the player's unlocked main or sub
 * story index. ViewStory hands the data to UI_InGame and closes the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StoryItem : MonoBehaviour
{
    [SerializeField]
    GameObject m_Item;
    [SerializeField]
    GameObject m_Invalid;
    [SerializeField]
    GameObject m_UnLockIcon;
    [SerializeField]
    Image m_StoryImage;
    [SerializeField]
    GameObject m_SiNew;
    [SerializeField]
    GameObject m_StNew;
    [SerializeField]
    Text m_Desc;
    [SerializeField]
    Text m_Num;
    int m_Index;

    StroyDataConfig.Data m_Data;
    Refer.StoryType m_Type;

    public void Setup(int index,StroyDataConfig.Data data)
    {
        m_Index = index;
        m_Data = data;
	}

    public void Open()
    {
        // Only "MAIN" and "SUB" are handled. Any other type leaves m_Type at its earlier value and
        // the sprite unchanged.
        if (m_Data.type.Equals("MAIN"))
        {
            m_Type = Refer.StoryType.MAIN_STORY;
            // D2 pads the id to two digits, so id 3 loads "story_03".
            m_StoryImage.sprite = ResourceManager.I.GetAtlasSprite(Asset.Story.ATLAS_NAME, string.Format("story_{0:D2}", m_Data.id), false);
        }
        else if (m_Data.type.Equals("SUB"))
        {
            m_Type = Refer.StoryType.SUB_STORY;
            m_StoryImage.sprite = ResourceManager.I.GetAtlasSprite(Asset.Story.ATLAS_NAME, string.Format("substory_{0:D2}", m_Data.id), false);
        }

        m_Desc.text = m_Data.desc;

        // Both markers are cleared first, so an entry opened again does not keep a stale "new"
        // marker.
        m_StNew.SetActive(false);
        m_SiNew.SetActive(false);
        if (m_Type == Refer.StoryType.MAIN_STORY)
        {
            m_Num.text = string.Format(LocalizationManager.I.Get(LocalizationManager.Message.MENU_STORY_NUM), m_Index);
            // Only the entry whose index equals the unlocked index gets marked as new.
            if (m_Index == GameApplication.I.Player.unLockMainStoryIndex)
            {
                m_StNew.SetActive(true);
            }

            // Entries up to and including the unlocked index are playable. With unlocked index 4,
            // entry 4 is unlocked and new, and entry 5 shows m_Invalid.
            if (m_Index <= GameApplication.I.Player.unLockMainStoryIndex)
            {
                m_Invalid.SetActive(false);
                m_UnLockIcon.SetActive(true);
            }
            else
            {
                m_Invalid.SetActive(true);
                m_UnLockIcon.SetActive(false);
            }
        }
        else if (m_Type == Refer.StoryType.SUB_STORY)
        {
            // For example, index 7 gives "side07".
            m_Num.text = string.Format("side{0:D2}", m_Index);
            if (m_Index == GameApplication.I.Player.unLockSubStoryIndex)
            {
                m_SiNew.SetActive(true);
            }
            
            if (m_Index <= GameApplication.I.Player.unLockSubStoryIndex)
            {
                m_Invalid.SetActive(false);
                m_UnLockIcon.SetActive(true);
            }
            else
            {
                m_Invalid.SetActive(true);
                m_UnLockIcon.SetActive(false);
            }
        }

    }

    public void ViewStory()
    {
        // The story view is opened before the main menu closes. Null is passed as the close
        // callback.
        UI_InGame.Instance.ViewStory(m_Data);
        UI_InGame.Instance.CloseMainMenu(null);
    }
}
