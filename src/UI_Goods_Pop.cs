/*
 * Popup for one gift. Open activates it and shows the gift's name and sprite, and a button named
 * "shutBut" hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Goods_Pop : MonoBehaviour {
    [SerializeField]
    private Text m_GoodName;
    [SerializeField]
    private Image m_GoodImage;

    public void Open(GiftDataConfig.Data data) {
        gameObject.SetActive(true);
        m_GoodName.text = data.name;
        m_GoodImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite("Good" , string.Format("good_{0:D2}",data.id), false);
    }

    public void OnButton(GameObject obj) {
        switch (obj.name) {
            case "shutBut":
                gameObject.SetActive(false);
                break;
        }
    }
}
