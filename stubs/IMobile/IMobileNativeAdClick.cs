// Part of the i-mobile SDK stand-in: what setClickListener puts on the game's object so that a
// tap on a native ad opens the ad's address, as the SDK's click handling does.
using UnityEngine;
using UnityEngine.EventSystems;

public class IMobileNativeAdClick : MonoBehaviour, IPointerClickHandler
{
    internal IMobileNativeAdObject Ad;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Ad != null)
        {
            Application.OpenURL(Ad.ClickUrl);
        }
    }
}
