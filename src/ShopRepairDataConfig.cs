/*
 * Keeps repair rows for shops, keyed by shop id together with a repair status, loaded from a CSV
 * text asset into a public list. Lookups either match id and status exactly or pick a row by its
 * position in the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopRepairDataConfig : BaseDataConfig
{	
	#region Member

	public List<Data> list = null;

	#endregion

	#region Struct

	public class Data
	{
        public int id;
        public int repair_status;
        public int repair_percent;
        public int value;
        public int stock_up;
        public int visitors_up;
        public int part_unlock;
        public string filename = string.Empty;
    }

	#endregion

	public ShopRepairDataConfig() 
	{
		list = new List<ShopRepairDataConfig.Data> ();
	}

	public override void LoadConfig (string path)
	{
       var shopRStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
		if (shopRStr == null) 
		{
			Debug.LogError ("shopRStr is null");
		}
		list = CsvSerialize.Deserilizer<ShopRepairDataConfig.Data>(shopRStr);
		if (list == null)
		{
			Debug.LogError ("shopRStr list csvserialize is null");
		}
	}

	public Data GetData(int id, int status)
	{
		Data data = null;
		// Returns the first row whose id and repair_status both match, or null when none does.
		data = list.Find (item => {
			return (item.id == id && item.repair_status == status);
		});
		if (data == null)
			Debug.Log ("shopR Not Find in config: " + id + " | " + status);
		return data;
	}

    public Data GetDataByTotalRepairTime(int id, int totalRepairTimes)
    {
        // The upper bound is the size of the whole list, not the number of rows for this id.
        if(totalRepairTimes < 1 || totalRepairTimes > list.Count) {
            Debug.Log ("shopR Not Find in config: " + id + " | repairTime: " + totalRepairTimes);
            return null;
        }
        var index = 1;
        Data data = null;
        // index is the 1-based position in the whole list, across every id. The loop keeps the
        // last row with a matching id at or before position totalRepairTimes. With rows
        // (1,a),(1,b),(2,a),(2,b), id 2 and 3 return (2,a). Id 2 and 2 return null, because no
        // id-2 row sits in the first two positions.
        foreach(var item in list) {
            if(item.id == id && index <= totalRepairTimes)
                data = item;
            ++index;
        }
        if (data == null)
            Debug.Log ("shopR Not Find in config: " + id + " | repairTime: " + totalRepairTimes);
        return data;
    }

}
