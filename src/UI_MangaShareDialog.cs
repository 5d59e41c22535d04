/*
 * Shares a story entry to Facebook or Twitter using text built from a config template, and the
 * finish button runs the close callback given to Open. getShareText fills the template with three
 * values: the chapter number, the entry's description and a store link for that chapter. getIndex
 * derives the chapter as the entry's 1-based position among list entries of the same type. Open
 * must be called before any click, since every case reads m_Data or m_OnClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_MangaShareDialog : MonoBehaviour 
{
	StroyDataConfig.Data m_Data;
	Action m_OnClose;

    public void Open(StroyDataConfig.Data data, Action onClose)
	{
		m_Data = data;
		m_OnClose = onClose;
	}

	public void OnClick(GameObject btn)
	{
		switch(btn.name)
		{
		case "facebook":
			Singleton<ExternalInterface>.I.FacebookShare( getShareText(" " ) , getShareImage() );
			break;
		case "twitter":
			Singleton<ExternalInterface>.I.TwitterShare( getShareText(" ") , getShareImage() );
			break;
		case "Button Finish":
			m_OnClose.Invoke();
			break;
		}
	}

	string getShareText(string newline)
	{
		int chapter = getIndex();
        string template = ConfigManager.I.OtherDataConfig.ComicsShareTemplate;
        // Both callers pass a space, so either case of the template's <br> marker becomes a space.
        template = template.Replace("<br>", newline).Replace("<BR>", newline);
        string storeLink;
        // Any index outside 1–5 falls back to link 1 and chapter 1, and replaces m_Data with story
        // id 1 for this and later calls.
        switch (chapter) {
		case 1:
            storeLink = ConfigManager.I.OtherDataConfig.ComicsShareLink1; break;
		case 2:
            storeLink = ConfigManager.I.OtherDataConfig.ComicsShareLink2; break;
		case 3:
            storeLink = ConfigManager.I.OtherDataConfig.ComicsShareLink3; break;
		case 4:
            storeLink = ConfigManager.I.OtherDataConfig.ComicsShareLink4; break;
		case 5:
            storeLink = ConfigManager.I.OtherDataConfig.ComicsShareLink5; break;
		default:
            storeLink = ConfigManager.I.OtherDataConfig.ComicsShareLink1; chapter = 1;
            m_Data = ConfigManager.I.StroyDataConfig.GetData(1);
			break;
        }
		return string.Format(template, chapter, m_Data.desc, storeLink);
	}

	/// <summary>
	/// Example: same-type entries with ids 10, 11 and 12 and m_Data.id 11 give 2. If the id never
	/// matches, the result is the number of entries of that type.
	/// </summary>
	int getIndex()
	{
		int index = 0;
		foreach( StroyDataConfig.Data data in ConfigManager.I.StroyDataConfig.list )
		{
			if( data.type.Equals( m_Data.type ) )
			{
				index ++;
				if(data.id == m_Data.id)
				{
					break;
				}
			}
		}
		return index;
	}

	string getShareImage()
	{
		return string.Empty;
	}
}
