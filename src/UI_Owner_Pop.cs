/*
 * Shows one laborer's name, description, speed bonus and picture in a dialog and sets up its share
 * buttons; the action passed to Open runs after the base Close, and the owner menu uses it to
 * refresh itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_Owner_Pop : UI_Dialog {

	[SerializeField] private Text m_LaborerName;
	[SerializeField] private Text m_SpeedAdd;
	[SerializeField] private Text m_LaborerDesc;
	[SerializeField] private Image m_Image;
	[SerializeField] private SNSButton[] m_snsBtns;
	private Action m_OnClose;

	public void Open (WorkerDataConfig.Data data, Action onClose) {
		base.Open();
		m_LaborerName.text  = data.name;
		m_LaborerDesc.text  = data.desc;
		// The localized text is a format string whose first placeholder receives the speed.
		m_SpeedAdd.text     = string.Format(Singleton<LocalizationManager>.I.Get(LocalizationManager.Message.LABORER_SPEED_ADD), data.speed);
		// The sprite name is laborer_, then the chara_id padded to two digits, then _1, so
		// chara_id 7 gives laborer_07_1.
		m_Image.sprite = Singleton<ResourceManager>.I.GetAtlasSprite(Asset.Laborer.ATLAS_NAME, string.Format("laborer_{0:D2}_1", data.chara_id), false);
		m_Image.SetNativeSize();
		m_OnClose = onClose;

		string localShareText = ConfigManager.I.OtherDataConfig.PicShareTemplate;
		foreach (SNSButton btn in m_snsBtns) {
			btn.m_ShareText = localShareText;
			// The share image comes from filename under Worker/, not from the chara_id-based
			// sprite above.
			btn.m_ShareImageName =  "Worker/" + data.filename;
		}
	}

	public override void Close () {
		base.Close();

		if (m_OnClose != null) m_OnClose();
	}
}
