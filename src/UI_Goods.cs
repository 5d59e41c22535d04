/*
 * Gift collection screen. Setup creates one UI_GoodsItem for each gift config entry with
 * OnClickGoodsItem as its callback. Open refreshes every item, counts the unlocked ones and shows
 * the count and percentage. Clicking an item opens UI_Goods_Pop with that item's data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Goods : MonoBehaviour {
    public const string ITEMPATH = GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_GoodsItem";
    [SerializeField]
    private Text m_Progress;
    [SerializeField]
    private Text m_FinishNum;

    [SerializeField]
    private Transform m_ItemParent;

    [SerializeField]
    private UI_Goods_Pop m_GoodPop;

    private List<UI_GoodsItem> m_ItemList = new List<UI_GoodsItem>();

    public void Setup() {   
        foreach (GiftDataConfig.Data v in ConfigManager.I.GiftDataConfig.list) {
            var item = Singleton<GameApplication>.I.InitiateWithParent<UI_GoodsItem>(ITEMPATH, m_ItemParent);
            item.Setup(v, OnClickGoodsItem);
            m_ItemList.Add(item);
        }
    }

    public void Open() {
        // These placeholders are overwritten at the end of Open.
        m_Progress.text = "00%";
        m_FinishNum.text = "(0/" + ConfigManager.I.GiftDataConfig.list.Count + ")";

        int counter = 0;
        foreach (UI_GoodsItem v in m_ItemList) {
            // Items that compare equal to null, including destroyed Unity objects, are skipped but
            // still count toward m_ItemList.Count.
            if (v == null) {
                continue;
            }
            v.Open();

            if (v.IsUnlocked) {
                counter++;
            }
        }

        m_FinishNum.text = string.Format("({0}/{1})", counter,m_ItemList.Count);
        // The percentage is truncated, so 2 of 3 becomes 66.66 and shows "66%".
        m_Progress.text = string.Format("{0:D}%",(int)(((float)counter / (float)m_ItemList.Count)*100));
    }
      
    private void OnClickGoodsItem(UI_GoodsItem item) {
        if (item == null) {
            return;
        }
        m_GoodPop.Open(item.Data);
    }
}
