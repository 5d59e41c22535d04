/*
 * Shows a feed of read entries, 50 per page, and reuses item objects across pages. The count of
 * unread entries drives a badge and the refresh controls. Refreshing marks up to 30 unread entries
 * as read, rebuilds page 0 and scrolls. While enabled, a coroutine polls the unread count every
 * half second. Overscrolling past either end flips pages, but only after 2 seconds have passed
 * since the last rebuild recorded in m_LastUpdateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CatTwitter : MonoBehaviour
{
  private const int MAX_ITEM_SHOWN = 50;
  /// <summary>
  /// The most unread entries one refresh marks as read; any beyond this stay unread.
  /// </summary>
  private const int MAX_ITEM_REFRESH = 30;

  [SerializeField] RectTransform m_CatTwItemParent = null;
  [SerializeField] Image m_RefreshIcon = null;
  [SerializeField] Scrollbar m_ScrollBar = null;
  [SerializeField] GameObject m_Badge;
  [SerializeField] Text m_BadgeNum;
  [SerializeField] Text m_hasnew;
  [SerializeField] Text m_update;
  [SerializeField] Text m_updated;

  /// <summary>
  /// Item pool indexed by row on the current page; it grows but never shrinks.
  /// </summary>
  List<UI_CatTwItem> m_CatTwItems = new List<UI_CatTwItem>();
  /// <summary>
  /// Rows filled on the current page, at most MAX_ITEM_SHOWN; this also scales the overscroll
  /// thresholds.
  /// </summary>
  int m_CurrToShow = 0;
  int m_CurPage = 0;
  DateTime m_LastUpdateTime;

  public void Open()
  {
    // With nothing pushed, every indicator is hidden and the list is not rebuilt. The game data is
    // saved in both cases.
    bool hasPushed = Singleton<GameApplication>.I.Player.pushedCatTwitter.Count > 0;
    if (hasPushed)
    {
      int unreadNum = NeedUpdateNum();
      if (unreadNum != 0)
      {
        m_Badge.SetActive(true);
        m_BadgeNum.text = unreadNum.ToString();
        m_RefreshIcon.gameObject.SetActive(true);
        m_hasnew.gameObject.SetActive(true);
        m_update.gameObject.SetActive(true);
        m_updated.gameObject.SetActive(false);
      }
      else
      {
        m_Badge.SetActive(false);

        m_RefreshIcon.gameObject.SetActive(false);
        m_hasnew.gameObject.SetActive(false);
        m_update.gameObject.SetActive(false);
        m_updated.gameObject.SetActive(false);
      }
      UpdateItemList();
    }
    else
    {
      m_Badge.SetActive(false);

      m_RefreshIcon.gameObject.SetActive(false);
      m_hasnew.gameObject.SetActive(false);
      m_update.gameObject.SetActive(false);
      m_updated.gameObject.SetActive(false);
    }
    Singleton<GameApplication>.I.DumpGameData();
  }


  private void UpdateItemList()
  {
    // Stamped before the early returns, so even a rebuild with nothing to show starts the 2-second
    // page-flip cooldown.
    m_LastUpdateTime = DateTime.Now;
    if (Singleton<GameApplication>.I.Player.pushedCatTwitter.Count <= 0)
      return;

    List<PlayerModel.CatTwitter> items = Singleton<GameApplication>.I.Player.pushedCatTwitter.FindAll(ct => ct.IsRead);
    if (items.Count <= 0)
      return;
    // Every pooled item is hidden first, so rows past the end of this page stay hidden.
    m_CatTwItems.ForEach(item => item.gameObject.SetActive(false));
    bool needDump = false;
    m_CurrToShow = Mathf.Min(items.Count, MAX_ITEM_SHOWN);
    for (int i = 0; i < m_CurrToShow; i++)
    {
      if (i + m_CurPage * MAX_ITEM_SHOWN >= items.Count)
        break;
      // Page p starts at index p × 50 among the read entries. The break above stops a short last
      // page.
      PlayerModel.CatTwitter playerCT = items[i + m_CurPage * MAX_ITEM_SHOWN];
      if (playerCT == null)
        continue;
      var ctData = ConfigManager.I.CatTwitterDataConfig.GetData(playerCT.id);
      UI_CatTwItem item = null;
      if (i < m_CatTwItems.Count)
        item = m_CatTwItems[i];
      if (item == null)
      {
        item = Singleton<GameApplication>.I.InitiateWithParent<UI_CatTwItem>
          (GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_CatTwItem", m_CatTwItemParent);
        m_CatTwItems.Add(item);
      }
      item.gameObject.SetActive(true);
      item.Open(ctData, playerCT.IsNewToRead);
      // Entries shown for the first time are marked VIEWED, so the badge on the item shows only
      // once. The data is saved once after the loop.
      if (playerCT.IsNewToRead)
      {
        playerCT.state = (int)PlayerModel.CatTwitter.STATE.VIEWED;
        needDump = true;
      }
    }
    if (needDump)
    {
      Singleton<GameApplication>.I.DumpGameData();
    }
  }

  public void UpdateNextPageItem()
  {
    TimeSpan span = DateTime.Now - m_LastUpdateTime;
    if(span.TotalSeconds <= 2)
      return;
    List<PlayerModel.CatTwitter> items = Singleton<GameApplication>.I.Player.pushedCatTwitter.FindAll(ct => ct.IsRead);
    // Pages are rounded up: 120 read entries give 2 + 1 = 3 pages (0–2), while 100 give exactly 2.
    int maxPages = items.Count % MAX_ITEM_SHOWN == 0 ? items.Count/MAX_ITEM_SHOWN : Mathf.FloorToInt(items.Count/(float)MAX_ITEM_SHOWN) + 1;
    if(m_CurPage >= maxPages - 1)
      return;
    ++m_CurPage;
    UpdateItemList();
  }

  public void UpdatePrePageItem()
  {
    TimeSpan span = DateTime.Now - m_LastUpdateTime;
    if (span.TotalSeconds <= 2)
      return;
    if(m_CurPage <= 0)
      return;
    --m_CurPage;
    UpdateItemList();
  }

  void OnEnable()
  {
    // Coroutines are stopped first so re-enabling never leaves two polling loops running.
    StopAllCoroutines();
    StartCoroutine(checkUpdate());
  }

  void OnDisable()
  {
    StopAllCoroutines();
  }

  public int NeedUpdateNum()
  {
    List<PlayerModel.CatTwitter> items = Singleton<GameApplication>.I.Player.pushedCatTwitter.FindAll(ct => !ct.IsRead);
    return items.Count;
  }

  public void RefreshCatTwitter()
  {
    
    if(NeedUpdateNum() == 0)
      return;

    Singleton<SoundManager>.I.PlaySound(SoundManager.SE.REFRESH_NECOTA);
    // The state changes happen in the completion callback, after the icon has spun 360° over 0.5
    // s.
    TweenFunc.Begin( m_RefreshIcon.gameObject, 0.5f, (factor) =>
      {
        float angle = Mathf.Lerp( 0, 360f, factor );
        m_RefreshIcon.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
      }, () =>
      {
        List<PlayerModel.CatTwitter> items = Singleton<GameApplication>.I.Player.pushedCatTwitter.FindAll(ct => !ct.IsRead);
        // Keeps the last 30 unread entries in list order and drops the earlier ones from this
        // batch.
        if (items.Count > MAX_ITEM_REFRESH)
          items.RemoveRange(0, items.Count - MAX_ITEM_REFRESH);
        for( int i = items.Count - 1; i >= 0; --i)
				{
          PlayerModel.CatTwitter playerCT = items[i];
          var ctData = ConfigManager.I.CatTwitterDataConfig.GetData(playerCT.id);
          playerCT.state = (int)PlayerModel.CatTwitter.STATE.READ;
        }
        m_CurPage = 0;
        UpdateItemList();
        UI_InGame.Instance.GameInfo.Refresh();
        m_Badge.SetActive(false);
        m_RefreshIcon.gameObject.SetActive(false);
        m_hasnew.gameObject.SetActive(false);
        m_update.gameObject.SetActive(false);
        m_updated.gameObject.SetActive(true);
        m_updated.text = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.CATTWITTER_UPDATED_NUM), items.Count);
        // With 5 newly read entries, scrollCount is 4.
        int scrollCount = items.Count - 1;
        if (scrollCount > 0)
        {
          StartCoroutine(UpdateScrollerLater(scrollCount));
        }
      }, 0 );
  }

  public void OnScrollValueChanged(Vector2 ver)
  {
    // Values past the ends count as overscroll. With 50 rows shown, y above 1.016 goes back a page
    // and y below -0.016 goes forward a page.
    if (ver.y > (m_CurrToShow == 0 ? 1f : 1f + 0.8f / m_CurrToShow))
        UpdatePrePageItem();
    else if (ver.y < (m_CurrToShow == 0 ? 0f : -0.8f / m_CurrToShow))
      {
        UpdateNextPageItem();
      }
  }

  /// <summary>
  /// Waits three frame ends so the rebuilt list has been laid out. Then, for example, 4 rows of 20
  /// pooled items gives 1 - 4/20 = 0.8.
  /// </summary>
  private IEnumerator UpdateScrollerLater(int scrollCount)
  {
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    m_ScrollBar.value = 1 - (float) scrollCount/(float)m_CatTwItems.Count;
  }

  /// <summary>
  /// Only ever turns the indicators on; Open and RefreshCatTwitter turn them off.
  /// </summary>
  IEnumerator checkUpdate()
  {
    while (true)
    {
      int updateNum = NeedUpdateNum();
      if (updateNum != 0)
      {
        m_Badge.SetActive(true);
        m_BadgeNum.text = updateNum.ToString();
        m_RefreshIcon.gameObject.SetActive(true);
        m_hasnew.gameObject.SetActive(true);
        m_update.gameObject.SetActive(true);
        m_updated.gameObject.SetActive(false);
      }
      yield return new WaitForSeconds(0.5f);
    }
  }

}
