/*
 * Holds food rows read from a CSV text asset and finds one by id once LoadConfig has replaced the
 * empty starting list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodDataConfig : BaseDataConfig 
{
    public class Data
    {
    	public int id;
    	public string name = string.Empty;
    	public int point;
    	public string desc = string.Empty;
    	public int value;
    }
    
    public List<Data> list;
	
    public FoodDataConfig()
    {
        list = new List<Data>();
    }
    
    public override void LoadConfig(string path)
    {
        string foodStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if(foodStr == null)
        {
            Debug.LogError("foodStr is null");
        }
        
        // The deserialized result replaces the list outright, including a null result, which is
        // then only logged.
        list = CsvSerialize.Deserilizer<Data>(foodStr);

        if(list == null)
        {
            Debug.LogError("foodStr list csvserialize is null");
        }
    }
    
    public Data GetData(int id)
   	{
        Data data = null;
        // The first row with a matching id is returned. If none matches, Find gives null, which is
        // logged with the id and passed back.
        data = list.Find(item => item.id == id);
        if(data == null)
        {
            Debug.Log("Food Not Find in config:" + id);
            return data;
        }
        return data;
    }
}
