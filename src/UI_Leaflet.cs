/*
 * Drives a panel where the player triggers a chin don in one of three ways: spending a ticket,
 * buying a batch of tickets through an in-app purchase, or watching a reward video that has a
 * cooldown. SetupUI rebuilds every label and the free button's state from three inputs: the ticket
 * count, whether the video SDK has a video ready, and the last viewing time saved under
 * BUT_AD_TIME. While the cooldown runs, Update calls SetupUI again each frame so the countdown
 * advances. A video play starts in PlayAdVide and reaches ProcessChinDonAfterViewAd either through
 * the SDK status messages in MovieRewardCallback or through OnApplicationPause on resume. Both
 * paths clear m_WaitAdToChindon, so only the first of them grants the reward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Leaflet : MonoBehaviour
{
	/// <summary>
	/// Holds DateTime.Now.ToString() from the last rewarded view; CanChindonByAd and
	/// GetChinDonEndTime parse it back with Utils.ParseTime.
	/// </summary>
	const string BUT_AD_TIME = SaveData.CommonKeys.LastBuyAdTime;
	const string AD_APP_ID = "YOUR_ADFURIKUN_APP_ID";

	public const string POPPATH = GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_Leaflet_Pop";

	/// <summary>
	/// Overlay on the free button, shown while the video is unavailable or cooling down.
	/// </summary>
	[SerializeField]
	GameObject m_FreeButOff;
	[SerializeField]
	Button m_FreeBut;
	/// <summary>
	/// Blocks the panel while a purchase request is pending; the purchase callback hides it again.
	/// </summary>
	[SerializeField]
	GameObject m_PurchaseMask;
	[SerializeField]
	Text m_ChinDonNumText;
	[SerializeField]
	Text m_FreeButText;
	[SerializeField]
	Text m_BuyButText;
	[SerializeField]
	Text m_DownText;
	
	/// <summary>
	/// Set only once a video has actually been asked to play; whichever of OnAdVideoFinished or
	/// OnApplicationPause(false) sees it first clears it and grants the reward.
	/// </summary>
	bool m_WaitAdToChindon = false;
	/// <summary>
	/// Written by the CLOSE and CLOSE_INCOMPLETE status messages and read when FINISH arrives.
	/// </summary>
	bool m_AdShownSuccessful = false;
	AdfurikunMovieRewardUtility m_ADFUtil = null;
	
	void Awake()
	{
		m_PurchaseMask.SetActive(false);
		// When the SDK object is missing this returns early, and SetupUI shows the video as not
		// available.
		m_ADFUtil = getAdfurikunMovieRewardUtility();
		if (m_ADFUtil == null) {
			return;
		}
		// Initialize the SDK first, then hand it this GameObject for the same app id.
		m_ADFUtil.initializeMovieReward(AD_APP_ID);
		m_ADFUtil.setMovieRewardSrcObject( base.gameObject, AD_APP_ID);
		Debug.LogWarning ("Init Adfurikun.");
	}

	void OnEnable()
	{
		// Rebuilds the UI each time the panel is shown, because the ticket count and the cooldown
		// may have changed while it was hidden.
		SetupUI();
	}

	public void SetupUI()
	{
		// 顶点按钮
		if(Singleton<GameApplication>.I.Player.chinDonTicketNum>0)
		{
			// With tickets in hand the main button shows how many are left; without any, it offers
			// a batch, with the batch size and price taken from config.
			m_BuyButText.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_LEAFTNUM, Singleton<GameApplication>.I.Player.chinDonTicketNum);
		}
		else
		{
			m_BuyButText.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_BUY_CHINDON_TICKET,
				ConfigManager.I.OtherDataConfig.ChinDonTicketBatchInnerNum,ConfigManager.I.OtherDataConfig.ChinDonTicketBatchPrice);
		}

		// 所持数
		m_DownText.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_BUY_NOTICE);
		// Unlike the other labels, this template is filled through string.Format rather than by
		// passing the argument to Get.
		m_ChinDonNumText.text = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_CHIN_DON_NUM), Singleton<GameApplication>.I.Player.toalChindonNum);

		// The free button stays clickable whenever a video is prepared, even during the cooldown;
		// OnButton checks CanChindonByAd again, so a tap during the cooldown does nothing.
		if (m_ADFUtil != null && m_ADFUtil.isPreparedMovieReward (AD_APP_ID) )
		{
			m_FreeBut.interactable = true;
			m_FreeButOff.SetActive (false);
			if (CanChindonByAd()) 
			{
				m_FreeButText.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_YELLOW_BUT);
				m_FreeButOff.SetActive(false);
			} 
			else 
			{
				// 冷却时间
				m_FreeButText.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_BUT_ENDTIME,GetChinDonEndTime());
				m_FreeButOff.SetActive (true);
			}
		}
		else
		{
			// Neither an SDK object nor a prepared video: the button is disabled and shows the
			// unavailable text.
			m_FreeBut.interactable = false;
			m_FreeButOff.SetActive (true);
			m_FreeButText.text = Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_CHIN_DON_DISABLE); 
		}
	}

	/// <summary>
	/// While the cooldown is running this rebuilds the UI every frame so the remaining time ticks
	/// down; once the cooldown has passed it stops rebuilding.
	/// </summary>
	public void Update()
	{
		if (!CanChindonByAd())
        {
            RefreshUI();
        }
	}

    public void RefreshUI()
    {
        SetupUI();
    }

	public void OnButton(GameObject obj)
	{
		// Dispatches on the clicked object's name, so the button names in the prefab must match
		// these cases.
		switch( obj.name ){
		case "freeBut":
			// When offline, only a dialog is shown and no video is attempted.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
					UI_CommonDialog.Create (UI_CommonDialog.Type.OK).
					SetContent (Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_NETWORK_UNREACHED)).Open (null);
			} else {
				if (CanChindonByAd ()) {
					PlayAdVide ();
				}
			}
			break;
		case "buyBut":
			// With a ticket, one is spent at once, UI_InGame is notified with true, and the game
			// data is saved.
			if(Singleton<GameApplication>.I.Player.chinDonTicketNum>0)
			{
				UI_InGame.Instance.NotifyChinDon(true);
				Singleton<GameApplication>.I.Player.chinDonTicketNum --;
				Singleton<GameApplication>.I.DumpGameData();
			}
			else
			{
				// The purchase buys the product at index 4 of the Google Play id list, so that
				// list needs at least five entries.
				List<string> productids = SDKSetting.Instance.GooglePlayProductIds;
                m_PurchaseMask.SetActive(true);
				Singleton<ExternalInterface>.I.Purchase( productids[4], (ret) =>{ 
					m_PurchaseMask.SetActive(false);
					if(!ret)
					{
						OnBuyFailed();
						return;
					}
					OnBuyTicket();
					RefreshUI();
				});
			}
			// Runs straight away; in the purchase case this is before the callback, and the
			// callback refreshes again after a successful buy.
			RefreshUI();
			break;
		}
	}

	/// <summary>
	/// With no saved time the video is always allowed. The cooldown is in hours: with ChinDonAdCD =
	/// 0.5 the wait is 1800 s, so a view 1000 s ago returns false.
	/// </summary>
	public bool CanChindonByAd()
	{
		if (SaveData.HasSaveKey (BUT_AD_TIME)) {
			var lastDate = Utils.ParseTime (SaveData.GetString (BUT_AD_TIME));
			if ((System.DateTime.Now - lastDate).TotalSeconds >= ConfigManager.I.OtherDataConfig.ChinDonAdCD * 3600f) {
				return true;
			} else {
				return false;    
			}
		} else {
			return true;
		}
	}

	/// <summary>
	/// Remaining time is ceil(ChinDonAdCD*3600) minus the elapsed seconds, with hours folded into
	/// minutes. With a cooldown of 2 hours and 100.4 s elapsed, 7200 − 100.4 = 7099.6 s, which is 1
	/// h 58 min 19 s and becomes "118分19秒".
	/// </summary>
	public string GetChinDonEndTime()
	{
		if(SaveData.HasSaveKey(BUT_AD_TIME))
		{
			var lastDate = Utils.ParseTime (SaveData.GetString (BUT_AD_TIME));
			var tspan = System.DateTime.Now - lastDate;
			var limitspan = System.TimeSpan.FromSeconds(Mathf.CeilToInt(ConfigManager.I.OtherDataConfig.ChinDonAdCD*3600f) - tspan.TotalSeconds);

			return string.Format("{0:D2}分{1:D2}秒",limitspan.Hours>0?limitspan.Hours*60+limitspan.Minutes:limitspan.Minutes,limitspan.Seconds);
		}
		else
		{
			// Returns a fixed string when no viewing time has been saved.
			return "00分:00秒";
		}
	}

	void OnBuyFailed()
	{
		UI_CommonDialog.Create(UI_CommonDialog.Type.OK).SetContent( Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.PURCHASE_FAILED)).Show();
	}

	public void OnBuyTicket()
	{
		// Adds one configured batch of tickets, saves, plays the buy sound and shows a
		// confirmation dialog.
		Singleton<GameApplication>.I.Player.chinDonTicketNum += ConfigManager.I.OtherDataConfig.ChinDonTicketBatchInnerNum;
		Singleton<GameApplication>.I.DumpGameData();
		Singleton<SoundManager>.I.PlaySound( SoundManager.SE.BUY );
		UI_CommonDialog.Create(UI_CommonDialog.Type.OK).SetContent( Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.MENU_LEAFLET_POP_TITLE)).Show();
	}

	void PlayAdVide()
	{
		Debug.Log ("PlayAdvide(Adfurikun):"+AD_APP_ID);
		// Retries the lookup in case Awake found no SDK object; the getter searches only while the
		// field is still null.
		m_ADFUtil = getAdfurikunMovieRewardUtility ();
		if (m_ADFUtil == null) {
			return;
		}
		if (m_ADFUtil.isPreparedMovieReward (AD_APP_ID)) {
			Debug.Log ("Play Adfurikun Video");
			m_ADFUtil.playMovieReward (AD_APP_ID);

			// 音楽止める
			Singleton<SoundManager>.I.PauseAllSound();
			// The pending flag is set only after playback was requested, so a failed prepare check
			// can never grant a reward.
			m_WaitAdToChindon = true;
		} else {
			Debug.Log ("Video Not Available");
		}
	}

	void OnAdVideoFinished(bool ad_shown)
	{
		Debug.Log ("OnAdVideFinished: " + ad_shown);
		// The reward needs both a complete close and a pending play; anything else is only logged.
		if (ad_shown && m_WaitAdToChindon) {
			m_WaitAdToChindon = false;
			ProcessChinDonAfterViewAd ();
		} else {
			Debug.LogError ("Ad not be shown");
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Resuming the app with a play still pending grants the reward without consulting
		// m_AdShownSuccessful.
		if (pauseStatus == false && m_WaitAdToChindon) {
			m_WaitAdToChindon = false;
			ProcessChinDonAfterViewAd ();
		}
	}

	void ProcessChinDonAfterViewAd()
	{
		// Saving the time first starts the cooldown. Then sound resumes, UI_InGame is notified
		// with false (ticket spends pass true), the game data is saved and the UI is rebuilt.
		SaveData.Save (BUT_AD_TIME, System.DateTime.Now.ToString ());
		Singleton<SoundManager>.I.ResumeAllSound();
		UI_InGame.Instance.NotifyChinDon(false);
		Singleton<GameApplication>.I.DumpGameData();
		RefreshUI ();
	}

	void MovieRewardCallback(ArrayList vars)
	{
		// Expects an int status at index 0 and strings at indexes 1 and 2; any other types make
		// these casts throw.
		int msg = (int)vars[0];
		string appID = (string)vars[1];
		string rewardNum = (string)vars[2];
		
		AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)msg;
		switch(status)
		{
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_SUCCESS:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.START: // 広告開始 (Ad Playing)
			// 音楽止める
			Singleton<SoundManager>.I.PauseAllSound();
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE: // 広告閉じられた (Ad close OK)
			m_AdShownSuccessful = true;
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSE_INCOMPLETE: // 広告完成せずに閉じた (if 広告見中アプリ戻る) (Ad close NG)
			m_AdShownSuccessful = false;
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISH: // 広告終了 CLOSE/CLOSE_INCOMPLETE later one
			// Hands over the result recorded by the close event that came just before.
			OnAdVideoFinished(m_AdShownSuccessful);
			// 音楽戻る
			Singleton<SoundManager>.I.ResumeAllSound();
			break;
		}
	}

	/// <summary>
	/// Caches the first component found and searches the scene only while the cache is null.
	/// </summary>
	private AdfurikunMovieRewardUtility getAdfurikunMovieRewardUtility()
	{
		if(m_ADFUtil==null)
		{
			// Needs a scene object named exactly "AdfurikunMovieRewardUtility"; without one it stays
			// null.
			m_ADFUtil = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
		}
		return m_ADFUtil;
	}
}
