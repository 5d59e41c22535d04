// Stands in for the i-mobile ad SDK's Unity plugin (IMobileSdkAdsUnityPlugin): banner ads shown
// by spot id, and native ads handed to the game to lay out. A plain ad network that is always
// ready: every spot has an ad at once, with a blank image.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IMobileSdkAdsUnityPlugin
{
    public enum AdType
    {
        BAR,
        VIDEO,
    }

    public enum AdAlignPosition
    {
        CENTER,
        FREE,
    }

    public enum AdValignPosition
    {
        TOP,
        BOTTOM,
    }

    /// <summary>Registers a spot; here every spot has its ad at once, so nothing is kept.</summary>
    public static void registerInline(string publisherId, string mediaId, string spotId)
    {
    }

    /// <summary>Starts loading ads for a spot; here every spot is ready at once.</summary>
    public static void start(string spotId)
    {
    }

    /// <summary>
    /// Shows an ad view of the spot at the given place and returns its id, for setVisibility.
    /// </summary>
    public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition, bool option)
    {
        return IMobileAdsDriver.Get().Show(spotId, adType, alignPosition, valignPosition);
    }

    /// <summary>Shows or hides an ad view made by show; an unknown id changes nothing.</summary>
    public static void setVisibility(int adViewId, bool visible)
    {
        IMobileAdsDriver.Get().SetVisibility(adViewId, visible);
    }

    /// <summary>
    /// Asks for the spot's native ads and returns the id that destroyNativeAd releases. The ads
    /// arrive through onLoaded on a later frame, as from the network; not after destroyNativeAd.
    /// </summary>
    public static int getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> onLoaded, bool option)
    {
        return IMobileAdsDriver.Get().RequestNative(spotId, onLoaded);
    }

    public static void destroyNativeAd(int nativeAdViewId)
    {
        IMobileAdsDriver.Get().DestroyNative(nativeAdViewId);
    }

    /// <summary>
    /// Stand-in only (not in the SDK): lines for the screen listing, one per visible ad view
    /// ("ad banner: SPOT_ID (BAR, CENTER BOTTOM)") and per native ad delivered and not destroyed.
    /// </summary>
    public static List<string> Describe()
    {
        IMobileAdsDriver driver = IMobileAdsDriver.Find();
        return driver != null ? driver.Describe() : new List<string>();
    }
}
