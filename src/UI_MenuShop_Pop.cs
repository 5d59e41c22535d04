/*
 * Shows a shop's details in a dialog. Open fills the name, visitor and stock limits, description
 * and picture from one shop config entry, and gives every share button the share text template and
 * an image path. The callback passed to Open runs after the base Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_MenuShop_Pop : UI_Dialog {

	[SerializeField] private Text m_ShopName;
	[SerializeField] private Text m_CustomMax;
	[SerializeField] private Text m_DishStock;
	[SerializeField] private Text m_RepairPercent;
	[SerializeField] private Text m_ShopDesc;
	[SerializeField] private Image m_ShopImage;
	//button
	[SerializeField] private SNSButton[] m_snsBtns;
	private Action m_OnClose;

	public void Open (ShopDataConfig.Data shopData, Action onClose = null) {
		base.Open();

		m_OnClose = onClose;
		// The dialog is already open and the callback stored by this point, so a null entry shows
		// the dialog with its previous texts and still calls back on close.
		if (null == shopData) return;
		//set data
		m_ShopName.text  = shopData.name;
		m_CustomMax.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP_CUSTOM_MAX_NUM, shopData.default_visitors);
		m_DishStock.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_SHOP_DISH_MAX_NUM, shopData.default_stock);
		m_ShopDesc.text = shopData.desc;

		m_ShopImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Shop", shopData.filename, false);
		m_ShopImage.SetNativeSize();

		string localShareText = ConfigManager.I.OtherDataConfig.PicShareTemplate;
		foreach (SNSButton btn in m_snsBtns) {
			btn.m_ShareText = localShareText;
			// Uses the same filename as the sprite loaded above, placed under Shop/.
			btn.m_ShareImageName = "Shop/" + shopData.filename;
		}

	}

	public override void Close () {
		base.Close();

		if (m_OnClose != null) m_OnClose();
	}

	public void RepairShop () {
	}
}
