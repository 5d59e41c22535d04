/*
 * Shows a paged list of foods from the food config, four per page, with the chef level, the dishes
 * still needed for the next level and a description area. Setup must run before Open. It destroys
 * any slots it cached earlier and creates four item prefabs under m_ItemParent, and RefreshItems
 * reuses these slots for every page. Open fills the header texts, works out the page count and can
 * jump to the page that holds the current main dish. OnButton moves between pages, and clicking a
 * slot shows that food's description through OnClickFoodItem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Foods : MonoBehaviour {
    private const string ITEMPATH = GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_FoodsItem";

    [SerializeField]
    private Text m_MLv;
    [SerializeField]
    private Text m_MNum;
    [SerializeField]
    private Text m_Desc;

    [SerializeField]
    private Transform m_ItemParent;

    /// <summary>
    /// This stays null until the first Setup, and after Setup it holds the four reusable slots that
    /// RefreshItems indexes as 0..3.
    /// </summary>
    private List<UI_FoodsItem> m_CacheFoodsItemS = null;

    private List<FoodDataConfig.Data> FoodDataList {
        get {
            return ConfigManager.I.FoodDataConfig.list;
        }
    }

    public void Setup() {
        Clear();
        // Four slots match the page size of 4 used in Open and RefreshItems, so these values must
        // be changed together.
        for (int i = 0; i < 4; i++) {
            CreateItem();
        }
    }

    public void Open(bool showLatest = false) {

        m_MLv.text = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_MASTERFOOD_LIAOLI), Singleton<GameApplication>.I.Player.chefLevel);

        FoodDataConfig.Data displayfood = ConfigManager.I.FoodDataConfig.GetData(Singleton<GameApplication>.I.Player.GetCurrMainDishId());
        if (!Singleton<GameApplication>.I.Player.IsLevelMax()) {
            m_MNum.text = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_NEXTLV_LEFT), displayfood.name, UI_InGame.Instance.GetDishNumToLvlUp());
        }
        else {
            m_MNum.text = "LEVEL MAX!";
        }
        // Cleared so that a description shown on an earlier visit does not stay on screen.
        m_Desc.text = string.Empty;

        //　Info
        CurrentPage = 1;
        // For example, 10 foods give ceil(2.5) = 3 pages. With 0 foods pageNum is 0, so
        // RefreshItems leaves the slots untouched.
        pageNum = Mathf.CeilToInt(FoodDataList.Count / 4f);
        if (showLatest) {
            // With no dish reached yet the first page is drawn.
            if (Singleton<GameApplication>.I.Player.ChefModel.dishid <= 0) {
                RefreshItems();
                return;
            }
            int latestFoodIndex = FoodDataList.FindIndex(v => v.id == Singleton<GameApplication>.I.Player.GetCurrMainDishId());
            if (latestFoodIndex >= 0) {
                // For example, the sixth food has index 5, and ceil(6/4) puts it on page 2. If the
                // dish id is not in the list, the view stays on page 1.
                CurrentPage = Mathf.CeilToInt((latestFoodIndex + 1) / 4f);
            }
        }

        RefreshItems();
    }

    private void Clear() {

        if (m_CacheFoodsItemS != null) {
            for (int i = 0; i < m_CacheFoodsItemS.Count; i++) {
                Destroy(m_CacheFoodsItemS[i].gameObject);
            }
            m_CacheFoodsItemS.Clear();
        }

        m_CacheFoodsItemS = new List<UI_FoodsItem>();
    }

    private void CreateItem() {

        GameObject go = (GameObject)Instantiate((GameObject)Resources.Load(ITEMPATH));
        go.transform.SetParent(m_ItemParent);
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localPosition = Vector3.zero;

        UI_FoodsItem item = go.GetComponent<UI_FoodsItem>();
        m_CacheFoodsItemS.Add(item);
    }

    /// <summary>
    /// This is 1-based and only reaches RefreshItems when it lies in 1..pageNum.
    /// </summary>
    private int CurrentPage;
    private int pageNum;

    private void RefreshItems() {
        if (CurrentPage < 1 || CurrentPage > pageNum) {
            return;
        }

        int counter = 0;
        // Page 2 covers list indexes 4..7, and counter maps them onto slots 0..3. Slots past the
        // end of the list are hidden rather than filled.
        for (int i = (CurrentPage - 1) * 4; i < CurrentPage * 4; i++) {
            bool hasFood = i < FoodDataList.Count;
            m_CacheFoodsItemS[counter].gameObject.SetActive(hasFood);
            if (hasFood) {
                FoodDataConfig.Data d = FoodDataList[i];
                m_CacheFoodsItemS[counter].SetFoodsItem(d.id,d.name,d.value.ToString(), OnClickFoodItem);
            }
            counter++;
        }
    }

    public void OnButton(GameObject obj) {
        // Buttons are told apart by their GameObject name, and Min and Max keep the page from
        // moving past either end.
        switch (obj.name) {
            case "r":
                CurrentPage = Mathf.Min(CurrentPage + 1, pageNum);
                RefreshItems();
                break;
            case "l":
                CurrentPage = Mathf.Max(CurrentPage - 1, 1);
                RefreshItems();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each slot receives this as its callback, and the food is looked up again by the slot's
    /// stored id.
    /// </summary>
    private void OnClickFoodItem(UI_FoodsItem item) {
        if (item == null) {
            return;
        }
        FoodDataConfig.Data food = ConfigManager.I.FoodDataConfig.GetData(item.Id);
        m_Desc.text = food.desc;
    }

}
