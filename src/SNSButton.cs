/*
 * A clickable UI element that shares its text and an image from the streaming assets folder to its
 * serialized target network through ExternalInterface.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SNSButton : MonoBehaviour, IPointerClickHandler
{
    public enum Type
    {
        Facebook,
        Twitter,
        Line,
    }

    [SerializeField]
    Type m_SNSType;

    [SerializeField]
    public string m_ShareText = "Come play with me <Restaurant> !!!";

    [SerializeField]
    public string m_ShareImageName = "share_image_01";

    /// <summary>
    /// The image path is STREAM_PATH plus the image name with no extension added, so the default
    /// gives the streaming assets folder followed by share_image_01; UI_VipPop overwrites both
    /// fields for each VIP.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnShare Button: " + m_SNSType);
        switch (m_SNSType)
        {
            case Type.Facebook:
                Singleton<ExternalInterface>.I.FacebookShare(m_ShareText, Singleton<ExternalInterface>.I.STREAM_PATH + m_ShareImageName);
                break;
            case Type.Twitter:
                Singleton<ExternalInterface>.I.TwitterShare(m_ShareText, Singleton<ExternalInterface>.I.STREAM_PATH + m_ShareImageName);
                break;
            case Type.Line:
                Singleton<ExternalInterface>.I.LineShare(m_ShareText, Singleton<ExternalInterface>.I.STREAM_PATH + m_ShareImageName);
                break;
        }
    }
}
