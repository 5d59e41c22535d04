/*
 * Boots the game and holds app-wide state. At start it loads config, saved player data and the
 * hidden system menu, then switches to the loading scene and starts the banner ad. Pause and quit
 * hooks pause or resume the in-game screen, schedule or clear a local notification, and save the
 * game record and player data. It also offers helpers that place a loaded UI prefab under a parent
 * panel, plus small checks on screen height and VIP progress.
 */
using UnityEngine;
using System;

/// <summary>
/// 游戏入口。
/// </summary>
public class GameApplication : Singleton<GameApplication>
{
    /// <summary>
    /// Resource path prefixes built by concatenation; e.g. PATH_PREFAB_MENU is
    /// "Prefabs/UI/Menu/UI_MenuMain".
    /// </summary>
    public class Path
    {
        public const string PATH_DATA_ROOT = "Data/";
        public const string PATH_PREFAB_ROOT = "Prefabs/";
        public const string PATH_PREFAB_SYS = PATH_PREFAB_ROOT + "System/";
        public const string PATH_PREFAB_UI = PATH_PREFAB_ROOT + "UI/";

        public const string PATH_PREFAB_MENU_ROOT = PATH_PREFAB_UI + "Menu/";
        public const string PATH_PREFAB_MENU = PATH_PREFAB_MENU_ROOT + "UI_MenuMain";

        public const string PATH_TEX_ROOT = "Textures/";
        public const string PATH_TEX_CUSTOMER = PATH_TEX_ROOT + "Customers/";
        public const string PATH_TEX_PLOT = PATH_TEX_ROOT + "Cartoon/";
        public const string PATH_TEX_COOKHOUSE = PATH_TEX_ROOT + "Cookhouse/";

        public const string PATH_ATLAS_ROOT = "Atlas/";
        public const string PATH_SOUND_ROOT = "Sound/";
        public const string PATH_SOUND_BGM = PATH_SOUND_ROOT + "BGM/";
        public const string PATH_SOUND_SE = PATH_SOUND_ROOT + "SE/";
    }

    #region Private Fields
    private UI_Menu m_Menu;
    private PlayerModel m_PlayerModel;
    private PlayerDataEx m_PlayerEx;
    private UI_Tutorial m_Tuto;

    #endregion
    #region properties
    public UI_Menu Menu { get { return m_Menu; } }
    public PlayerModel Player { get { return m_PlayerModel; } }
    public PlayerDataEx PlayerEx { get { return m_PlayerEx; } }
    public bool InTuto { get; set; }

    /// <summary>
    /// Only the height, 960, is read, by IsShortScreenDevice.
    /// </summary>
    public Vector2 IPhone4sResolution = new Vector2(640f, 960f);
    public Vector2 ScreenResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }
    #endregion

    #region MonoBehaviour functions
    protected override void Awake()
    {
        Application.targetFrameRate = 60;

        Singleton<ExternalInterface>.I.SendConversionWithStartPage();
    }

    void Start()
    {
        // system load
        MyLocalNotification.Init();
        // Config loads first because the product list built in LoadGameDatas and the notification
        // math later read ConfigManager.
        LoadGameDatas();
        LoadPlayerDatas();
        LoadPlayerDatasEx();
        // The menu is parented to CanvasManager's system panel, so that singleton must already
        // exist at this point.
        SetupGameMenu();
        Singleton<SceneManager>.I.ChangeScene(SceneManager.Scene.Loading);
        SetupGameBannerAd();
    }

    private void SetupGameBannerAd()
    {
        IMobileSdkAdsUnityPlugin.registerInline("YOUR_PUBLISHER_ID", "YOUR_MEDIA_ID", "YOUR_SPOT_ID"); // 广告设置ID(可在http://dash.i-mobile.co.jp/里确认)
        IMobileSdkAdsUnityPlugin.start("YOUR_SPOT_ID"); // 广告设置ID(可在http://dash.i-mobile.co.jp/里确认)
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Pausing freezes the running game, if any, and schedules a reminder. Resuming clears
        // pending notifications.
        if (pauseStatus)
        {
            // paused
            if (null != UI_InGame.Instance)
            {
                UI_InGame.Instance.Pause();
            }
            pushNotification();
        }
        else
        {
            // un paused
            if (null != UI_InGame.Instance)
            {
                UI_InGame.Instance.Resume();
            }
            MyLocalNotification.CleanNotifications();
        }
    }

    void OnApplicationQuit()
    {
        // The game record is saved only while the in-game screen exists; player data is saved in
        // every case.
        pushNotification();
        if(null != UI_InGame.Instance){
            UI_InGame.Instance.Recorder.SaveGameRecorder();
        }
        SavePlayerData();
    }

    private void pushNotification()
    {
        // Pending notifications are cleared first, so this schedules at most one. Nothing is
        // scheduled when there is no in-game screen or the customer count has already reached the
        // maximum.
        MyLocalNotification.CleanNotifications();
        if (null == UI_InGame.Instance)
            return;
        if(UI_InGame.Instance.NumCurrCustomer < Singleton<GameApplication>.I.Player.CustomMaxNum){
            // Worked example: a maximum of 20 and a current count of 14 give count 6, capped at
            // 10. With CustomerVisiteSpd 2 that is 60 s (truncated to whole seconds). PushTimeMin
            // 5 adds 300 s, so the reminder fires after 360 s.
            int count = Mathf.Min(10, (Singleton<GameApplication>.I.Player.CustomMaxNum - UI_InGame.Instance.NumCurrCustomer));
            int pushsec = (int)(count * ConfigManager.I.OtherDataConfig.CustomerVisiteSpd * 5f);
            pushsec += ConfigManager.I.OtherDataConfig.PushTimeMin * 60;    // 偏移时间
            MyLocalNotification.PushSimpleNotification(ConfigManager.I.OtherDataConfig.PushText, pushsec);
        }
    }
    #endregion

    private void SetupGameMenu()
    {
        m_Menu = this.InitiateWithParent<UI_Menu>(GameApplication.Path.PATH_PREFAB_MENU, Singleton<CanvasManager>.I.SysRootPanel);
        if (null == m_Menu)
            return;
        m_Menu.Init();
        // The menu starts hidden, placed 87 units below its parent's origin.
        m_Menu.transform.localPosition = new Vector3(0, -87f, 0);
        m_Menu.gameObject.SetActive(false);
    }

    private void LoadPlayerDatas()
    {
        // On a failed load, m_PlayerModel is presumably the object SaveData hands back and gets
        // filled with first-run defaults below.
        if (SaveData.Load<PlayerModel>(SaveData.CommonKeys.PlayerData, out m_PlayerModel))
        {
            m_PlayerModel.RefreshPlayInfo();
        }
        else
        {
            // 初始化,为练习开店做准备,有两个初始化店面.
            m_PlayerModel.chefLevel = 1;
            m_PlayerModel.shopId = 1;
            m_PlayerModel.hasReviewGame = false;
            // First run: shop 1 is unlocked and owned, shop 2 is unlocked but not owned, and both
            // start with repairState 0. RefreshPlayInfo then runs just as it does on the loaded
            // path.
            Action<int, bool> action = delegate(int id, bool inUse)
            {
                PlayerModel.UnlockedShop shop = new PlayerModel.UnlockedShop();
                shop.shopId = id;
                shop.repairState = 0;
                shop.isOwned = inUse;
                m_PlayerModel.unlockedShops.Add(shop);
            };
            action(1, true);
            action(2, false);
            m_PlayerModel.RefreshPlayInfo();
        }
    }

    private void LoadPlayerDatasEx()
    {
        // The return value is ignored; m_PlayerEx holds whatever Load hands back through its out
        // argument.
        SaveData.Load<PlayerDataEx>(SaveData.CommonKeys.PlayerDataEx, out m_PlayerEx);
    }

    private void LoadGameDatas()
    {
        ConfigManager.I.InitConfig();
        // The list is cleared before the five product ids are added in a fixed order, so repeated
        // calls don't stack entries. The product request then runs with no callback.
        SDKSetting.Instance.GooglePlayProductIds.Clear();
        SDKSetting.Instance.GooglePlayProductIds.Add(ConfigManager.I.OtherDataConfig.Item_1_Purchase_Id);
        SDKSetting.Instance.GooglePlayProductIds.Add(ConfigManager.I.OtherDataConfig.Item_2_Purchase_Id);
        SDKSetting.Instance.GooglePlayProductIds.Add(ConfigManager.I.OtherDataConfig.Item_3_Purchase_Id);
        SDKSetting.Instance.GooglePlayProductIds.Add(ConfigManager.I.OtherDataConfig.Item_4_Purchase_Id);
        SDKSetting.Instance.GooglePlayProductIds.Add(ConfigManager.I.OtherDataConfig.Ticket_Purchase_Id);
        Singleton<ExternalInterface>.I.RequestProductsList(null);
    }

    /// <summary>
    /// 初始化UI到指定的父UI下面。
    /// </summary>
    public T InitiateWithParent<T>(string path, Transform parent)
        where T : UnityEngine.MonoBehaviour
    {
        // Unlike the non-generic overload, this one does not null-check the loaded object, and the
        // prefab must carry a RectTransform. Zero offsets stretch the object to the anchors it was
        // saved with. The result is null when component T is missing.
        GameObject gObj = ResourceManager.I.Load(path);
        Transform t = gObj.transform;
        t.SetParent(parent);
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        T tRet = gObj.GetComponent<T>();
        RectTransform rt = gObj.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        return tRet;
    }

    /// <summary>
    /// 将指定的UI初始化到另外一个UI中。这在层次显示的时候特别有用。
    /// </summary>
    public void InitiateWithParentAsync<T>(string path, Transform parent, Action<T> onLoad)
        where T : MonoBehaviour
    {
        ResourceManager.I.LoadAsync<GameObject>(path, (gObj) =>
        {
            T val = null;
            // onLoad is called in both cases, with null when the asynchronous load gives nothing.
            if (null != gObj)
            {
                gObj = ResourceManager.I.Load(path);
                Transform t = gObj.transform;
                t.SetParent(parent);
                t.localScale = Vector3.one;
                t.localPosition = Vector3.zero;
                val = gObj.GetComponent<T>();
                RectTransform rt = gObj.GetComponent<RectTransform>();
                rt.offsetMax = Vector2.zero;
                rt.offsetMin = Vector2.zero;
            }

            if (null != onLoad)
                onLoad(val);
        }, false);
    }

    public GameObject InitiateWithParent(string path, Transform parent)
    {
        GameObject gObj = ResourceManager.I.Load(path);
        // Returns null when nothing loads from the path, before any parenting happens.
        if (null == gObj)
            return null;
        Transform t = gObj.transform;
        t.SetParent(parent);
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        RectTransform rt = gObj.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        return gObj;
    }

    public void ShowAdvertiseComponent()
    {
        // Shows a video ad with free horizontal and top vertical alignment, then passes the
        // returned value to setVisibility.
        int show = IMobileSdkAdsUnityPlugin.show("YOUR_SPOT_ID", IMobileSdkAdsUnityPlugin.AdType.VIDEO, 
                                                IMobileSdkAdsUnityPlugin.AdAlignPosition.FREE, IMobileSdkAdsUnityPlugin.AdValignPosition.TOP,
                                                true);
        IMobileSdkAdsUnityPlugin.setVisibility(show, true);
    }

    public bool IsShortScreenDevice()
    {
        // Compares the screen height in pixels with 960, so a 960-pixel-tall screen counts as
        // short and a 1136-pixel one does not. Width is not considered.
        return ScreenResolution.y <= IPhone4sResolution.y;
    }

	public void DumpGameData()
	{
		// Saves the same two keys as SavePlayerData.
		SaveData.Save(SaveData.CommonKeys.PlayerData, m_PlayerModel);
		SaveData.Save(SaveData.CommonKeys.PlayerDataEx, m_PlayerEx);
	}

    public void SavePlayerData()
    {
        SaveData.Save(SaveData.CommonKeys.PlayerData, m_PlayerModel);
		SaveData.Save(SaveData.CommonKeys.PlayerDataEx, m_PlayerEx);
    }

    public UI_Tutorial CreateAndGetTutorial()
    {
        // The tutorial is created once and cached. SetAsLastSibling moves it after its siblings in
        // TutoPanel so it draws above them. A failed load leaves m_Tuto null, so the next call
        // tries again.
        if (null == m_Tuto)
        {
            m_Tuto = Singleton<GameApplication>.I.InitiateWithParent<UI_Tutorial>(Path.PATH_PREFAB_UI + "UI_Tutorial", Singleton<CanvasManager>.I.TutoPanel);
            if (null != m_Tuto)
            {
                m_Tuto.transform.SetAsLastSibling();
            }
        }
        return m_Tuto;
    }

	/// <summary>
	/// Compares counts only, not which VIPs are unlocked.
	/// </summary>
	public bool IsVipCompleted()
	{
		// total num.
		return ConfigManager.I.VipDataConfig.list.Count == Player.unlockedVips.Count;
	}
	
	/// <summary>
	/// Likewise compares counts only, not which gifts were accepted.
	/// </summary>
	public bool IsVipPresentCompleted()
	{
		// total num.
		return ConfigManager.I.GiftDataConfig.list.Count == Player.acceptVipGoods.Count;
	}
}
