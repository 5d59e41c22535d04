/*
 * Runs the owner menu, which has a tab for chef dresses and a tab for laborers, each listing tiles
 * built from the avatar and worker config lists. Setup must run first: it creates one UI_MenuItem
 * per config entry under each list root, wires its click handler and preloads every tile sprite.
 * Open refreshes the stats texts and both lists from the player record and then hooks tab changes.
 * The click handlers show dialogs for buying or hiring, switching or removing a dress. On Yes they
 * change the player's gold, owned, hired or worn ids, save with DumpGameData, refresh the affected
 * views and notify UI_InGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UI_MenuOwner : MonoBehaviour {
	
	[SerializeField] private GameObject m_TitleChef;
	[SerializeField] private GameObject m_TitleLaborer;

	[SerializeField] private GameObject m_AnchorChefInfo;
	[SerializeField] private Text m_ChefLevel;
	[SerializeField] private Text m_ChefSpeed;
	[SerializeField] private Text m_DressDesc;
	
	[SerializeField] private GameObject m_AnchorLabInfo;
	[SerializeField] private Text m_LabNumMax;
	[SerializeField] private Text m_LabNumHired;
	[SerializeField] private Text m_CookingSpeed;

	[SerializeField] private Transform m_ChefDressRoot;
	[SerializeField] private Transform m_LaborerListRoot;

	[SerializeField] private UI_TabSelector m_TabSelector;

	[SerializeField] private GameObject m_AnchorPop;

	[SerializeField] private GameObject m_dressedObj;
	[SerializeField] private Image m_dressedSprite;
	[SerializeField] private Text m_dressedName;

	[SerializeField] private GameObject m_laborerBGObj;

	/// <summary>
	/// Created on the first click on a hired laborer and reused for every later one.
	/// </summary>
	private UI_Owner_Pop m_Pop;

	/// <summary>
	/// The dress that RefreshDressList found matching chefDressId; null when none matches.
	/// </summary>
	private AvatarDataConfig.Data m_CurrDress;

	/// <summary>
	/// Tiles are kept in config order, so index i of each list pairs with entry i of its config
	/// list.
	/// </summary>
	private List<UI_MenuItem> m_DressList = new List<UI_MenuItem>();
	private List<UI_MenuItem> m_LaborerList = new List<UI_MenuItem>();

	/// <summary>
	/// Sprite paths from both lists are collected into one list and preloaded together once every
	/// tile exists.
	/// </summary>
	public void Setup () {
		List<string> spritePaths = new List<string>();
		for (int i = 0; i < ConfigManager.I.AvatarDataConfig.list.Count; ++i) {
			UI_MenuItem item = Singleton<GameApplication>.I.InitiateWithParent<UI_MenuItem>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuItem", m_ChefDressRoot);
			item.OnClick = OnClickDress;
			m_DressList.Add(item);
			spritePaths.Add(Asset.GetSpriteFullPath(Asset.Dress.ATLAS_NAME,Asset.Dress.GetSpriteName(ConfigManager.I.AvatarDataConfig.list[i].id)));
		}

		for (int i = 0; i < ConfigManager.I.WorkerDataConfig.list.Count; ++i) {
			UI_MenuItem item = Singleton<GameApplication>.I.InitiateWithParent<UI_MenuItem>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuItem", m_LaborerListRoot);
			item.OnClick = OnClickLaborer;
			m_LaborerList.Add(item);
			spritePaths.Add(Asset.GetSpriteFullPath(Asset.Laborer.ATLAS_NAME,Asset.Laborer.GetSpriteName(ConfigManager.I.WorkerDataConfig.list[i].chara_id)));
		}

		Singleton<ResourceManager>.I.PreLoadPaths(spritePaths);
	}

	public void Open () {
		RefreshTextInfo();
		RefreshDressList();
		RefreshLaborerList();
		// The tab is told apart by its GameObject name, so a tab with any other name leaves the
		// backgrounds as they were.
		switch (m_TabSelector.CurrentTab.name) {
			case "Tab Chef":
				m_laborerBGObj.SetActive(false);
				break;
			
			case "Tab Laborer":
				m_laborerBGObj.SetActive(true);
				m_dressedObj.SetActive(false);
				break;
		}
		// Assigned on every Open, which replaces any earlier handler instead of adding another.
		m_TabSelector.OnTabChange = OnTabChange;
	}

	/// <summary>
	/// Begins by hiding the worn-dress panel and clearing m_CurrDress, so when no entry matches
	/// chefDressId (for example -1 after a removal) both stay cleared and the description is
	/// emptied.
	/// </summary>
	void RefreshDressList () {
		m_dressedObj.SetActive(false);
		m_CurrDress = null;
		for (int i = 0; i < ConfigManager.I.AvatarDataConfig.list.Count; ++i) {
			AvatarDataConfig.Data data = ConfigManager.I.AvatarDataConfig.list[i];
			// Stops early when the config has more entries than the tiles made in Setup; that
			// leaves later tiles untouched and also skips the description update below.
			if (i >= m_DressList.Count) return;
			UI_MenuItem item = m_DressList[i];
			bool owned = false;
			if (Singleton<GameApplication>.I.Player.ownedDress.Contains(data.id)) {
				owned = true;
			}
			bool inuse = (data.id == Singleton<GameApplication>.I.Player.chefDressId);
			if (inuse) { 
				m_CurrDress = data;
				m_dressedObj.SetActive(true);
				// The sprite name is avater_ plus the id padded to two digits, so id 3 gives
				// avater_03.
				m_dressedSprite.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Dress.ATLAS_NAME,string.Format("avater_{0:D2}", m_CurrDress.id), false);
				m_dressedSprite.SetNativeSize();
			}
			// Ownership is passed as unlocked, so an unowned dress shows as the locked tile with a
			// price.
			item.Open(UI_MenuItem.Type.Dress, data, owned, inuse);
		}

		if (m_CurrDress != null) {
			m_DressDesc.text = m_CurrDress.desc;
		}
		else {
			m_DressDesc.text = string.Empty;
		}
	}

	void RefreshLaborerList () {
		for (int i = 0; i < ConfigManager.I.WorkerDataConfig.list.Count; ++i) {
			WorkerDataConfig.Data data = ConfigManager.I.WorkerDataConfig.list[i];
			if (i >= m_LaborerList.Count) return;
			UI_MenuItem item = m_LaborerList[i];
			// Both the unlock and hire lists are looked up by chara_id, not by list position.
			bool unLocked = Singleton<GameApplication>.I.Player.unLockedLaborer.Contains(data.chara_id);
			bool hired = Singleton<GameApplication>.I.Player.hiredLaborer.Contains(data.chara_id);
			item.Open(UI_MenuItem.Type.Laborer, data, unLocked, hired);
		}
	}

	void RefreshChefInfo () {
		m_ChefLevel.text = ":" + Singleton<GameApplication>.I.Player.chefLevel;
		m_ChefSpeed.text = ":" + Singleton<GameApplication>.I.Player.CookingSpeed;
		// Only a positive dress id updates the description and shows the worn panel; otherwise
		// both stay as they were.
		if (Singleton<GameApplication>.I.Player.chefDressId > 0) {
			AvatarDataConfig.Data dressData = ConfigManager.I.AvatarDataConfig.GetData(Singleton<GameApplication>.I.Player.chefDressId);
			m_DressDesc.text = dressData == null ? string.Empty : dressData.desc;
			m_dressedObj.SetActive(true);
		}
	}

	void RefreshLaborerInfo () {
		// The speed bonus adds the speed of each hired id found in config and skips unknown ids;
		// for example, two hires with speeds 1.5 and 2 show +3.5.
		m_LabNumMax.text = ":" + Singleton<GameApplication>.I.Player.ShopInfo.part_unlock;
		m_LabNumHired.text = "" + Singleton<GameApplication>.I.Player.hiredLaborer.Count;
		float workerSpeed = 0f;
		if (Singleton<GameApplication>.I.Player.hiredLaborer.Count > 0) {
			foreach (int lab in Singleton<GameApplication>.I.Player.hiredLaborer) {
				WorkerDataConfig.Data laborerData = ConfigManager.I.WorkerDataConfig.GetData(lab);
				if (laborerData != null) {
					workerSpeed += laborerData.speed;
				}
			}
		}
		m_CookingSpeed.text = "+" + workerSpeed;
	}

	void RefreshTextInfo () {
		RefreshChefInfo();
		RefreshLaborerInfo();

		// Each tab switches the titles, info panels and laborer background, and the Laborer tab
		// also hides the worn-dress panel.
		switch (m_TabSelector.CurrentTab.name) {
			case "Tab Chef":
				m_TitleChef.SetActive(true);
				m_AnchorChefInfo.SetActive(true);
				m_TitleLaborer.SetActive(false);
				m_AnchorLabInfo.SetActive(false);
				m_laborerBGObj.SetActive(false);
				break;
			
			case "Tab Laborer":
				m_TitleChef.SetActive(false);
				m_AnchorChefInfo.SetActive(false);
				m_TitleLaborer.SetActive(true);
				m_AnchorLabInfo.SetActive(true);
				m_laborerBGObj.SetActive(true);
				m_dressedObj.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Only the header texts are redrawn on a tab change; the tile lists are not refreshed.
	/// </summary>
	void OnTabChange (UI_TabItem item) {
		RefreshTextInfo();
	}

	/// <summary>
	/// Checks run in this order: a locked tile shows a hint; a hired one opens the detail popup,
	/// whose close callback reruns Open; otherwise gold is checked before the hire dialog.
	/// </summary>
	void OnClickLaborer (UI_MenuItem item) {
		WorkerDataConfig.Data laborerData = item.Data as WorkerDataConfig.Data;
		if (!item.UnLocked) {
			UI_CommonDialog.Create(UI_CommonDialog.Type.OK).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.LABORER_UNLOCK_HINT)).Show();
			return;
		}

		if (item.IsInUsed) {
			if (m_Pop == null) {
				m_Pop = Singleton<GameApplication>.I.InitiateWithParent<UI_Owner_Pop>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuOwner_Pop", m_AnchorPop.transform);
			}
			m_Pop.Open(laborerData, () => {
				Open();
			});
			return;
		}

		// A player whose gold equals the price passes; with 100 gold and a value of 100, the
		// dialog opens.
		if (Singleton<GameApplication>.I.Player.gold < laborerData.value) {
			UI_CommonDialog.Create(UI_CommonDialog.Type.OK).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_LACK_MONEY)).Show();
			return;
		}

		UI_CommonDialog.Create(UI_CommonDialog.Type.YesNo).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.BUY_LABORER_HINT, laborerData.name, laborerData.value)).SetButtonListener(ret => {
			switch (ret) {
				case UI_CommonDialog.DialogResult.Yes:
					Singleton<GameApplication>.I.Player.gold -= laborerData.value;
					// The Contains check keeps a chara_id from being added twice.
					if (!Singleton<GameApplication>.I.Player.hiredLaborer.Contains(laborerData.chara_id)) {
						Singleton<GameApplication>.I.Player.hiredLaborer.Add(laborerData.chara_id);
					}
					// Saving comes before the refreshes and notifications, so the stored data
					// already holds the new gold and hire when they run.
					Singleton<GameApplication>.I.DumpGameData();
					RefreshLaborerList();
					RefreshChefInfo();
					RefreshLaborerInfo();
					UI_InGame.Instance.NotifyGoldChanged();
					UI_InGame.Instance.NotifyLaborerChanged();

					break;
			}
		}).Show();
	}

	/// <summary>
	/// A locked tile here means an unowned dress to buy; an owned dress in use offers removal, and
	/// an owned one not in use offers switching to it.
	/// </summary>
	void OnClickDress (UI_MenuItem item) {
		AvatarDataConfig.Data dressData = item.Data as AvatarDataConfig.Data;
		if (!item.UnLocked) {
			if (Singleton<GameApplication>.I.Player.gold < dressData.value) {
				UI_CommonDialog.Create(UI_CommonDialog.Type.OK).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_LACK_MONEY)).Show();
				return;
			}

			UI_CommonDialog.Create(UI_CommonDialog.Type.YesNo).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.BUY_CHEF_DRESS_HINT, dressData.name, dressData.value)).SetButtonListener(ret => {
				switch (ret) {
					case UI_CommonDialog.DialogResult.Yes:
						Singleton<GameApplication>.I.Player.gold -= dressData.value;
						Singleton<GameApplication>.I.Player.ownedDress.Add(dressData.id);
						Singleton<GameApplication>.I.DumpGameData();
						RefreshDressList();
						UI_InGame.Instance.NotifyGoldChanged();
						UI_InGame.Instance.NotifyBuyChefDress(dressData.id);
						// After a purchase, the handler runs again on the same tile;
						// RefreshDressList has just reopened that tile as owned and not worn, so
						// this pass goes on to the switch dialog.
						OnClickDress(item);
						break;
				}
			}).Show();
			return;
		}
		
		if (item.IsInUsed) {
			OnClickAvatar();
			return;
		}

		UI_CommonDialog.Create(UI_CommonDialog.Type.YesNo).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.CHANGE_CHEF_DRESS_HINT, dressData.name)).SetButtonListener(ret => {
			switch (ret) {
				case UI_CommonDialog.DialogResult.Yes:
					Singleton<GameApplication>.I.Player.chefDressId = dressData.id;
					Singleton<GameApplication>.I.DumpGameData();
					Singleton<GameApplication>.I.Player.RefreshPlayInfo();
					RefreshDressList();
					RefreshChefInfo();
					UI_InGame.Instance.NotifyChefDressChanged();
					break;
			}
		}).Show();
	}

	/// <summary>
	/// Sets chefDressId to -1, which matches no dress, so RefreshDressList hides the worn panel and
	/// empties the description.
	/// </summary>
	public void OnClickAvatar () {
		UI_CommonDialog.Create(UI_CommonDialog.Type.YesNo).SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.REMOVE_CHEF_DRESS)).SetButtonListener(ret => {
			switch (ret) {
				case UI_CommonDialog.DialogResult.Yes:
					Singleton<GameApplication>.I.Player.chefDressId = -1;
					Singleton<GameApplication>.I.DumpGameData();
					Singleton<GameApplication>.I.Player.RefreshPlayInfo();
					RefreshDressList();
					RefreshChefInfo();
					UI_InGame.Instance.NotifyChefDressChanged();
					break;
			}
		}).Show();
	}


	public void OpenStoreMenu() {
		Singleton<GameApplication>.I.Menu.OpenStore();
	}
}
