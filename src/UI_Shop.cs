/*
 * Builds and drives a shop-selection menu. Setup creates one list item per configured shop with a
 * positive id and wires each item's click to OnSelectShop. Open then refreshes every item's
 * unlocked and selected state, and shows the player's current shop name, stock and image. A click
 * on an unlocked shop either opens the pop-up for an owned shop or offers to buy it with gold. A
 * confirmed purchase updates the player model, saves, and refreshes the list and info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Shop : MonoBehaviour
{
    [Serializable]
    public class ShopEvolInfo
    {
        public Text m_CtmAdd;
        public Text m_DishAdd;
        public Text m_LaborerNum;
        public Text m_RepairPercent;

        /// <summary>
        /// Shows the gain from one repair stage to the next. Each text gets the new maximum plus
        /// the difference. For example, visitors_up 10 before and 15 after gives the value 15 with
        /// an increase of 5.
        /// </summary>
        public void Setup(ShopRepairDataConfig.Data before, ShopRepairDataConfig.Data after)
        {
            int ctmAdd = after.visitors_up - before.visitors_up;
            int dishAdd = after.stock_up - before.stock_up;

            m_CtmAdd.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP_CUSTOM_MAX_ADD, after.visitors_up, ctmAdd);
            m_DishAdd.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP_DISH_MAX_ADD, after.stock_up, dishAdd);
            // The laborer cap shown is never below what the player has already unlocked. For
            // example, 4 unlocked laborers with part_unlock 3 displays 4.
            m_LaborerNum.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP_LABORER_MAX_NUM, Mathf.Max(Singleton<GameApplication>.I.Player.unLockedLaborer.Count, after.part_unlock));
            m_RepairPercent.text = after.repair_percent.ToString();
        }
    }


    [SerializeField]
    private Transform m_ShopItemRoot;
    [SerializeField]
    private Text m_CurrShopName;
    [SerializeField]
    private Text m_CurrDishNum;
    [SerializeField]
    private Image m_ImageDisplay;
    [SerializeField]
    private Text m_ReqairInfo;
    [SerializeField]
    private Text m_CustomerMax;
    [SerializeField]
    private Text m_DishRequire;
    [SerializeField]
    private GameObject m_AnchorRepairDetail;
    [SerializeField]
    private GameObject m_AnchorAfterRepair;

    [SerializeField]
    private Text m_CurrState_CtmMax;
    [SerializeField]
    private Text m_CurrState_DishMax;
    [SerializeField]
    private Text m_CurrState_LabMax;
    [SerializeField]
    private Text m_CurrState_RepPercent;

    [SerializeField]
    private ShopEvolInfo m_NextShopInfo;

    [SerializeField]
    private ShopEvolInfo m_ShopAfterRepair;

    [SerializeField]
    private Image m_ShopImage;
    [SerializeField]
    private Image m_ShopImageAfterRepair;

    [SerializeField]
    private Text m_RepairHint;

    [SerializeField]
    private Transform m_AnchorPop;

    [SerializeField]
    private UI_MenuShop_Pop m_Pop;

    public List<UI_MenuItem> Shops { get { return m_Shops; } }

    /// <summary>
    /// Local copy of Player.shopId used to mark which list item is selected. Setup and the
    /// changeShop action set it.
    /// </summary>
    private int m_CurrShopId = 0;
    private int m_RepairMoney = 0;
    /// <summary>
    /// Filled only by Setup. Each call appends a fresh item per shop, so a second call would add
    /// duplicates to the list.
    /// </summary>
    private List<UI_MenuItem> m_Shops = new List<UI_MenuItem>();

    public void Setup()
    {
        m_CurrShopId  = Singleton<GameApplication>.I.Player.shopId;

        foreach (var data in ConfigManager.I.ShopDataConfig.list)
        {
            // Entries with id zero or below get no list item.
            if (data.id <= 0)
                continue;

            var ui = Singleton<GameApplication>.I.InitiateWithParent<UI_MenuItem>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuItem_Shop", m_ShopItemRoot);

            var canSelect = Singleton<GameApplication>.I.Player.HasUnLockedShop(data.id);
            var selected = data.id == m_CurrShopId;

            ui.Open(UI_MenuItem.Type.Shop, data, canSelect, selected);
            ui.OnClick = OnSelectShop;

            m_Shops.Add(ui);
        }
        
    }

    public void Open()
    {
        RefreshShopList();
        RefreshShopInfo();
    }

    public void RefreshShopList()
    {
        foreach (var item in m_Shops)
        {
            var shopData = item.Data as ShopDataConfig.Data;
            // Reopens each existing item with its own data so the unlocked and selected flags
            // reflect current player state without rebuilding the list.
            item.Open(UI_MenuItem.Type.Shop, item.Data, Singleton<GameApplication>.I.Player.HasUnLockedShop(shopData.id), shopData.id == m_CurrShopId);
        }
    }

    public void RefreshShopInfo()
    {
        m_CurrShopName.text = Singleton<GameApplication>.I.Player.ShopInfo.name;
        // Reads from Player.ShopInfo, so it shows whatever the player model currently resolves as
        // the active shop.
        m_CurrDishNum.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP2_STOCK_NUM, Singleton<GameApplication>.I.Player.ShopInfo.default_stock);

        m_ImageDisplay.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Shop", Singleton<GameApplication>.I.Player.ShopInfo.filename, false);
        // Resizes the image to the new sprite's pixel size, since shop sprites may differ in
        // dimensions.
        m_ImageDisplay.SetNativeSize();
    }

    void OnSelectShop(UI_MenuItem item)
    {
        var shopData = item.Data as ShopDataConfig.Data;
        // Clicks on shop ids 11 and 12 are ignored entirely.
        if (shopData.id == 11 || shopData.id == 12)
        {
            return;
        }

        if (!Singleton<GameApplication>.I.Player.HasUnLockedShop(shopData.id))
        {
            UI_CommonDialog.Create(UI_CommonDialog.Type.OK).
                SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP2_UPGRADE_NG2)).Show();
            return;
        }

        // Ownership is a separate flag on the unlocked-shop record. Being unlocked only allows the
        // shop to be bought or selected.
        var uShop = Singleton<GameApplication>.I.Player.unlockedShops.Find(s => { return s.shopId == shopData.id; });
        if (uShop == null)
        {
            Debug.LogError("Can not select locked shop.");
            return;
        }

        // Switches the active shop and pushes the change to the in-game UI. m_CurrShopId is
        // updated last, after RefreshPlayInfo has run.
        Action<PlayerModel.UnlockedShop> changeShop = (selectShop) =>
        {
            Singleton<GameApplication>.I.Player.shopId = selectShop.shopId;
            Singleton<GameApplication>.I.Player.RefreshPlayInfo();

            UI_InGame.Instance.NotifyShopChanged();
            m_CurrShopId = Singleton<GameApplication>.I.Player.shopId;
        };

        var owned = Singleton<GameApplication>.I.Player.HasOwnedShop(shopData.id);
        if (owned)
        {
            // Owned shops go straight to the pop-up, with no gold check.
            m_Pop.Open(shopData, null);
        }
        else if (!owned && Singleton<GameApplication>.I.Player.gold >= shopData.value)
        {
            UI_CommonDialog.Create(UI_CommonDialog.Type.YesNo).
                SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP2_UPGRADE, shopData.name, shopData.value)).SetButtonListener(
                (UI_CommonDialog.DialogResult ret) =>
                {
                    // Only Yes changes anything; any other result just closes the dialog.
                    switch (ret)
                    {
                        case UI_CommonDialog.DialogResult.Yes:
                            {
                                Singleton<GameApplication>.I.Player.gold -= shopData.value;
                                UI_InGame.Instance.NotifyGoldChanged();

                                uShop.isOwned = true;

                                // The active shop changes only when the bought id is higher than
                                // the current one. With current shop 3, buying 5 switches to it,
                                // while buying 2 leaves shop 3 active.
                                if (uShop.shopId > Singleton<GameApplication>.I.Player.shopId)
                                {
                                    changeShop(uShop);
                                }

                                // Persists gold, ownership and any shop change together, before
                                // the UI is refreshed.
                                Singleton<GameApplication>.I.DumpGameData();

                                RefreshShopList();
                                RefreshShopInfo();
                            }
                            break;
                    }
                }
                ).Show();
        }
        else
        {
            // Reached when the shop is unlocked but not owned and gold is below its value.
            UI_CommonDialog.Create(UI_CommonDialog.Type.OK).
                SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_LACK_MONEY)).Show();
        }

    }

    public void OpenStoreMenu()
    {
        // Hands off to the menu's store screen.
        Singleton<GameApplication>.I.Menu.OpenStore();
    }
}
