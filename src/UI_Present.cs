/*
 * Plays a present-giving animation, then lets the player open a present that is randomly either
 * coins or an ad panel, while a native ad loads alongside. Open resets the panels and sets
 * m_PresentType to Max as a none-chosen marker. The animation-end event reveals the action anchor
 * and runs onShow. OpenPresent picks the reward, and Close hands any spawned coins to UI_InGame
 * for collection, frees the native ad and runs m_OnFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Present : MonoBehaviour
{
    public enum PresentType
    {
        Present_Coin_50,
        Present_Ad,
        Max
    }

    public Action m_OnFinish;

    [SerializeField] private GameObject m_AnchorAction;
    [SerializeField] private GameObject m_PresneCoins;
    [SerializeField] private GameObject m_PresentAd;
    [SerializeField] private Transform m_CoinsParent;
    [SerializeField] private Animator m_PresentAnim;
    [SerializeField] private UI_AnimEvent m_PresentAnimEvent;
    [SerializeField] private RawImage m_iMobileAdImage;
    [SerializeField] private Text m_iMobileAdText;
    [SerializeField] private GameObject m_AdLoadingHint;

    [SerializeField]
    private Text m_AdDownText;
    private PresentType m_PresentType;

    /// <summary>
    /// Holds the coins spawned by CreatePresentCoins. The list is emptied only in the callback
    /// given to NotifyCollectCoins.
    /// </summary>
    private List<UI_Coin> m_CachedCoins = new List<UI_Coin>();
    private int m_NativeAdViewId = -1;

    public void Open(Action onShow, Action onFinish)
    {
        this.gameObject.SetActive(true);
        m_AnchorAction.SetActive(false);
        m_PresneCoins.SetActive(false);
        m_PresentAd.SetActive(false);
        m_OnFinish = onFinish;
        m_PresentType = PresentType.Max;
        m_AnchorAction.SetActive(false);
        m_PresentAnimEvent.AnimFinish = () =>
        {
            m_AnchorAction.SetActive(true);
            m_PresneCoins.SetActive(false);
            m_PresentAd.SetActive(false);
            if (onShow != null)
            {
                onShow();
            }
        };
        m_PresentAnim.Play("anim_chef_present");

        Singleton<SoundManager>.I.PlayJingle(SoundManager.SE.PRESENT);

        // The loading hint stays up until the ad callback hides it and shows the ad image.
        m_AdLoadingHint.SetActive(true);
        m_iMobileAdImage.gameObject.SetActive(false);
        m_AdDownText.text = ConfigManager.I.OtherDataConfig.AdPresentCheckText;
        IMobileSdkAdsUnityPlugin.registerInline("PUBLISHER_ID", "MEDIA_ID", "SPOT_ID_PRESENT");
        IMobileSdkAdsUnityPlugin.start("SPOT_ID_PRESENT");
        Action <IMobileNativeAdObject[]>  onNativeAdLoaded = delegate(IMobileNativeAdObject[] addArray)
        {
            IMobileNativeAdObject ad = addArray[0];
            m_iMobileAdText.text = ad.AdTitle;
            m_iMobileAdImage.texture = (ad.AdImage as Texture);
            m_AdLoadingHint.SetActive(false);
            m_iMobileAdImage.gameObject.SetActive(true);
            ad.setClickListener(m_iMobileAdImage.gameObject);
        };
        m_NativeAdViewId = IMobileSdkAdsUnityPlugin.getNativeAdData("SPOT_ID_PRESENT", onNativeAdLoaded, false);
    }

    public void Close()
    {
        // Only the coin present leaves coins behind; Max (unopened) and the ad present skip this.
        if (m_PresentType == PresentType.Present_Coin_50)
        {
            if (m_CachedCoins.Count > 0)
            {
                foreach (var coin in m_CachedCoins)
                {
                    // The coins are moved out from under this object before it is deactivated,
                    // because children of an inactive object are inactive too.
                    coin.transform.SetParent(Singleton<CanvasManager>.I.UIRootPanel);
                }
                UI_InGame.Instance.NotifyCollectCoins(m_CachedCoins.ToArray(), () => { m_CachedCoins.Clear(); });
            }
        }
        // Uses the id stored by Open; the call is made whether or not the ad callback has run.
        IMobileSdkAdsUnityPlugin.destroyNativeAd(m_NativeAdViewId);
        this.gameObject.SetActive(false);
        if (m_OnFinish != null)
        {
            m_OnFinish();
        }
    }

    public void CloseAd()
    {
        Close();
        Debug.Log("Hide Add Banner");
    }

    public void OpenPresent()
    {
        m_PresentType = RandomPresent();
        m_AnchorAction.SetActive(false);
        switch (m_PresentType)
        {
            case PresentType.Present_Coin_50:
                m_PresneCoins.SetActive(true);
                CreatePresentCoins(ConfigManager.I.OtherDataConfig.MasterPresentCoin1);
                break;
            case PresentType.Present_Ad:
                m_PresentAd.SetActive(true);
                break;
        }
    }

    private void CreatePresentCoins(int value)
    {
        // Rounds the amount to the nearest ten: 47 becomes 4.7, rounds to 5, giving 50.
        value = Mathf.RoundToInt(value / 10f) * 10;
        List<UI_Coin.CoinData> coins = new List<UI_Coin.CoinData>();
        UI_Coin.CreateCoins(value, coins);
        Vector3 basePosition = new Vector3(0, 0, 0);
        for (int i = 0; i < coins.Count; i++)
        {
            UI_Coin coin = Singleton<GameApplication>.I.InitiateWithParent<UI_Coin>(
                GameApplication.Path.PATH_PREFAB_UI + "UI_Coin"
                , m_CoinsParent
            );
            coin.Open(coins[i], -1);
            // Each coin lands at a random point within 50 units of the parent's origin on both
            // axes.
            float offsetX = UnityEngine.Random.Range(-50f, 50f);
            float offseY = UnityEngine.Random.Range(-50f, 50f);
            coin.transform.localPosition = new Vector3(basePosition.x + offsetX, basePosition.y + offseY, 0);
            m_CachedCoins.Add(coin);
        }
    }

    PresentType RandomPresent()
    {
        // Integer Random.Range excludes the upper bound, so Max is never picked and each real type
        // has an equal chance.
        return (PresentType)UnityEngine.Random.Range(0, (int)PresentType.Max);
    }
}
