/*
 * Fills a UI Text with the localized string for m_Key at Start, falling back to a Text on the same
 * object when none is assigned. Because it runs in edit mode, ticking m_Refresh in the inspector
 * re-reads the string, and ticking m_Reload first reloads all messages. Update clears both flags
 * after one pass.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UI_LocalizationText : MonoBehaviour 
{
    [SerializeField] 
	private Text m_Text;
	[SerializeField]
	private LocalizationManager.Message m_Key;
	[SerializeField]
	private bool m_Refresh;
	[SerializeField]
	private bool m_Reload;

	void Start () 
	{
		if(m_Text == null)
		{
			Text text = GetComponent<Text>();
			if(text != null)
			{
				m_Text = text;
			}
		}
		if(m_Text != null) 
		{
			m_Text.text = Singleton<LocalizationManager>.I.Get( m_Key );
		}
	}

	void Update()
	{
		if( m_Refresh == true || m_Reload == true )
		{
			if(m_Reload == true)
			{
				Singleton<LocalizationManager>.I.LoadLocalizationMsg();
			}
			if(m_Text != null) 
			{
				m_Text.text = Singleton<LocalizationManager>.I.Get( m_Key );
			}
			m_Refresh = false;
			m_Reload = false;
		}
	}
}
