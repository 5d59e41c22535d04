/*
 * Holds the VIP table as a public list of rows deserialized from a CSV text asset and finds a row
 * by id. Each LoadConfig replaces the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipDataConfig : BaseDataConfig
{	
	#region Member

	public List<Data> list = null;

	#endregion

	#region Struct

	public class Data : BaseDataConfig.BaseData
	{
        public int id;
        public string type = string.Empty;
        public string filename = string.Empty;
        public string name = string.Empty;
        public string desc = string.Empty;
        public string lank = string.Empty;
        public int omiyage_id;		
	}

	#endregion

	public VipDataConfig() 
	{
		list = new List<VipDataConfig.Data> ();
	}

	public override void LoadConfig (string path)
	{
       var vipStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
		if (vipStr == null) 
		{
			Debug.LogError ("vipStr is null");
		}
		list = CsvSerialize.Deserilizer<VipDataConfig.Data>(vipStr);
		if (list == null)
		{
			Debug.LogError ("vipStr list csvserialize is null");
		}
	}

	public Data GetData(int id)
	{
		Data data = null;
		// The first row with this id wins. A miss is logged and returns null, and a null list
		// after a failed load makes Find throw.
		data = list.Find (item => item.id == id);
		if (data == null)
			Debug.Log ("vip Not Find in config");
		return data;
	}
}
