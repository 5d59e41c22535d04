/*
 * Holds worker rows from a CSV text asset in a public list and looks one up by chara_id, as this
 * table has no field named id.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerDataConfig : BaseDataConfig
{	
	#region Member

	public List<Data> list = null;

	#endregion

	#region Struct

	public class Data:BaseDataConfig.BaseData
	{
        public int chara_id;
        public string chara_type = string.Empty;
        public string name = string.Empty;
        public string filename = string.Empty;
        public string hide = string.Empty;
        public float speed;
        public string desc = string.Empty;
        public int value;
    }

	#endregion

	public WorkerDataConfig() 
	{
		list = new List<WorkerDataConfig.Data> ();
	}

	public override void LoadConfig (string path)
	{
       var workerStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
		if (workerStr == null) 
		{
			Debug.LogError ("workerStr is null");
		}
		list = CsvSerialize.Deserilizer<WorkerDataConfig.Data>(workerStr);
		if (list == null)
		{
			Debug.LogError ("workerStr list csvserialize is null");
		}
	}

	public Data GetData(int chara_id)
	{
		Data data = null;
		// A linear search that returns the first match. A miss gives null and a log line, and a
		// null list after a failed deserialize makes this throw.
		data = list.Find (item => item.chara_id == chara_id);
		if (data == null)
			Debug.Log ("worker Not Find in config");
		return data;
	}
}
