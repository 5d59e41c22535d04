/*
 * Holds the shop table as a public list of rows deserialized from a CSV text asset and looks a row
 * up by id. LoadConfig replaces the list each time it runs, and GetData scans it linearly.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopDataConfig : BaseDataConfig
{	
	#region Member

	public List<Data> list = null;

	#endregion

	#region Struct

	public class Data:BaseDataConfig.BaseData
	{
        public int id;
        public string name = string.Empty;
        public int value;
        public int default_stock;
        public int default_visitors;
        public int part_unlock;
        public List<int> part_trigger = new List<int>();
        public string desc = string.Empty;
        public string filename = string.Empty;
    }

	#endregion

	public ShopDataConfig() 
	{
		list = new List<ShopDataConfig.Data> ();
	}

	public override void LoadConfig (string path)
	{
       var shopStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
		if (shopStr == null) 
		{
			Debug.LogError ("shopStr is null");
		}
		list = CsvSerialize.Deserilizer<ShopDataConfig.Data>(shopStr);
		if (list == null)
		{
			Debug.LogError ("shopStr list csvserialize is null");
		}
	}

	public Data GetData(int id)
	{
		Data data = null;
		// Find returns the first row with this id, so a repeated id later in the file is never
		// returned. A miss is logged and returns null, and a null list left by a failed load makes
		// this throw.
		data = list.Find (item => item.id == id);
		if (data == null)
			Debug.Log ("shop Not Find in config");
		return data;
	}
}
