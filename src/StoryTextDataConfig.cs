/*
 * Loads story text rows from a CSV text asset into a public dictionary from id to text, rebuilt
 * from scratch on each LoadConfig.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryTextDataConfig : BaseDataConfig
{
    #region Member

    private List<Data> list = null;

    public Dictionary<string, string> DataDic = new Dictionary<string, string>();

    #endregion

    #region Struct

    public class Data : BaseDataConfig.BaseData
    {
        public string id;
        public string value;
    }

    #endregion

    public StoryTextDataConfig()
    {
        list = new List<Data>();
    }

    public override void LoadConfig(string path)
    {
        DataDic.Clear();
        var storyTextStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if (storyTextStr == null)
            Debug.LogError("storyTextStr is null");
        list = CsvSerialize.Deserilizer<Data>(storyTextStr);
        if (list == null)
            Debug.LogError("storyTextStr list csvserialize is null");
        // Dictionary.Add throws ArgumentException on a repeated id. A null list from the
        // deserializer makes list.Count throw after the error is logged.
        for (int i = 0; i < list.Count; i++)
            DataDic.Add(list[i].id, list[i].value);
    }
}
