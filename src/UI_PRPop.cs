/*
 * Shows a pop-up that slides in from the left, fills itself from one native ad, and slides out
 * again when closed. Open sets the text, requests an ad for the PR spot and keeps the returned
 * view id, then tweens the panel in before scaling up the inner ad object. Close runs the same
 * tweens in reverse, restores position and scale, then frees the ad by the stored id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class UI_PRPop : MonoBehaviour
{
    [SerializeField] private GameObject m_ObjChara;
    [SerializeField] private GameObject m_MainAdObj;
    [SerializeField] private Text m_upText;
    [SerializeField] private RawImage m_AdImage;
    [SerializeField] private Text m_AdText;

    private const float MOVE_DURATION = 1f;
    private Action<bool>  m_OnFinish;
    private bool m_IsShowing = false;
    /// <summary>
    /// Set by Open from getNativeAdData and passed to destroyNativeAd once the close animation
    /// ends. It is -1 before any Open.
    /// </summary>
    private int m_NativeAdViewId = -1;

    public Action<bool> OnFinish
    {
        get
        {
            return m_OnFinish;
        }
        set
        {
            m_OnFinish = value;
        }
    }

    public void Open(Action<bool> onFinish = null)
    {

        gameObject.SetActive(true);
        m_OnFinish = onFinish;
        m_upText.text = ConfigManager.I.OtherDataConfig.AdPeople0Text;

        // Hidden until the ad callback supplies a texture, so no stale or empty image shows while
        // the ad loads.
        m_AdImage.gameObject.SetActive(false);
        IMobileSdkAdsUnityPlugin.registerInline("PUBLISHER_ID", "MEDIA_ID", "SPOT_ID_PR_POP");
        IMobileSdkAdsUnityPlugin.start("SPOT_ID_PR_POP");
        Action <IMobileNativeAdObject[]>  onNativeAdLoaded = delegate(IMobileNativeAdObject[] addArray)
        {
            IMobileNativeAdObject ad = addArray[0];
            m_AdText.text = ad.AdTitle;
            m_AdImage.texture = (ad.AdImage as Texture);
            m_AdImage.gameObject.SetActive(true);
            ad.setClickListener(m_AdImage.gameObject);
        };
        m_NativeAdViewId = IMobileSdkAdsUnityPlugin.getNativeAdData("SPOT_ID_PR_POP", onNativeAdLoaded, false);

        m_IsShowing = true;
        m_ObjChara.SetActive(true);
        m_MainAdObj.SetActive(false);
        
        // From tweens from x = -900 back to the current local position, which is why Close must
        // restore localPosition to zero first.
        HOTween.From(transform, MOVE_DURATION, new TweenParms().Prop("localPosition", new Vector3(-900f, 0f, 0f)).OnComplete(() =>
        {
            m_MainAdObj.SetActive(true);
            HOTween.From(m_MainAdObj.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero));
        }));
    }

    public void OnButton(GameObject gObj)
    {
        if (gObj.name == "Button Close")
        {
            this.Close();
        }
    }

    public bool IsShowing()
    {
        return m_IsShowing;
    }

    public void Close()
    {
        // Cleared at once, so IsShowing reports false while the close tweens are still running.
        m_IsShowing = false;
        HOTween.To(m_MainAdObj.transform, 0.5f, 
            new TweenParms().Prop("localScale", Vector3.zero).OnComplete(
                () => HOTween.To(transform, MOVE_DURATION, 
                    new TweenParms().Prop("localPosition", new Vector3(-900f, 0f, 0f)
                    ).OnComplete(() => { 
                        gameObject.SetActive(false);
                        m_MainAdObj.transform.localScale = Vector3.one;
                        transform.localPosition = Vector3.zero;
                        IMobileSdkAdsUnityPlugin.destroyNativeAd(m_NativeAdViewId);
                    }).Ease(EaseType.EaseInBack))
                )); 
    }
}
