/*
 * Fills one food slot. SetFoodsItem stores the id, compares it with the player's current main dish
 * to decide whether the food is unlocked, fills either the unlocked or the locked content, and
 * keeps the click callback that OnButton later calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_FoodsItem : MonoBehaviour {
    [SerializeField]
    private GameObject m_AnchorUnlocked;
    [SerializeField]
    private GameObject m_AnchorInvalied;
    [SerializeField]
    private Image m_ItemImage;
    [SerializeField]
    private Text m_ItemDesc;
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Image m_IconNew;
    [SerializeField]
    private Text m_LvToUnLocked;

    private Action<UI_FoodsItem> m_OnClick = null;
    private int m_id;

    public int Id { get { return m_id; } }

    public void SetFoodsItem(int id , string name , string money , Action<UI_FoodsItem> onClick = null) {
        m_id = id;
        // Lower ids count as unlocked. For example, with current main dish 3, ids 1..3 are
        // unlocked and id 4 is locked.
        bool unlocked = id <= Singleton<GameApplication>.I.Player.GetCurrMainDishId();
        m_AnchorUnlocked.SetActive(unlocked);
        m_AnchorInvalied.SetActive(!unlocked);

        if (unlocked) {
            m_ItemDesc.text = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_GOODS_ITEM_POINT),money);
            m_ItemName.text = name;
            // The id is padded to four digits, so id 12 loads "food_0012".
            m_ItemImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Food", string.Format("food_{0:D4}",id), false);
            // The new mark shows only on the dish equal to ChefModel.dishid.
            m_IconNew.gameObject.SetActive(id == Singleton<GameApplication>.I.Player.ChefModel.dishid);
        }
        else {
            m_LvToUnLocked.text = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_GOODS_LV_OPEN), id);
        }

        // The callback is replaced on every call, so a reused slot reports only to the latest
        // caller.
        m_OnClick = onClick;
    }

    public void OnButton() {
        if (null != m_OnClick) {
            m_OnClick.Invoke(this);
        }

    }
}
