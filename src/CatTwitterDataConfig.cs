/*
 * Holds CatTwitter rows read from a CSV text asset, each with character fields and a list of
 * related ids, and finds one by id. LoadConfig must fill the list first, since the constructor
 * leaves it empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatTwitterDataConfig : BaseDataConfig 
{
    public class Data
    {
    	public int id;
        public string chara_type = string.Empty;
        public int chara_id;
        public string name = string.Empty;
        public string desc = string.Empty;
        /// <summary>
        /// Unlike the string fields, this has no initializer, so it stays null unless
        /// deserialization assigns it.
        /// </summary>
        public List<int> ralation_id;
        public string rank = string.Empty;
    }
    
    public List<Data> list;
	
    public CatTwitterDataConfig()
    {
        list = new List<Data>();
    }
    
    public override void LoadConfig(string path)
    {
        string cattStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if(cattStr == null)
        {
            Debug.LogError("cattStr is null");
        }
        
        list = CsvSerialize.Deserilizer<Data>(cattStr);
        
        if(list == null)
        {
            Debug.LogError("cattStr list csvserialize is null");
        }
    }
    
    public Data GetData(int id)
   	{
        Data data = null;
        // The first row with a matching id wins when ids repeat.
        data = list.Find(item => item.id == id);
        if(data == null)
        {
            // The missing id is written into the log, and null is still returned to the caller.
            Debug.Log("catt Not Find in config: " + id);
            return data;
        }
        return data;
    }
}
