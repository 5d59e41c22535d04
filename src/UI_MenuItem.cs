/*
 * Drives one selectable tile in a menu list. The owning menu calls Open with a tile kind, a config
 * entry and unlocked and in-use flags, and the tile sets its image, name, price text, backgrounds,
 * flag and click state from them. Open first restores the label look captured in Awake and the
 * default toggles, then a switch on the kind applies that kind's rules, so the same tile can be
 * reopened for different entries. OnButton passes the tile itself to the OnClick callback, and the
 * owner reads Data, UnLocked and IsInUsed from it to choose an action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_MenuItem : MonoBehaviour {

	/// <summary>
	/// The config entry given to the last Open, null until Open runs; handlers cast it back to the
	/// concrete type that matches the tile kind.
	/// </summary>
	public BaseDataConfig.BaseData Data {
		get { return m_Data; }
	}

	/// <summary>
	/// Set by the owner; OnButton calls it with this tile and does nothing while it is null.
	/// </summary>
	public Action<UI_MenuItem> OnClick {
		get;
		set;
	}

	/// <summary>
	/// Both flags hold exactly what was passed to Open, not what the tile shows, so a laborer shown
	/// under the hide rule still reports the passed values.
	/// </summary>
	public bool UnLocked {
		get { return m_IsUnlocked; }
	}
	public bool IsInUsed {
		get { return m_IsInUsed; }
	}

	/// <summary>
	/// Selects the branch in Open, and so which concrete config type Data must hold for that branch
	/// to read it.
	/// </summary>
	public enum Type {
		Shop,
		Vip,
		Dress,
		Laborer
	}

	[SerializeField] private Image 		m_ItemImage;
	[SerializeField] private Text 		m_ItemName;
	[SerializeField] private Text 		m_ItemValue;
	[SerializeField] private GameObject	m_LockedBg;
	[SerializeField] private GameObject	m_UnLockedBg;
	[SerializeField] private GameObject m_ItemFlag;
	/// <summary>
	/// Overlay shown on tiles that cannot be used: unbought shops, locked VIP and laborer entries,
	/// and hidden laborers.
	/// </summary>
	[SerializeField] private GameObject m_AnchorInvalid;
	/// <summary>
	/// Must carry both a Button and a UI_ButtonScale, which Open always switches on or off
	/// together.
	/// </summary>
	[SerializeField] private GameObject m_ClickSprite;
	/// <summary>
	/// The VIP case indexes 0 to 2, so at least three markers are needed.
	/// </summary>
	[SerializeField] private GameObject[] m_VipRanks;

	private Type m_Type;
	private bool m_IsUnlocked;
	private bool m_IsInUsed;
	private BaseDataConfig.BaseData m_Data;

	// The labels' look as the prefab sets it, put back before each Open.
	private Color m_NameColor;
	private Color m_ValueColor;
	private int m_NameFontSize;

	/// <summary>
	/// Runs before any Open can change the labels, so the stored values are the prefab's own.
	/// </summary>
	void Awake () {
		m_NameColor = m_ItemName.color;
		m_ValueColor = m_ItemValue.color;
		m_NameFontSize = m_ItemName.fontSize;
	}

	/// <summary>
	/// The shared steps set the backgrounds from unlocked and the flag from inUse, and a case may
	/// then override them, so the tile ends in the state its case sets.
	/// </summary>
	public void Open (Type type, BaseDataConfig.BaseData data, bool unlocked, bool inUse) {
		m_Type = type;
		m_Data = data;
		m_IsUnlocked = unlocked;
		m_IsInUsed   = inUse;
		m_UnLockedBg.SetActive(m_IsUnlocked);
		m_LockedBg.SetActive(!m_IsUnlocked);
		m_ItemFlag.SetActive(inUse);
		// A pooled tile may have shown another entry: what a case below changes for one entry
		// starts again from the prefab's look.
		m_ItemImage.gameObject.SetActive(true);
		m_ItemName.color = m_NameColor;
		m_ItemValue.color = m_ValueColor;
		m_ItemName.fontSize = m_NameFontSize;
		m_ItemName.gameObject.GetComponent<Outline>().enabled = true;
		m_ItemValue.gameObject.GetComponent<Outline>().enabled = true;
		m_AnchorInvalid.SetActive(false);
		m_ClickSprite.GetComponent<Button>().enabled = true;
		m_ClickSprite.GetComponent<UI_ButtonScale>().enabled = true;
		// A kind with no case keeps only the shared settings made above.
		switch (m_Type) {
			case Type.Shop: {
				ShopDataConfig.Data shopData = m_Data as ShopDataConfig.Data;
				// A shop tile whose data is not ShopDataConfig.Data returns here with none of the
				// shop's own settings made.
				if (shopData == null) return;
				// Ownership comes from the player record rather than from unlocked, which gives
				// three states: not unlocked, unlocked but not owned, and owned.
				bool owned = Singleton<GameApplication>.I.Player.HasOwnedShop(shopData.id);
				string spname = shopData.filename;
				m_ItemName.text  = shopData.name;
				m_ItemImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Shop", spname, false);
				m_ItemImage.SetNativeSize();
				m_ItemImage.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				m_ItemValue.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.TEXT_COMMON_VALUE, shopData.value.ToString());
				m_ItemValue.gameObject.SetActive(true);
				// For example, a value of 500 shows the localized price text, while a value of 0
				// hides it.
				if(shopData.value == 0)
				{
					m_ItemValue.gameObject.SetActive(false);
				}

				m_ClickSprite.GetComponent<Button>().enabled = true;
				m_ClickSprite.GetComponent<UI_ButtonScale>().enabled = true;

				// Not unlocked hides both backgrounds behind the overlay; unlocked but unowned
				// uses the locked background; owned uses the unlocked one and drops the price.
				if (!m_IsUnlocked) {
					m_AnchorInvalid.SetActive(true);
					m_UnLockedBg.SetActive(false);
					m_LockedBg.SetActive(false);
				}
				else if (!owned) {
					m_AnchorInvalid.SetActive(false);
					m_UnLockedBg.SetActive(false);
					m_LockedBg.SetActive(true);
				}
				else {
					m_AnchorInvalid.SetActive(false);
					m_UnLockedBg.SetActive(true);
					m_LockedBg.SetActive(false);
					m_ItemValue.gameObject.SetActive(false);
				}
			}
			break;

			case Type.Vip: {
				// Here unlocked alone decides the image and colours; inUse has no visible effect
				// because the flag is hidden further down.
				VipDataConfig.Data vipData = m_Data as VipDataConfig.Data;
				m_ItemName.text = vipData.name;
				m_ItemName.gameObject.SetActive(true);
				// Locked VIP tiles hide the image and drop the text outlines.
				if (!unlocked) {
					m_ItemImage.gameObject.SetActive(false);
					m_ItemName.color = new Color(1f,1f,0.75f,1f);
					m_ItemValue.color = new Color(1f,1f,0.75f,1f);
					m_ItemName.gameObject.GetComponent<Outline>().enabled = false;
					m_ItemValue.gameObject.GetComponent<Outline>().enabled = false;
				}
				else {
					m_ItemName.color = new Color(0.61f,0.32f,0.16f,1f);
					m_ItemImage.gameObject.SetActive(true);
					m_ItemImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Vip.ATLAS_NAME, Asset.Vip.GetSpriteName(vipData.id), false);
					m_ItemImage.SetNativeSize();
					m_ItemImage.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
				}

				// All markers are cleared first so a reused tile keeps none from an earlier entry;
				// then lank is compared with the VipType names: nomal shows one marker, rare two,
				// super_rare three, and any other text shows none.
				m_VipRanks[0].SetActive(false);
				m_VipRanks[1].SetActive(false);
				m_VipRanks[2].SetActive(false);

				if (Refer.VipType.nomal.ToString().Equals(vipData.lank))
				{
					m_VipRanks[0].SetActive(true);
				}
				else if (Refer.VipType.rare.ToString().Equals(vipData.lank))
				{
					m_VipRanks[0].SetActive(true);
					m_VipRanks[1].SetActive(true);
				}
				else if (Refer.VipType.super_rare.ToString().Equals(vipData.lank))
				{
					m_VipRanks[0].SetActive(true);
					m_VipRanks[1].SetActive(true);
					m_VipRanks[2].SetActive(true);
				}

				// Locked VIP tiles take no clicks, because both the button and its scale effect
				// follow unlocked.
				m_ClickSprite.GetComponent<Button>().enabled = unlocked;
				m_ClickSprite.GetComponent<UI_ButtonScale>().enabled = unlocked;
				m_ItemFlag.SetActive(false);
				m_AnchorInvalid.SetActive(!unlocked);
			}
			break;

			case Type.Dress: {
				AvatarDataConfig.Data dressData = m_Data as AvatarDataConfig.Data;
				m_ItemName.text  = dressData.name;
				m_ItemImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Dress.ATLAS_NAME, Asset.Dress.GetSpriteName(dressData.id), true);
				m_ItemImage.SetNativeSize();
				m_ItemImage.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				// Dress tiles show a price only while locked.
				if (!unlocked) {
					m_ItemValue.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.TEXT_COMMON_VALUE, dressData.value.ToString());
					m_ItemValue.gameObject.SetActive(true);
				}
				else {
					m_ItemValue.gameObject.SetActive(false);
				}
			}
			break;
			
			case Type.Laborer: {
				WorkerDataConfig.Data laborerData = m_Data as WorkerDataConfig.Data;
				m_ItemImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Laborer.ATLAS_NAME, Asset.Laborer.GetSpriteName(laborerData.chara_id), true);
				m_ItemImage.SetNativeSize();

				// The entry with chara_id 2 is drawn at 0.4 scale, and every other one at 0.5.
				if(laborerData.chara_id == 2)
				{
					m_ItemImage.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
				}else{
					m_ItemImage.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				}

				m_ItemImage.gameObject.SetActive(true);
				m_ItemName.text  = laborerData.name;
				// Laborer backgrounds follow inUse (hired) instead of unlocked, replacing the
				// choice made before the switch.
				m_UnLockedBg.SetActive(inUse);
				m_LockedBg.SetActive(!inUse);
				m_ItemValue.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.TEXT_COMMON_VALUE, laborerData.value.ToString());
				m_ItemValue.gameObject.SetActive(true);
				// Hired takes precedence over locked: a hired tile gets a red name and no price
				// even if unlocked is false, and only an unhired locked tile loses its image and
				// outlines.
				if (inUse) {
					m_ItemName.color = Color.red;
					m_ItemValue.gameObject.SetActive(false);
				}
				else if(!UnLocked)
				{
					m_ItemImage.gameObject.SetActive(false);
					m_ItemName.color = new Color(1f,1f,0.75f,1f);
					m_ItemValue.color = new Color(1f,1f,0.75f,1f);
					m_ItemName.gameObject.GetComponent<Outline>().enabled = false;
					m_ItemValue.gameObject.GetComponent<Outline>().enabled = false;
				}

				m_AnchorInvalid.SetActive(!unlocked);

				// Hidden helpers override all earlier settings: placeholder name, no image or
				// price, and clicks disabled.
				if(laborerData.hide.Equals(Refer.YesNo.YES))
				{
					m_ItemName.text  = "COMING SOON";
					// This size lasts only until the next Open, which restores the prefab's size.
					m_ItemName.fontSize = 25;
					m_ItemImage.gameObject.SetActive(false);
					m_ItemName.color = new Color(1f,1f,0.75f,1f);
					m_ItemValue.gameObject.SetActive(false);

					m_AnchorInvalid.SetActive(true);

					m_ClickSprite.GetComponent<Button>().enabled = false;
					m_ClickSprite.GetComponent<UI_ButtonScale>().enabled = false;
				}
			}
				break;
		}
	}

	/// <summary>
	/// Forwards this tile so that one handler can serve a whole list of tiles.
	/// </summary>
	public void OnButton () {
		if (OnClick != null) {
			OnClick(this);
		}
	}
}
