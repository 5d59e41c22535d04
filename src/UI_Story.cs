/*
 * Builds one UI_StoryItem per story config entry, placing MAIN entries under the main anchor and
 * SUB entries under the sub anchor. Each item is numbered by its own per-type counter starting at
 * 1. After building, it queues the matching story sprites for preloading. Open forwards to every
 * built item. Each Setup call instantiates again and appends to the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Story : MonoBehaviour
{
	private const string ITEMPATH = GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_StoryItem";

	[SerializeField]
	private Transform m_MainStoryAnchor;

	[SerializeField]
	private Transform m_SubStoryAnchor;
    
	private List<UI_StoryItem> m_StoryItems = new List<UI_StoryItem>();

	public void Setup()
	{
		int mainCounter = 0;
		int subCounter = 0;

		foreach(var item in ConfigManager.I.StroyDataConfig.list)
		{
			UI_StoryItem storyItem = null;
			int counter = 0;
			// Other types create no item and advance neither counter. For example, the sequence
			// MAIN, SUB, MAIN is numbered 1, 1, 2.
			if(item.type.Equals("MAIN"))
			{
				mainCounter ++;
				counter = mainCounter;
				storyItem = Singleton<GameApplication>.I.InitiateWithParent<UI_StoryItem>(ITEMPATH, m_MainStoryAnchor);
			}
			else if(item.type.Equals("SUB"))
			{
				subCounter ++;
				storyItem = Singleton<GameApplication>.I.InitiateWithParent<UI_StoryItem>(ITEMPATH, m_SubStoryAnchor);
				counter = subCounter;
			}

			if(storyItem != null)
			{
				storyItem.Setup(counter, item);
				m_StoryItems.Add(storyItem);
			}
		}

		PreloadAsset ();
	}

	void PreloadAsset()
	{
		var assets = new List<string>();
		foreach (var story in ConfigManager.I.StroyDataConfig.list)
		{
			if(story == null)
				continue;
				if (story.type.Equals("MAIN")) {
					// The sprite variant is 0 for MAIN and 1 for SUB.
					assets.Add (Asset.GetSpriteFullPath (Asset.Story.ATLAS_NAME, Asset.Story.GetSpriteName (story.id, 0)));
				} else if (story.type.Equals("SUB")) {
					assets.Add (Asset.GetSpriteFullPath (Asset.Story.ATLAS_NAME, Asset.Story.GetSpriteName (story.id, 1)));
				}
		}
		// All collected paths go to the resource manager in one call.
		Singleton<ResourceManager>.I.PreLoadPaths (assets);
	}
		
	public void Open()
	{
		foreach (var _storyitem in m_StoryItems)
		{
			_storyitem.Open ();
		}
	}
		
	public void OnAchievementJumpClick()
	{
		Singleton<GameApplication>.I.Menu.OpenGoal ();
	}
}
