using System;

/// <summary>
/// Settings kept across starts, saved as JSON under SaveData.CommonKeys.GameConfig and loaded by
/// ConfigManager.InitConfig. Public fields only: the JSON is made from them.
/// </summary>
[Serializable]
public class GameData
{
    /// <summary>
    /// Music volume, 0 to 1.
    /// </summary>
    public float bgmVolumn = 1f;
    /// <summary>
    /// Sound effect volume, 0 to 1.
    /// </summary>
    public float seVolumn = 1f;

    /// <summary>
    /// Writes these settings to the save at once.
    /// </summary>
    public void Save()
    {
        SaveData.Save(SaveData.CommonKeys.GameConfig, this);
    }
}
