/*
 * Holds avatar rows read from a CSV text asset and returns one by id. LoadConfig swaps the
 * constructor's empty list for the deserialized rows, so lookups only find anything after it has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarDataConfig : BaseDataConfig 
{
    /// <summary>
    /// Of the row classes in these configs, only this one derives from BaseDataConfig.BaseData.
    /// </summary>
    public class Data : BaseDataConfig.BaseData
    {
    	public int id;
        public int dish_id;
        public string name = string.Empty;
        public string filename = string.Empty;
        public int value;
        public string desc = string.Empty;
    }
    
    public List<Data> list;
	
    public AvatarDataConfig()
    {
        list = new List<Data>();
    }

    public override void LoadConfig(string path)
    {
        string avatarStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if(avatarStr == null)
        {
            Debug.LogError("avatarStr is null");
        }
        
        list = CsvSerialize.Deserilizer<Data>(avatarStr);
        
        if(list == null)
        {
            Debug.LogError("avatarStr list csvserialize is null");
        }
    }
    
    public Data GetData(int id)
   	{
        Data data = null;
        // Find returns the first matching row or null. The null case is logged at info level and
        // returned as is.
        data = list.Find(item => item.id == id);
        if(data == null)
        {
            Debug.Log("avatar Not Find in config");
            return data;
        }
        return data;
    }
}
