/*
 * Fills the VIP detail dialog with portrait and goods sprites, name and description, a rank
 * display of one to three markers, and the share text and image used by the SNS buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_VipPop : UI_Dialog
{
    [SerializeField]
    Image m_VipImage;
    [SerializeField]
    Text m_VipName;
    [SerializeField]
    Text m_VipDesc;
    [SerializeField]
    Image m_GoodImage;

    [SerializeField]
    SNSButton[] m_snsBtns;

    [SerializeField]
    GameObject[] m_VipRanks;

    public void Open(VipDataConfig.Data vipData)
    {
        // The dialog opens before the null check, so a null VIP shows it with its previous
        // contents.
        base.Open(null);

        if (vipData == null) return;

        m_VipImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(
            "Vip", "vip_" + string.Format("{0:D2}", vipData.id), false);
        m_VipImage.SetNativeSize();
        m_VipName.text = vipData.name;
        m_VipDesc.text = vipData.desc;

        m_GoodImage.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(
            "Good", string.Format("good_{0:D2}", vipData.id), false);
        m_GoodImage.SetNativeSize();

        // m_VipRanks needs at least three entries; all are hidden first so a lower rank does not
        // keep markers from a previous VIP.
        m_VipRanks[0].SetActive(false);
        m_VipRanks[1].SetActive(false);
        m_VipRanks[2].SetActive(false);

        // nomal shows one marker, rare two and super_rare three; any other lank value shows none.
        if (Refer.VipType.nomal.ToString().Equals(vipData.lank))
        {
            m_VipRanks[0].SetActive(true);
        }
        else if (Refer.VipType.rare.ToString().Equals(vipData.lank))
        {
            m_VipRanks[0].SetActive(true);
            m_VipRanks[1].SetActive(true);
        }
        else if (Refer.VipType.super_rare.ToString().Equals(vipData.lank))
        {
            m_VipRanks[0].SetActive(true);
            m_VipRanks[1].SetActive(true);
            m_VipRanks[2].SetActive(true);
        }

        string shareTemplate = ConfigManager.I.OtherDataConfig.PicShareTemplate;
        foreach (SNSButton snsBtn in m_snsBtns)
        {
            snsBtn.m_ShareText = shareTemplate;
            // SNSButton appends this to the streaming assets path, so the image is looked up in
            // its VIP folder.
            snsBtn.m_ShareImageName = "VIP/" + vipData.filename;
        }
    }
}
