/*
 * Holds achievement rows read from a CSV text asset and looks them up by id. LoadConfig has to run
 * before GetData, because until then the list is the empty one made by the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDataConfig : BaseDataConfig 
{
    public class Data
    {
    	public int id;
        public string keyword = string.Empty;
        public string type = string.Empty;
        public string unlock_story = string.Empty;
        public int value;
        public string desc = string.Empty;
        public int catw_id;
    }
    
    public List<Data> list;
	
    public AchievementDataConfig()
    {
        list = new List<Data>();
    }
    
    public override void LoadConfig(string path)
    {
        string achStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        // A null text is only logged, and the deserializer is still called with it.
        if(achStr == null)
        {
            Debug.LogError("achStr is null");
        }
        
        list = CsvSerialize.Deserilizer<Data>(achStr);
        
        if(list == null)
        {
            Debug.LogError("achStr list csvserialize is null");
        }
    }
    
    public Data GetData(int id)
   	{
        Data data = null;
        // List.Find returns the first row whose id matches, so with duplicate ids the earliest row
        // wins. A missing id gives null, which callers must check.
        data = list.Find(item => item.id == id);
        if(data == null)
        {
            Debug.Log("Achievement Not Find in config");
            return data;
        }
        return data;
    }
}
