/*
 * Shows a story one page at a time, from page 1 up to the data's max_page. Open resets to page 1,
 * stores the data and the finish callback, draws the page, moves the object to y 0 and plays the
 * manga music. ClickToNext first completes any text still appearing and otherwise moves to the
 * next page. Past the last page, MAIN stories go through a share dialog before Finish, and other
 * stories go straight to Finish. Finish hides both navigation buttons and calls the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_InGameStory : MonoBehaviour
{
    [SerializeField]
    Image m_PlotImage;
    [SerializeField]
    GameObject m_ButtonNext;
    [SerializeField]
    GameObject m_ButtonBack;
    [SerializeField]
    UI_FlyingText m_PlotDesc;
    [SerializeField]
    GameObject m_AnchorSharePop;

    int m_CurrIndex;
    StroyDataConfig.Data m_Data = null;

    public Action m_OnFinish;

    public void Open(StroyDataConfig.Data storyData, Action onFinish)
    {
        gameObject.SetActive(true);
        m_ButtonNext.SetActive(true);

        m_CurrIndex = 1;
        m_Data = storyData;
        m_OnFinish = onFinish;

        if (m_Data == null)
        {
            Debug.LogError("no story data!!!");
            // With no data the story finishes at once, through this open's callback.
            Finish();
            return;
        }

        RefreshPlot();

        Vector3 newPos = transform.position;
        newPos.y = 0f;
        transform.position = newPos;
        Singleton<SoundManager>.I.PlaySound(SoundManager.BGM.MANGA);
    }

    bool RefreshPlot()
    {
        // The back button is hidden on page 1.
        m_ButtonBack.SetActive(!(m_CurrIndex == 1));

        // False means the index is past the last page, and the current image and text are left as
        // they are.
        if (m_CurrIndex > m_Data.max_page)
        {
            return false;
        }

        m_PlotImage.sprite = Singleton<ResourceManager>.I.Load<Sprite>(GetPlaotImagePath());
        m_PlotImage.SetNativeSize();

        // The image is hidden when no sprite loads from the path.
        m_PlotImage.gameObject.SetActive(m_PlotImage.sprite != null);
        m_PlotDesc.SetText(GetStoryText());
        return true;
    }

    string GetPlaotImagePath()
    {
        string opPath = "Story/{0}/op_{1:D2}";
        string storyPath = "Story/{0}/{1:D1}_{2:D2}";

        // For example, MAIN id 2 on page 3 gives "Story/story_2/2_03", and MAIN id 1 on page 3
        // gives "Story/story_1/op_03". A non-MAIN id 4 uses the folder "sub04".
        string folderPrefix = (m_Data.type == "MAIN") ? "story_{0:D1}" : "sub{0:D2}";
        var folderPath = string.Format(folderPrefix, m_Data.id);
        string imageSpriteName;
        if (m_Data.id == 1)
        {
            imageSpriteName = string.Format(opPath, folderPath, m_CurrIndex);
        }
        else
        {
            imageSpriteName = string.Format(storyPath, folderPath, m_Data.id, m_CurrIndex);
        }

        return GameApplication.Path.PATH_TEX_ROOT + imageSpriteName;
    }

    string GetStoryText()
    {
        var desc = string.Empty;
        // The key is the id and the two-digit page, for example "2_03". When the key is missing,
        // TryGetValue sets desc to null, so null is returned.
        string key = string.Format("{0:D}_{1:D2}", m_Data.id, m_CurrIndex);

        if (ConfigManager.I.StoryTextDataConfig.DataDic.TryGetValue(key, out desc))
        {
            desc = desc.Replace("<br>", "\n").Replace("<BR>", "\n");
        }

        return desc;
    }

    public void ClickToNext()
    {
        // The first tap completes text that is still appearing, and only a later tap turns the
        // page.
        if (m_PlotDesc.IsFlying)
        {
            m_PlotDesc.FlushTextComplete();
            return;
        }

        m_CurrIndex += 1;

        if (!RefreshPlot())
        {
            ShowSharePop();
        }
    }

    public void ClickToBack()
    {
        // Going back stops at page 1.
        if ((m_CurrIndex -= 1) < 1)
        {
            m_CurrIndex = 1;
        }

        RefreshPlot();
        // When going back, the page text is shown complete at once.
        m_PlotDesc.FlushTextComplete();
    }

    void ShowSharePop()
    {

        if (m_Data.type != "MAIN")
        {
            Finish();
            return;
        }
        var mangaDialog = Singleton<GameApplication>.I.InitiateWithParent<UI_MangaShareDialog>(
                              GameApplication.Path.PATH_PREFAB_UI + "UI_MangaShareDialog", m_AnchorSharePop.transform);
        mangaDialog.Open(m_Data, delegate
        {
            // The dialog is destroyed before Finish runs the stored callback.
            Destroy(mangaDialog.gameObject);
            Finish();
        });
    }

    void Finish()
    {
        m_ButtonNext.SetActive(false);
        m_ButtonBack.SetActive(false);

        if (m_OnFinish != null)
        {
            m_OnFinish();
        }
    }
}
