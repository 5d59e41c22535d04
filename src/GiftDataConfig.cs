/*
 * Holds gift rows read from a CSV text asset and returns one by id. LoadConfig must run before
 * lookups, since the constructor's list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftDataConfig : BaseDataConfig 
{
    public class Data
    {
    	public int id;
    	public string filename = string.Empty;
    	public string name = string.Empty;
    	public string desc = string.Empty;
    	public string location = string.Empty;
    }
    
    public List<Data> list;
	
    public GiftDataConfig()
    {
        list = new List<Data>();
    }
    
    public override void LoadConfig(string path)
    {
        string giftStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if(giftStr == null)
        {
            Debug.LogError("giftStr is null");
        }
        
        // Whatever the deserializer returns becomes the list, and a null result is only logged.
        list = CsvSerialize.Deserilizer<Data>(giftStr);
        
        if(list == null)
        {
            Debug.LogError("giftStr list csvserialize is null");
        }
    }
    
    public Data GetData(int id)
   	{
        Data data = null;
        // Find takes the first row with this id. A miss returns null after an info log that does
        // not include the id.
        data = list.Find(item => item.id == id);
        if(data == null)
        {
            Debug.Log("gift Not Find in config");
            return data;
        }
        return data;
    }
}
