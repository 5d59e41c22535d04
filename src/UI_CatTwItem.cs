/*
 * Fills one feed entry from a config record: the title, a rich-text body whose leading mention
 * gets its own colour, a praise count drawn at random from the rank's band, a character portrait
 * chosen by chara_type, and an icon found by zero-padded id. Open stores the record first, because
 * SetupCharaImage reads m_Data.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UI_CatTwItem : MonoBehaviour
{
  [SerializeField] Image m_CatTwIcon;
  [SerializeField] Image m_CharaImage;
  [SerializeField] Text m_CatTwTitle;
  [SerializeField] Text m_CatTwContent;
  [SerializeField] Text m_CatTwPraiseNum;

  [SerializeField] GameObject m_BadgeIcon;

  CatTwitterDataConfig.Data m_Data;
  public void Open(CatTwitterDataConfig.Data data,bool isNew = false)
  {
    m_Data = data;
    m_BadgeIcon.SetActive(isNew);
    m_CatTwTitle.text = m_Data.name;
    SetTwContent(m_Data.desc);
    m_CatTwPraiseNum.text = GetPraiseNumByRank(m_Data.rank).ToString();
    SetupCharaImage();
    // The id is padded to two digits, so id 7 gives "nekotter_icon_07".
    m_CatTwIcon.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("CatTwitter", string.Format("nekotter_icon_{0:D2}", m_Data.id));
  }

  /// <summary>
  /// Wraps the text in colour tags. For "＠abc def", atCharPosi is 4, the index of the first half-
  /// or full-width space. The result is
  /// "&lt;color=#46B4FBFF&gt;＠abc&lt;/color&gt;&lt;color=#333333FF&gt; def&lt;/color&gt;", so the
  /// mention and the rest get separate colours. Without a leading "＠" the whole text is wrapped in
  /// the second tag only. If no space follows, the split point is the end of the text.
  /// </summary>
  private void SetTwContent(string content)
  {
    bool isAtShow = false;
    int atCharPosi = 0;
    if (content.StartsWith("＠"))
    {
      int spaceIndex = content.IndexOf(" ");
      spaceIndex = spaceIndex < 0 ? content.Length : spaceIndex;
      int wideSpaceIndex = content.IndexOf("　");
      wideSpaceIndex = wideSpaceIndex < 0 ? content.Length : wideSpaceIndex;
      atCharPosi = Mathf.Min(spaceIndex, wideSpaceIndex);
      isAtShow = true;
    }
    content = content.Insert(atCharPosi, "<color=#333333FF>");
    content += "</color>";
    if (isAtShow)
    {
      content = content.Insert(atCharPosi, "</color>");
      content = "<color=#46B4FBFF>" + content;
    }
    // Line-break markers are replaced after the tags are inserted, which keeps atCharPosi an index
    // into the unmodified text.
    content = content.Replace("<br>", "\n")
      .Replace("<BR>", "\n");
    m_CatTwContent.text = content;
  }

  /// <summary>
  /// Scale and size are reset on every call because the same item object is reopened with other
  /// records. Only the worker branch applies native size and a smaller scale. An unknown chara_type
  /// keeps the previous sprite.
  /// </summary>
  public void SetupCharaImage()
  {
    m_CharaImage.transform.localScale = new Vector3(1f, 1f, 1f);
    RectTransform rectTranform = m_CharaImage.gameObject.GetComponent<RectTransform>();
    rectTranform.sizeDelta = new Vector2(80f, 80f);
    switch (m_Data.chara_type)
    {
      case "master":
        m_CharaImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Chef", "chef_00");
        break;
      case "customer":
        m_CharaImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Customer.ATLAS_NAME, string.Format("customer_{0:D4}", m_Data.chara_id));
        break;
      case "worker":
        m_CharaImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Laborer.ATLAS_NAME, string.Format("laborer_{0:D2}_1", m_Data.chara_id));
        m_CharaImage.SetNativeSize();
        if(m_Data.chara_id == 2)
          m_CharaImage.transform.localScale = new Vector3(0.26f, 0.26f, 1f);
        else
          m_CharaImage.transform.localScale = new Vector3(0.30f, 0.30f, 1f);
        break;
      case "vip":
        m_CharaImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Vip.ATLAS_NAME, string.Format("vip_{0:D2}", m_Data.chara_id));
        break;
      case "other":
        m_CharaImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Other", string.Format("other_{0:D2}", m_Data.chara_id));
        break;
    }
  }

  /// <summary>
  /// Random.Range with ints excludes its upper bound, so S gives 50–69, A 40–49, B 20–39 and C
  /// 0–19. Any other rank gives 0. The count is re-rolled on every Open.
  /// </summary>
  public int GetPraiseNumByRank(string rank)
  {
    int result = 0;
    switch (rank)
    {
      case "S":
        result = Random.Range(50,70);
        break;
      case "A":
        result = Random.Range(40, 50);
        break;
      case "B":
        result = Random.Range(20, 40);
        break;
      case "C":
        result = Random.Range(0,20);
        break;
    }
    return result;
  }
}
