/*
 * Shows a pop-up with two configured text lines and a bar banner ad at the bottom centre, and
 * scales the panel in from zero. The banner is registered, started and shown only on the first
 * Open, and later opens just make the same ad id visible again. Close hides the banner and shrinks
 * the panel, then deactivates it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Holoville.HOTween;

public class UI_AdModileClose : MonoBehaviour
{
  [SerializeField] Text m_upText = null;
  [SerializeField] Text m_downText = null;
  [SerializeField] RawImage m_AdImage = null;
  /// <summary>
  /// Set after the first registration so the banner is created once per component; later opens
  /// reuse m_MobileSDKAdId.
  /// </summary>
  bool m_HasInitBanner = false;
  Action<bool> m_OnFinish;
  public Action<bool> OnFinish
  {
    get { return m_OnFinish; }
    set { m_OnFinish = value; }
  }
  bool m_IsShowing = false;
  public bool IsShowing { get { return m_IsShowing; } }

  /// <summary>
  /// Stays -1 until the first Open stores the id returned by show.
  /// </summary>
  int m_MobileSDKAdId = -1;

  public void Open(Action<bool> onFinish = null)
  {
    m_OnFinish = onFinish;
    gameObject.SetActive(true);
    transform.localScale = Vector3.one;
    m_upText.text = ConfigManager.I.OtherDataConfig.AdMobileCloseText_1;
    m_downText.text = ConfigManager.I.OtherDataConfig.AdMobileCloseText_2;
    if( !m_HasInitBanner )
    {
      IMobileSdkAdsUnityPlugin.registerInline( "PUBLISHER_ID", "MEDIA_ID", "SPOT_ID" );
      IMobileSdkAdsUnityPlugin.start( "SPOT_ID" );
      m_MobileSDKAdId = IMobileSdkAdsUnityPlugin.show( "SPOT_ID", IMobileSdkAdsUnityPlugin.AdType.BAR, IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER, IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM, true );
      m_HasInitBanner = true;
    }
    IMobileSdkAdsUnityPlugin.setVisibility( m_MobileSDKAdId, true );
    m_IsShowing = true;
    // From tweens from zero scale up to the scale of one set above, so that reset must come first.
    HOTween.From(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero));
  }

  /// <summary>
  /// Dispatches on the clicked GameObject's name; any name other than "Button Close" is ignored.
  /// </summary>
  public void OnButton( GameObject gObj )
  {
    switch( gObj.name )
    {
      case "Button Close":
        Close();
        break;
    }
  }

  public void Close()
  {
    m_IsShowing = false;
    IMobileSdkAdsUnityPlugin.setVisibility( m_MobileSDKAdId, false );
    // Deactivation waits for the 0.3 s shrink to finish, and the scale is then reset to one so a
    // later activation starts at full size.
    HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)
      .OnComplete(()=>
    {
      gameObject.SetActive(false);
      transform.localScale = Vector3.one;
    }));
  }
}
