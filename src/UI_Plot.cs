/*
 * Plays an opening story from story data id 1, one page at a time, with an image and typed text on
 * each page, then hands over to the game scene. Open loads the data and saves the unlocked story
 * index. ClickToNext and ClickToBack move m_CurrIndex and call RefreshPlot, which returns false
 * once the index passes max_page so that ClickToNext runs Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
public class UI_Plot : IScene
{
    [SerializeField] private Image m_PlotImage;
    [SerializeField] private GameObject m_ButtonNext;
    [SerializeField] private GameObject m_ButtonBack;

    [SerializeField] private UI_FlyingText m_PlotDesc;
    int m_CurrIndex = 0;
    StroyDataConfig.Data m_Data = null;
    public override void Open()
    {
        Debug.Log("UI_Plot Open !");
        m_CurrIndex = 1;
        m_Data = ConfigManager.I.StroyDataConfig.GetData(1);
        if (m_Data == null)
        {
            Debug.LogError("no story data!!! id=" + 1);
            Finish();
            return;
        }
        RefreshPlot();
        Singleton<SoundManager>.I.PlaySound(SoundManager.BGM.MANGA);
        Singleton<GameApplication>.I.Player.unLockMainStoryIndex = 1;
        Singleton<GameApplication>.I.DumpGameData();
    }
    /// <summary>
    /// The back button is hidden on page 1. Past the last page nothing is shown and the method
    /// returns false.
    /// </summary>
    bool RefreshPlot()
    {
        m_ButtonBack.SetActive(m_CurrIndex != 1);
        if (m_CurrIndex > m_Data.max_page)
        {
            return false;
        }
        m_PlotImage.sprite = Singleton<ResourceManager>.I.Load<Sprite>(GetPlaotImagePath());
        m_PlotImage.SetNativeSize();
        m_PlotImage.gameObject.SetActive(m_PlotImage.sprite != null);
        m_PlotDesc.SetText(GetStoryText());
        return true;
    }
    string GetPlaotImagePath()
    {
        // Page 3 loads "Story/story_1/op_03" under the texture root.
        return GameApplication.Path.PATH_TEX_ROOT + "Story/story_1/" + string.Format("op_{0:D2}",m_CurrIndex);
    }
    string GetStoryText()
    {
        string text = string.Empty;
        // The key is the story id followed by a two-digit page, so id 1 page 3 gives "1_03". Any
        // <br> tags become line breaks.
        string id = string.Format("{0:D}_{1:D2}",m_Data.id,m_CurrIndex);
        if (ConfigManager.I.StoryTextDataConfig.DataDic.TryGetValue(id, out text))
        {
            text = text.Replace("<br>", "\n").Replace("<BR>", "\n");
        }
        return text;
    }

    public void ClickToNext()
    {
        // A tap while the text is still typing only completes it; the next tap turns the page.
        if (m_PlotDesc.IsFlying)
        {
            m_PlotDesc.FlushTextComplete();
        }
        else
        {
            m_CurrIndex++;
            if (!RefreshPlot())
            {
                Finish();
            }
        }
    }
    public void ClickToBack()
    {
        m_CurrIndex--;
        if (m_CurrIndex < 1)
        {
            m_CurrIndex = 1;
        }
         
        RefreshPlot();
        m_PlotDesc.FlushTextComplete();
    }

    void Finish()
    {
        m_ButtonNext.SetActive(false);
        m_ButtonBack.SetActive(false);
        // Records that the first run is done before leaving the scene.
        SaveData.Save(SaveData.CommonKeys.FirstIntoGame, "1");
        Singleton<GameApplication>.I.Player.firstInGame = true;
        Singleton<SceneManager>.I.ChangeScene(SceneManager.Scene.InGame);
    }
}
