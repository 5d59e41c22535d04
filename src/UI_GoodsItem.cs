/*
 * One gift tile. Setup sets the data, sprite and callback once. Open checks the player's accepted
 * gifts again to set IsUnlocked and switch the anchors, and UI_Goods reads IsUnlocked after each
 * Open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_GoodsItem : MonoBehaviour {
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
    private Text m_LvToUnLocked;

    private Action<UI_GoodsItem> m_OnClickGood;

    public GiftDataConfig.Data Data { get; set; }
    public bool IsUnlocked { get; set; }

    public void Setup(GiftDataConfig.Data data, Action<UI_GoodsItem> onClick = null) {
        Data = data;
        // Id 5 loads "good_05". The image is set to native size and then shown at half scale.
        m_ItemImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Good", string.Format("good_{0:D2}", Data.id) , true);
        m_ItemImage.SetNativeSize();
        m_ItemImage.transform.localScale = Vector3.one * 0.5f;
        m_OnClickGood = onClick;
    }

    public void Open() {
        if (Data == null) {
            Debug.LogError("Goods Data is null");
            return;
        }

        m_ItemName.text = Data.name;
        m_ItemDesc.text = Data.location;
        // The location text serves both as the unlocked description and as the locked caption.
        m_LvToUnLocked.text = Data.location;

        IsUnlocked = Singleton<GameApplication>.I.Player.acceptVipGoods.Contains(Data.id);
        m_AnchorUnlocked.SetActive(IsUnlocked);
        m_AnchorInvalied.SetActive(!IsUnlocked);
    }

    public void OnButton() {
        if (m_OnClickGood != null) {
            m_OnClickGood(this);
        }
    }
}
