/*
 * Shows the four item prices from config when the store wakes, and turns a clicked store item into
 * a purchase of a product id with a gold amount. The purchase goes through ExternalInterface. A
 * blocking mask stays visible until the result callback arrives. Success credits the player's
 * gold, saves the game, notifies the in-game UI and shows a dialog. Failure shows a localized
 * error dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Store : MonoBehaviour {

	[SerializeField]
	private GameObject m_Mask;

	[SerializeField]
	private Text m_ItemPrice_1;

	[SerializeField]
	private Text m_ItemPrice_2;

	[SerializeField]
	private Text m_ItemPrice_3;
	
	[SerializeField]
	private Text m_ItemPrice_4;

	void Awake ()
	{
		// The mask starts hidden; Purchase shows it only while a purchase is pending.
		m_Mask.SetActive (false);
		m_ItemPrice_1.text = "￥" + ConfigManager.I.OtherDataConfig.Item_1_Price.ToString ();
		m_ItemPrice_2.text = "￥" + ConfigManager.I.OtherDataConfig.Item_2_Price.ToString ();
		m_ItemPrice_3.text = "￥" + ConfigManager.I.OtherDataConfig.Item_3_Price.ToString ();
		m_ItemPrice_4.text = "￥" + ConfigManager.I.OtherDataConfig.Item_4_Price.ToString ();
	}
		
	public void BuyItem(GameObject gObj)
	{
		List<String> _googleplayProducts = SDKSetting.Instance.GooglePlayProductIds;

		// Matching is by exact GameObject name, so any other name buys nothing. The product list
		// needs at least four entries.
		switch(gObj.name)
		{
		case "Store Item 1":
			// For example, "Store Item 2" buys product index 1 and, on success, credits 4000 gold.
			Purchase (_googleplayProducts[0], 1500);
			break;
		case "Store Item 2":
			Purchase (_googleplayProducts[1], 4000);
			break;
		case "Store Item 3":
			Purchase (_googleplayProducts[2], 10000);
			break;
		case "Store Item 4":
			Purchase (_googleplayProducts[3], 25000);
			break;
		}
	}
		
	private void Purchase(string goodId, int goodValue)
	{
		m_Mask.SetActive (true);
		Singleton<ExternalInterface>.I.Purchase (goodId, (ret) => {
			// The mask is hidden before branching, so both success and failure clear it.
			m_Mask.SetActive (false);
			if(ret)
				OnBuyGold (goodValue);
			else
				OnBuyFailed ();
		});
	}
		
	private void OnBuyFailed()
	{
		UI_CommonDialog.Create (UI_CommonDialog.Type.OK)
			.SetContent (Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.PURCHASE_FAILED))
			.Show ();
	}
		
	public void OnBuyGold(int gold)
	{
		// Both the current gold and the lifetime total rise by the same amount, and DumpGameData
		// then persists them.
		Singleton<GameApplication>.I.Player.gold += gold;
		Singleton<GameApplication>.I.Player.totalGainGold += gold;
		Singleton<GameApplication>.I.DumpGameData ();
		UI_InGame.Instance.NotifyGoldCharged ();
		Singleton<SoundManager>.I.PlaySound (SoundManager.SE.BUY);
		UI_CommonDialog.Create (UI_CommonDialog.Type.OK)
			.SetContent (Singleton<LocalizationManager>.I.Get (LocalizationManager.Message.HINT_BUY_GOLD_SUCC))
			.Show ();
	}
}
