/*
 * Loads story rows from a CSV text asset and answers lookups by id, by 1-based position within the
 * MAIN or SUB type, and counts of each type.
 */
using System.Collections.Generic;
using UnityEngine;

public class StroyDataConfig : BaseDataConfig
{	
	#region Member

	public List<Data> list = null;

	#endregion

	#region Struct

	public class Data
	{
        public int id;
        public string type = string.Empty;
        public int max_page;
        public string desc = string.Empty;
    }

	#endregion

	public StroyDataConfig() 
	{
		list = new List<StroyDataConfig.Data> ();
	}

	public override void LoadConfig (string path)
	{
       var storyStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
		if (storyStr == null) 
		{
			Debug.LogError ("storyStr is null");
		}
		list = CsvSerialize.Deserilizer<StroyDataConfig.Data>(storyStr);
		if (list == null)
		{
			Debug.LogError ("storyStr list csvserialize is null");
		}
	}

	public Data GetData(int id)
	{
		Data data = null;
		data = list.Find (item => item.id == id);
		if (data == null)
			Debug.Log ("story Not Find in config");
		return data;
	}

	/// <summary>
	/// Filters rows whose type is exactly "MAIN" or "SUB", in file order, and returns the index-th
	/// one, counting from 1. With rows MAIN, SUB, MAIN, index 2 of MAIN returns the third row. Any
	/// other StoryType leaves temp null, and an index of 0 or beyond the filtered count also gives
	/// null.
	/// </summary>
	public Data GetStoryByIndex(int index , Refer.StoryType type)
	{
		List<Data> temp = null;

		//main Story
		if (type == Refer.StoryType.MAIN_STORY)
			temp = list.FindAll (s => {
				return s.type.Equals("MAIN");
			});
		//sub Story
		else if (type == Refer.StoryType.SUB_STORY)
			temp = list.FindAll (s => {
				return s.type.Equals("SUB");
			});

		if (temp != null && index > 0 && temp.Count >= index)
			return temp [index - 1];
	
		return null;
	}

	public int GetMainStoryNum()
	{
		int num = 0;
		// Counts over ConfigManager.I.StroyDataConfig.list, the instance held by ConfigManager,
		// rather than this object's own list.
		foreach (var temp in ConfigManager.I.StroyDataConfig.list)
		{
			if (temp.type.Equals ("MAIN"))
				num++;
		}
		return num;
	}

	public int GetSubStoryNum()
	{
		int num = 0;
		foreach (var temp in ConfigManager.I.StroyDataConfig.list)
		{
			if (temp.type.Equals ("SUB"))
				num++;
		}
		return num;
	}
}
