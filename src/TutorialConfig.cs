/*
 * Loads tutorial text rows from a CSV text asset and returns them by id, substituting empty values
 * so callers never receive a null row once LoadConfig has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialConfig : BaseDataConfig
{
    /// <summary>
    /// Null until LoadConfig runs, so GetData called before then throws.
    /// </summary>
    private List<Data> m_ConfigData;

    public TutorialConfig()
    {
    }

    public override void LoadConfig(string path)
    {
        var loadRetStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if (string.IsNullOrEmpty(loadRetStr))
            Debug.LogError("Tuto is null");
        m_ConfigData = CsvSerialize.Deserilizer<Data>(loadRetStr);
        if (m_ConfigData == null)
        {
            // An empty list replaces a failed deserialize, so later lookups miss instead of
            // throwing.
            m_ConfigData = new List<Data>();
            Debug.LogError("Tuto list csvserialize is null");
        }
    }

    public Data GetData(int id)
    {
        // A missing id is logged and answered with a fresh Data whose id is 0 and text is null, so
        // callers must handle null text rather than a null row.
        var targetRet = m_ConfigData.Find(d => d.id == id);
        if (targetRet == null)
        {
            Debug.Log("Tutorial data Not Find in config: " + id);
            targetRet = new Data();
        }
        return targetRet;
    }

    public class Data : BaseDataConfig.BaseData
    {
        public int id;
        public string text;
    }
}
