/*
 * Bridges game code to Android sharing and in-app purchases. Share requests go through the nested
 * helper, which calls methods on a Java singleton via JNI or, for Line, starts an Android VIEW
 * intent. The result goes into a small share state that callers can poll: 0 after SetBeginToShare,
 * 1 once a request was handed off, and 2 once the user dismisses a not-supported dialog. Purchase
 * and product-list requests, and the string results that come back for them, are forwarded
 * unchanged to one IAPInterface instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExternalInterface : Singleton<ExternalInterface>
{
    /// <summary>
    /// Streaming assets folder with a trailing slash, so a file name can be appended directly.
    /// </summary>
    public string STREAM_PATH
    {
        get
        {
            return Application.streamingAssetsPath + "/";
        }
    }

    IAPInterface m_IAPInterface = new IAPInterface();
    /// <summary>
    /// 0 means a share has begun, 1 that it was handed to Android, 2 that it failed; it changes
    /// only through the methods below.
    /// </summary>
    int m_ShareState = 0;

    void Start()
    {
    }

    public void SetBeginToShare()
    {
        m_ShareState = 0;
    }

    public bool HasSendShare()
    {
        return m_ShareState == 1;
    }

    public bool ShareFailed()
    {
        return m_ShareState == 2;
    }

    public void SetSendShareSucc()
    {
        m_ShareState = 1;
    }

    public void SetSendShareFailed()
    {
        m_ShareState = 2;
    }

    public void FacebookShare(string name, string imgPath)
    {
        AndoridShare.ShareToFacebook(name, imgPath);
    }

    /// <summary>
    /// Each not-supported dialog marks the share as failed only when its OK button is pressed, so
    /// until then the state keeps its previous value.
    /// </summary>
    public void OnFbShareNotSupported()
    {
        UI_CommonDialog.Create(UI_CommonDialog.Type.OK)
            .SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_ANDROID_FB_NOT_SUPPORTED))
            .SetButtonListener((cb) =>
            {
                Singleton<ExternalInterface>.I.SetSendShareFailed();
            })
            .Open();
    }

    public void OnTwShareNotSupported()
    {
        UI_CommonDialog.Create(UI_CommonDialog.Type.OK)
            .SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_ANDROID_TW_NOT_SUPPORTED))
            .SetTweenType(false)
            .SetButtonListener((cb) =>
            {
                Singleton<ExternalInterface>.I.SetSendShareFailed();
            })
            .Open();
    }

    public void OnLineShareNotSupported()
    {
        UI_CommonDialog.Create(UI_CommonDialog.Type.OK)
            .SetContent(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.HINT_LINE_NOT_SUPPORTED))
            .SetButtonListener((cb) =>
            {
                Singleton<ExternalInterface>.I.SetSendShareFailed();
            })
            .Open();
    }

    public void TwitterShare(string text, string imgPath = null)
    {
        AndoridShare.ShareToTwitter(text, imgPath);
    }

    public void LineShare(string text, string imgPath = null)
    {
        AndoridShare.ShareToLine(text, imgPath);
    }

    public class AndoridShare
    {
        /// <summary>
        /// Android package names per target; only the Line entry is read here, to ask the Java side
        /// whether that app is installed.
        /// </summary>
        public static Dictionary<ShareType, string> m_SharePackage = new Dictionary<ShareType, string>()
                                                                         {
                                                                             {ShareType.Facebook, "com.facebook.katana"},
                                                                             {ShareType.Twitter, "com.twitter.android"},
                                                                             {ShareType.Line, "jp.naver.line.android"},
                                                                         };

        public static void ShareToFacebook(string text, string imagePath)
        {
            Debug.LogError("Facebook Share: " + text + "|" + imagePath);

            AndroidJavaClass helper = new AndroidJavaClass("com.gplus.googleplay.ExternalInterface");
            AndroidJavaObject instance = helper.GetStatic<AndroidJavaObject>("instance");
            instance.Call("shareToFacebook", text, imagePath);
            // The state becomes 1 as soon as the Java call returns, without any outcome from the
            // shared app being reported back here.
            Singleton<ExternalInterface>.I.SetSendShareSucc();
            // Disposing releases the JNI references held for the Java object and class.
            instance.Dispose();
            helper.Dispose();
        }

        public static void ShareToTwitter(string text, string imagePath)
        {
            Debug.LogError("Twitter Share: " + text + "|" + imagePath);
            AndroidJavaClass helper = new AndroidJavaClass("com.gplus.googleplay.ExternalInterface");
            AndroidJavaObject instance = helper.GetStatic<AndroidJavaObject>("instance");
            instance.Call("shareToTwitter", text, imagePath);
            Singleton<ExternalInterface>.I.SetSendShareSucc();
            instance.Dispose();
            helper.Dispose();
        }

        public static void ShareToLine(string text, string imagePath)
        {
            AndroidJavaClass helper = new AndroidJavaClass("com.gplus.googleplay.ExternalInterface");
            AndroidJavaObject instance = helper.GetStatic<AndroidJavaObject>("instance");
            // If the Java side reports the Line package as missing, the not-supported dialog is
            // shown and the method returns before any intent is built, after releasing its
            // references.
            bool isInstalled = instance.Call<bool>("checkApplication", m_SharePackage[ShareType.Line]);
            if (!isInstalled)
            {
                Singleton<ExternalInterface>.I.OnLineShareNotSupported();
                instance.Dispose();
                helper.Dispose();
                return;
            }

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "line://msg/text/" + text);
            intent.Call<AndroidJavaObject>("setData", uri);
            // Starting the intent from the current Unity activity opens Line with the message, and
            // the share is marked sent once startActivity returns.
            currentActivity.Call("startActivity", intent);
            Singleton<ExternalInterface>.I.SetSendShareSucc();
            intent.Dispose();
            currentActivity.Dispose();
            helper.Dispose();
            instance.Dispose();
            uri.Dispose();
            uriClass.Dispose();
            unityPlayer.Dispose();
        }

        public enum ShareType
        {
            Facebook,
            Twitter,
            Line,
            MAX
        }
    }

    /// <summary>
    /// Product-list and purchase requests pass their callbacks straight to the IAPInterface; the
    /// result strings come back separately through OnRequestProducts and OnPurchaseProduct, which
    /// forward them to the same instance.
    /// </summary>
    public void RequestProductsList(IAPInterface.onRequestProductDelegate onRequestFinish)
    {
        m_IAPInterface.RequestProductsList(onRequestFinish);
    }

    /// <summary>
    /// The purchase callback may be omitted, in which case null is passed on.
    /// </summary>
    public void Purchase(string productId, IAPInterface.onPurchaseProductDelegate onPurchaseFinish = null)
    {
        m_IAPInterface.Purchase(productId, onPurchaseFinish);
    }

    public void OnRequestProducts(string ret)
    {
        m_IAPInterface.OnRequestProductsList(ret);
    }

    public void OnPurchaseProduct(string ret)
    {
        m_IAPInterface.OnPurchaseProduct(ret);
    }

    public void SendConversionWithStartPage()
    {
    }

    public void PushNativeNotification(string text, int delay)
    {
    }

    public void clearNativeNotification()
    {
    }


}
