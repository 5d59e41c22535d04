/*
 * Holds level-keyed rows read from a CSV text asset, each with a dish id, a speed and four make
 * ids. LoadConfig replaces the constructor's empty list, and GetData then finds a row by level
 * through the id property.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterDataConfig : BaseDataConfig 
{
    public class Data
    {
        /// <summary>
        /// Level.
        /// </summary>
        public int level;
        /// <summary>
        /// Next, the Exp to next level.
        /// </summary>
        public int next;
        public int dishid;
        public float speed;
        public int makeid1;
        public int makeid2;
        public int makeid3;
        public int makeid4;

        /// <summary>
        /// A get-only alias for level, so GetData(3) matches the row whose level is 3. Nothing can
        /// set it apart from level.
        /// </summary>
        public int id { get { return level; } }
    }
    
    public List<Data> list;
	
    public MasterDataConfig()
    {
        list = new List<Data>();
    }

    public override void LoadConfig(string path)
    {
        string masterStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if(masterStr == null)
        {
            Debug.LogError("masterStr is null");
        }
        
        // The deserialized rows replace the list, and a null result is only logged.
        list = CsvSerialize.Deserilizer<Data>(masterStr);
        
        if(list == null)
        {
            Debug.LogError("masterStr list csvserialize is null");
        }
    }
    
    public Data GetData(int id)
   	{
        Data data = null;
        // The first row whose level equals id is returned. A missing level gives null after an
        // info log.
        data = list.Find(item => item.id == id);
        if(data == null)
        {
            Debug.Log("master Not Find in config");
            return data;
        }
        return data;
    }
}
