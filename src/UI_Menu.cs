/*
 * Runs the in-game menu. Init instantiates each sub-menu prefab under its anchor, hides it and
 * records it in m_SubMenus. Open resets to the option page, fills the dish slots and the dish
 * total, then plays the menu music. Pages switch either through TweenSwitchMenu, which squashes
 * m_MenuRoot horizontally, swaps the active page at the midpoint and scales back, or through
 * TweenSwitchMenuWithoutAnm, which swaps at once. m_CurrMenuObj tracks the visible page for Back
 * and for the switches that start from it, and Init must run before Open or any Open* method.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
/// <summary>
///  Menu
/// </summary>
public class UI_Menu : UI_Dialog
{
	[System.Serializable]
	public class DishInfo
	{
		public Image m_DishOn;
		public Image m_DishOff;
		public Image m_DishImage;
		/// <summary>
		/// An id above zero counts as unlocked: it shows the on frame and the atlas sprite food_
		/// plus a four-digit id (7 gives "food_0007"). Zero or a negative id shows only the off
		/// frame.
		/// </summary>
		public void SetupDish(int id)
		{
			bool isUnLock = id > 0;
			m_DishOn.gameObject.SetActive(isUnLock);
			m_DishImage.gameObject.SetActive(isUnLock);
			m_DishOff.gameObject.SetActive(!isUnLock);
			if(isUnLock)
			{
				m_DishImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Food", string.Format("food_{0:D4}", id),false);
				m_DishImage.SetNativeSize();
			}
		}
	}
	[System.Serializable]
	public class CatTwBadge
    {
		public GameObject m_Object;
		public Text m_BadgeNum;

		public void InitUI()
		{
			Refresh ();
		}

		public void AddNew()
		{
			Refresh ();
		}

		/// <summary>
		/// Counts unread cat posts: zero hides the badge, and more than 99 shows "99+" at font size
		/// 20 instead of 26.
		/// </summary>
		public void Refresh()
		{
			int unreadCount = Singleton<GameApplication>.I.Player.pushedCatTwitter.FindAll(c => c.IsRead == false).Count;
            if (unreadCount > 0)
            {
				m_BadgeNum.text = unreadCount.ToString();

                if (unreadCount > 99)
                {
					m_BadgeNum.text = "99+";
					m_BadgeNum.fontSize = 20;
                }
                else
                {
					m_BadgeNum.fontSize = 26;
                }
				m_Object.SetActive(true);
            }
            else
            {
				m_Object.SetActive(false);
            }

		}
	}

	[SerializeField]
	GameObject m_MenuRoot;

	[SerializeField]
	GameObject m_MenuOption;
	[SerializeField]
	GameObject m_AnchorShop;
	[SerializeField]
	GameObject m_AnchorOwner;
	[SerializeField]
	GameObject m_AnchorStory;
	[SerializeField]
	GameObject m_AnchorVip;
	[SerializeField]
	GameObject m_AnchorGoods;
	[SerializeField]
	GameObject m_AnchorFood;
	[SerializeField]
	GameObject m_AnchorGoal;
	[SerializeField]
	GameObject m_AnchorOther;
	[SerializeField]
	GameObject m_AnchorCatTw;
    [SerializeField]
    GameObject m_AnchorLeaflet;
	[SerializeField]
	GameObject m_AnchorStore;

	[SerializeField]
	Text m_TotalDish;

	[SerializeField]
	public GameObject m_ShopIcon;
	[SerializeField]
	public GameObject m_GoalIcon;

	UI_Shop m_MenuShop;
	UI_MenuOwner m_MenuOwner;
	UI_Story m_MenuStory;
	UI_Vip m_MenuVip;
	UI_Goods m_MenuGoods;
	UI_Foods m_MenuFood;
	UI_Goal m_MenuGoal;
	GameObject m_MenuOther;
	UI_CatTwitter m_MenuCatTwitter;
    GameObject m_MenuLeaflet;
	GameObject m_MenuStore;

	GameObject m_CurrMenuObj;

	[SerializeField]
	List<DishInfo> m_DishInfoList =  new List<DishInfo>();

	/// <summary>
	/// Length of each half of a page switch, so a full animated switch takes 0.6 s.
	/// </summary>
	float m_TDuration = 0.3f;
	/// <summary>
	/// Every page in this list is hidden again by InitMenuState whenever the menu opens.
	/// </summary>
	List<GameObject> m_SubMenus = new List<GameObject>();

	public UI_Shop MenuShop { get{ return m_MenuShop; }}

	public void Init()
	{
		// Each page is instantiated under its anchor, hidden and added to m_SubMenus; Shop and
		// Owner are hidden before Setup, the others after.
		m_MenuShop = Singleton<GameApplication>.I.InitiateWithParent<UI_Shop>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuShop", m_AnchorShop.transform);
		m_MenuShop.gameObject.SetActive(false);
		m_MenuShop.Setup ();
		m_SubMenus.Add(m_MenuShop.gameObject);

		m_MenuOwner = Singleton<GameApplication>.I.InitiateWithParent<UI_MenuOwner>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_MenuOwner", m_AnchorOwner.transform);
		m_MenuOwner.gameObject.SetActive(false);
		m_MenuOwner.Setup ();
		m_SubMenus.Add(m_MenuOwner.gameObject);

		m_MenuStory = Singleton<GameApplication>.I.InitiateWithParent<UI_Story>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Story", m_AnchorStory.transform);
		m_MenuStory.Setup ();
		m_MenuStory.gameObject.SetActive(false);
		m_SubMenus.Add(m_MenuStory.gameObject);

		m_MenuVip = Singleton<GameApplication>.I.InitiateWithParent<UI_Vip>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Vip", m_AnchorVip.transform);
		m_MenuVip.Setup ();
		m_MenuVip.gameObject.SetActive(false);
		m_SubMenus.Add(m_MenuVip.gameObject);

		m_MenuGoods = Singleton<GameApplication>.I.InitiateWithParent<UI_Goods>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Goods", m_AnchorGoods.transform);
		m_MenuGoods.Setup ();
		m_MenuGoods.gameObject.SetActive(false);
		m_SubMenus.Add(m_MenuGoods.gameObject);

		m_MenuFood = Singleton<GameApplication>.I.InitiateWithParent<UI_Foods>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Foods", m_AnchorFood.transform);
		m_MenuFood.Setup ();
		m_MenuFood.gameObject.SetActive(false);
		m_SubMenus.Add(m_MenuFood.gameObject);

		m_MenuGoal = Singleton<GameApplication>.I.InitiateWithParent<UI_Goal>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Goal", m_AnchorGoal.transform);
		m_MenuGoal.Setup ();
		m_MenuGoal.gameObject.SetActive(false);
		m_SubMenus.Add(m_MenuGoal.gameObject);

		// Other, CatTwitter, Leaflet and Store get no Setup call here.
		m_MenuOther = Singleton<GameApplication>.I.InitiateWithParent(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Other", m_AnchorOther.transform);
		m_MenuOther.SetActive(false);
		m_SubMenus.Add(m_MenuOther.gameObject);
		
		m_MenuCatTwitter = Singleton<GameApplication>.I.InitiateWithParent<UI_CatTwitter>(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_CatTw", m_AnchorCatTw.transform);
		m_MenuCatTwitter.gameObject.SetActive(false);
		m_SubMenus.Add(m_MenuCatTwitter.gameObject);

        m_MenuLeaflet = Singleton<GameApplication>.I.InitiateWithParent(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Leaflet", m_AnchorLeaflet.transform);
        m_MenuLeaflet.SetActive(false);
        m_SubMenus.Add(m_MenuLeaflet.gameObject);

		m_MenuStore = Singleton<GameApplication>.I.InitiateWithParent(GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Store",m_AnchorStore.transform);
		m_MenuStore.SetActive(false);
		m_SubMenus.Add(m_MenuStore.gameObject);

		OpenScaleVer = new Vector3(1.1f, 1.1f, 0f);
	}

	public Transform FoodAnchorTr
	{
		get{ return m_AnchorFood.transform; }
	}

	public Transform LeafletAnchorTr
	{
		get{ return m_AnchorLeaflet.transform; }
	}

	public void OpenShop()
	{
		OpenShop (null);
	}

	/// <summary>
	/// These switches start from m_MenuOption rather than m_CurrMenuObj, so they expect the option
	/// page to be the one showing.
	/// </summary>
	public void OpenShop(System.Action onComplete)
	{
		TweenSwitchMenu (m_MenuOption, m_MenuShop.gameObject, () => {
			m_MenuShop.Open ();
		}, onComplete);
	}

	public void OpenMenuOwner()
	{
		TweenSwitchMenu (m_MenuOption, m_MenuOwner.gameObject, () => {
			m_MenuOwner.Open ();
		});
	}

	public void OpenStory()
	{
		TweenSwitchMenu (m_MenuOption, m_MenuStory.gameObject, () => {
			m_MenuStory.Open ();
		});
	}

	public void OpenVip()
	{
		TweenSwitchMenu (m_MenuOption, m_MenuVip.gameObject, () => {
			m_MenuVip.Open ();
		});
	}

	public void OpenGoods()
	{
		TweenSwitchMenu (m_MenuOption, m_MenuGoods.gameObject, () => {
			m_MenuGoods.Open ();
		});
	}

	public void OpenFood()
	{
		TweenSwitchMenu (m_MenuOption, m_MenuFood.gameObject, () => {
			m_MenuFood.Open (false);
		});
	}

	public void OpenFood(bool showLatest)
	{
		TweenSwitchMenu (m_MenuOption, m_MenuFood.gameObject, () => {
			m_MenuFood.Open (showLatest);
		});
	}

	public void OpenFoodImmediately(bool showLatest)
	{
		TweenSwitchMenuWithoutAnm (m_MenuOption, m_MenuFood.gameObject, () => {
			m_MenuFood.Open (showLatest);
		});
	}

	public void OpenGoal()
	{
		OpenGoal (null);
	}

	public void OpenGoal(System.Action onComplete)
	{
		OpenGoal (false,onComplete);
	}

	public void OpenGoal(bool withTuto, System.Action onComplete = null)
	{
		// Switches from whatever page is current, without animation, and opens the goal page
		// (passing withTuto) before onComplete runs.
		TweenSwitchMenuWithoutAnm (m_CurrMenuObj , m_MenuGoal.gameObject, () => {
			m_MenuGoal.Open (withTuto);
		},onComplete);
	}

	public void OpenOther()
	{
		// Other, Leaflet and Store get no onOpen; activating the object is the only step.
		TweenSwitchMenu (m_CurrMenuObj, m_MenuOther);
	}

    public void OpenCatTwImmediately()
    {
		TweenSwitchMenuWithoutAnm (m_CurrMenuObj, m_MenuCatTwitter.gameObject, () => {
			m_MenuCatTwitter.Open();
		});
    }

	public void OpenLeaflet()
	{
		TweenSwitchMenu (m_CurrMenuObj, m_MenuLeaflet);
	}

	public void OpenLeafletImmediately()
	{
		TweenSwitchMenuWithoutAnm (m_CurrMenuObj, m_MenuLeaflet);
	}

	public void OpenStore()
	{
		TweenSwitchMenu (m_CurrMenuObj, m_MenuStore);
	}

	/// <summary>
	/// Activate first, then reset to the option page and fill the text and dishes before base.Open
	/// runs with onComplete.
	/// </summary>
	public override void Open(System.Action onComplete = null)
	{
		this.gameObject.SetActive( true );

		InitMenuState ();

		m_TotalDish.text = Singleton<LocalizationManager>.I.Get( LocalizationManager.Message.MENU_INFO_MADE_DISH_NUM, Singleton<GameApplication>.I.Player.totalEatDishNum.ToString());

		refeshMenu();

		base.Open(onComplete);

		Singleton<SoundManager>.I.PlaySound( SoundManager.BGM.MENU );
	}

	/// <summary>
	/// The path for a user-initiated close: it closes the menu, then tells UI_InGame the menu was
	/// closed by hand.
	/// </summary>
	public void ManualClose()
	{
		Close ();

		UI_InGame.Instance.NotifyManualClosedMenu ();
	}

	public override void Close(System.Action onClose)
	{
		base.Close (onClose);
		Singleton<SoundManager>.I.PlaySound( SoundManager.BGM.INGAME );
	}

	/// <summary>
	/// Fills five slots, so m_DishInfoList needs at least five entries. The fifth comes from the
	/// dress model's dish_id, or -1 (locked) when there is no dress model.
	/// </summary>
	private void refeshMenu()
	{
		// RefleshMenu
		m_DishInfoList[0].SetupDish( Singleton<GameApplication>.I.Player.ChefModel.makeid1 );
		m_DishInfoList[1].SetupDish( Singleton<GameApplication>.I.Player.ChefModel.makeid2 );
		m_DishInfoList[2].SetupDish( Singleton<GameApplication>.I.Player.ChefModel.makeid3 );
		m_DishInfoList[3].SetupDish( Singleton<GameApplication>.I.Player.ChefModel.makeid4 );
		if(Singleton<GameApplication>.I.Player.ChefDressModel != null)
		{
			m_DishInfoList[4].SetupDish( Singleton<GameApplication>.I.Player.ChefDressModel.dish_id );
		}
		else
		{
			m_DishInfoList[4].SetupDish( -1 );
		}
	}

	void InitMenuState()
	{
		m_MenuOption.SetActive (true);
		foreach (GameObject menu in m_SubMenus) {
			menu.SetActive (false);
		}
		m_CurrMenuObj = m_MenuOption;
	}

	/// <summary>
	/// On the option page Back closes the menu. On the Other page an open credit or law view is
	/// closed first; otherwise it tweens back to the option page and refreshes the dishes.
	/// </summary>
	public void Back()
	{
		if (m_CurrMenuObj == m_MenuOption) {
			ManualClose ();
		} else {
			if (m_CurrMenuObj == m_MenuOther)
            {
				UI_Other other = m_CurrMenuObj.GetComponent<UI_Other>();
				if (other.IsCredit())
                {
					other.CloseCredit();
					return;
                }
				if (other.IsShowLaw())
                {
					other.CloseLaw();
					return;
                }
            }
			TweenSwitchMenu (m_CurrMenuObj, m_MenuOption, () => {
				refeshMenu();
			});
		}
	}

	/// <summary>
	/// A request made while IsTweening is true is dropped, onOpen and onComplete included.
	/// Otherwise x-scale goes to 0.1 over 0.3 s, the pages swap and onOpen runs with toObj already
	/// active, then the scale returns to 1 and onComplete runs.
	/// </summary>
	void TweenSwitchMenu(GameObject fromObj, GameObject toObj, System.Action onOpen = null, System.Action onComplete = null)
	{
		if (IsTweening) {
			return;
		}
		HOTween.To (m_MenuRoot.transform, m_TDuration, new TweenParms ().Prop ("localScale", new Vector3 (0.1f, 1f, 1f)).OnComplete (() => {
			fromObj.SetActive(false);
			toObj.SetActive(true);
			m_CurrMenuObj = toObj;

			if(onOpen != null) 
			{
				onOpen.Invoke();
			}
			HOTween.To (m_MenuRoot.transform, m_TDuration, new TweenParms ().Prop ("localScale", new Vector3 (1f, 1f, 1f)).OnComplete (() => {
				if(onComplete != null) 
				{
					onComplete.Invoke();
				}
			}));
		}));
	}

	/// <summary>
	/// Same swap and callback order with no tween and no IsTweening check, so it runs even while an
	/// animated switch is in progress.
	/// </summary>
	void TweenSwitchMenuWithoutAnm(GameObject fromObj, GameObject toObj, System.Action onOpen = null, System.Action onComplete = null)
	{
		fromObj.SetActive(false);
		toObj.SetActive(true);
		m_CurrMenuObj = toObj;

		if(onOpen != null) 
		{
			onOpen.Invoke();
		}

		if(onComplete != null) 
		{
			onComplete.Invoke();
		}
	}
}
