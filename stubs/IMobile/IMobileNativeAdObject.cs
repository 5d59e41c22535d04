// Stands in for the i-mobile SDK's native ad (IMobileNativeAdObject): a title, an image and a
// click listener; the game lays them out itself.
using UnityEngine;

public class IMobileNativeAdObject
{
    private readonly string m_SpotId;
    private readonly int m_AdViewId;
    private readonly Texture2D m_Image;

    internal IMobileNativeAdObject(string spotId, int adViewId)
    {
        m_SpotId = spotId;
        m_AdViewId = adViewId;
        // A blank image named after the ad, so a listing can tell which ad is shown.
        m_Image = new Texture2D(1, 1);
        m_Image.name = "ad " + spotId;
    }

    public string AdTitle
    {
        get { return "Ad of " + m_SpotId; }
    }

    public Texture2D AdImage
    {
        get { return m_Image; }
    }

    internal string SpotId
    {
        get { return m_SpotId; }
    }

    /// <summary>The address a click on the ad opens (a reserved, never-resolving domain).</summary>
    internal string ClickUrl
    {
        get { return "https://ad.invalid/" + m_SpotId + "/" + m_AdViewId; }
    }

    /// <summary>
    /// A tap on the given object (e.g. the RawImage showing AdImage) opens the ad's address through
    /// Application.OpenURL.
    /// </summary>
    public void setClickListener(GameObject listener)
    {
        IMobileNativeAdClick click = listener.GetComponent<IMobileNativeAdClick>();
        if (click == null)
        {
            click = listener.AddComponent<IMobileNativeAdClick>();
        }
        click.Ad = this;
    }
}
