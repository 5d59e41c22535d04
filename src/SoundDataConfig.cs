/*
 * Maps a sound type and keyword pair to an audio file name using rows loaded from a CSV text
 * asset. LoadConfig fills the private list, and GetAudioName searches it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundDataConfig : BaseDataConfig
{
    #region Member

    private List<Data> m_DataList;

    #endregion

    #region Struct

    public class Data
    {
        public string type;
        public string keyword;
        public string filename;
    }

    #endregion

    public SoundDataConfig()
    {
        m_DataList = new List<Data>();
    }

    public override void LoadConfig(string path)
    {
        var soundStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        if (soundStr == null)
        {
            Debug.LogError("soundStr is null");
        }
        m_DataList = CsvSerialize.Deserilizer<Data>(soundStr);
        if (m_DataList == null)
        {
            Debug.LogError("soundStr list csvserialize is null");
        }
    }

    public string GetAudioName(string type, string symbol)
    {
		// Matches with string.Equals, which is ordinal and case-sensitive, and the first matching
		// row wins. A row with a null type or keyword throws here. A miss is logged and gives an
		// empty string rather than null.
		Data data = m_DataList.Find (item => { return (item.type.Equals(type) && item.keyword.Equals(symbol));});
        if (data == null)
        {
            Debug.Log("sound Not Find in config");
            return string.Empty;
        }
        return data.filename;
    }

}
