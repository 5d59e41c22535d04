/*
 * Shows the VIP collection. Setup creates one menu item per configured VIP and preloads sprites
 * for the VIPs already unlocked. Open refreshes the counters and each item's locked state, and
 * clicking an item opens the detail popup for that VIP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Vip : MonoBehaviour
{
    [SerializeField]
    Text m_VipNum;
    [SerializeField]
    Text m_PresentNum;
    [SerializeField]
    Transform m_VipsRoot;
    [SerializeField]
    UI_VipPop m_VipPop;

    /// <summary>
    /// Holds the items in config list order, so index i matches config entry i in Open.
    /// </summary>
    List<UI_MenuItem> m_Items = new List<UI_MenuItem>();

    public void Setup()
    {
        var assetList = new List<string>();
        foreach (var data in ConfigManager.I.VipDataConfig.list)
        {
            var item = Singleton<GameApplication>.I.InitiateWithParent<UI_MenuItem>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuItem_VIP", m_VipsRoot);
            item.OnClick = OnViewVip;
            m_Items.Add(item);

            if (Singleton<GameApplication>.I.Player.unlockedVips.Contains(data.id))
            {
                assetList.Add(Asset.GetSpriteFullPath(Asset.Vip.ATLAS_NAME, Asset.Vip.GetSpriteName(data.id)));
            }
        }
        // 預先載入全部以解鎖的資源
        PreLoadAsset(assetList);
    }

    void PreLoadAsset(List<string> paths)
    {
        Singleton<ResourceManager>.I.PreLoadPaths(paths);
    }

    /// <summary>
    /// Setup must have run first; with fewer items than config entries the loop stops at the last
    /// item, and with none it updates no item.
    /// </summary>
    public void Open()
    {
        // Shows unlocked over total, so 3 of 20 VIPs unlocked gives ":3/20".
        m_VipNum.text = string.Format(":{0}/{1}",
                                      Singleton<GameApplication>.I.Player.unlockedVips.Count,
                                      ConfigManager.I.VipDataConfig.list.Count);

        m_PresentNum.text = string.Format(":{0}", Singleton<GameApplication>.I.Player.acceptVipGoods.Count);

        for (int i = 0; i < ConfigManager.I.VipDataConfig.list.Count; i++)
        {
            var data = ConfigManager.I.VipDataConfig.list[i];
            if (m_Items.Count <= i) break;

            UI_MenuItem item = m_Items[i];
            bool isUnlock = false;
            if (Singleton<GameApplication>.I.Player.unlockedVips.Contains(data.id))
            {
                isUnlock = true;
            }
            // Items are re-opened on every Open, so newly unlocked VIPs show as unlocked without
            // rebuilding the list.
            item.Open(UI_MenuItem.Type.Vip, data, isUnlock, false);
        }

        // The detail popup starts hidden each time the panel opens.
        m_VipPop.gameObject.SetActive(false);
    }

    void OnViewVip(UI_MenuItem item)
    {
        if (item == null) return;

        // Clicks on items without VIP data are ignored.
        var data = item.Data as VipDataConfig.Data;
        if (data == null)
            return;

        m_VipPop.Open(data);
    }
}
