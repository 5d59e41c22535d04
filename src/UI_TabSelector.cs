/*
 * Keeps one current tab among a list of tabs. Choosing another tab closes the rest, opens the
 * chosen one, swaps which content object is active, then raises OnTabChange. ExecuteInEditMode
 * lets Start run in the editor as well.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class UI_TabSelector : MonoBehaviour {

	[SerializeField]
	private CanvasGroup m_ContentCanvas;

	[SerializeField]
	private UI_TabItem m_CurrentTab;
	public UI_TabItem CurrentTab {
		get { return m_CurrentTab; }
	}

	[SerializeField]
	private List<UI_TabItem> m_Tabs = new List<UI_TabItem>();

	private GameObject m_LastTabContent;

	public Action<UI_TabItem> OnTabChange {
		get;
		set;
	}
	//-----------------------------------------------------------
	// public method
	//-----------------------------------------------------------
	private void Start()
	{
		// Without a tab assigned in the inspector, the first listed tab becomes current.
		if (m_CurrentTab == null) {
			m_CurrentTab = m_Tabs.Count > 0 ? m_Tabs [0] : null;
		}

		RefreshTabs ();
	}
		
	public void SelectItem(int index)
	{
		// An index at or past the end is ignored.
		if (m_Tabs.Count <= index)
			return;
		OnTabSelect (m_Tabs [index]);
	}
		
	//-----------------------------------------------------------
	// private method
	//-----------------------------------------------------------
	private void OnTabSelect(UI_TabItem choosedTab)
	{
		if (choosedTab == null)
			return;
		// Re-selecting the current tab changes nothing and raises no event.
		if (choosedTab == m_CurrentTab)
			return;

		// The old content is kept so that RefreshTabs skips it and TweenContent hides it
		// afterward.
		m_LastTabContent = m_CurrentTab.Content;

		m_CurrentTab = choosedTab;
		RefreshTabs ();

		if (OnTabChange != null) {
			OnTabChange (choosedTab);
		}
	}
		
	private void RefreshTabs()
	{
		foreach(var item in m_Tabs)
		{
			// Every refresh re-passes OnTabSelect as each tab's selection handler.
			item.Initiate (OnTabSelect);
			if (item.Content != m_LastTabContent) {
				item.Content.SetActive (false);
			}
			if (item != m_CurrentTab) {
				item.Close ();
			} else {
				item.Open (); 
			}
		}

		TweenContent ();
	}

	private void TweenContent()
	{
		// Alpha is forced back to 1 so the shown content is fully visible.
		m_ContentCanvas.alpha = 1;
		if (m_LastTabContent != null) {
			m_LastTabContent.SetActive (false);
		}
		m_CurrentTab.Content.SetActive (true);
	}
}
