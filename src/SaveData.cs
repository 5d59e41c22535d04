/*
 * Stores game state in Unity PlayerPrefs under string keys: objects are written as JSON via
 * JSONSerializer, strings and ints directly, and each write calls PlayerPrefs.Save to flush to
 * disk. Load checks the key first so callers can tell missing data from stored data.
 */
using UnityEngine;

public class SaveData
{
    public class CommonKeys
    {
        public const string PlayerData = "player_data";
        public const string PlayerDataEx = "player_data_ex";
        public const string InGameData = "ingame_data";
        public const string ShopInfoAdd = "shop_info_add";
        public const string LastBuyAdTime = "but_ad_time";
        public const string FirstIntoGame = "first_into_game";
        public const string GameConfig = "game_config";
    }


    public static bool Load<T>(string key, out T data) where T : new()
    {
        // A missing key returns false with a fresh T; a parse failure is logged and still returns
        // true with a fresh T, so true means only that the key existed.
        data = new T();
        if (!HasSaveKey(key))
        {
            return false;
        }
        var content = GetString(key);
        try
        {
            data = JSONSerializer.Deserialize<T>(content);
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
            data = new T();
        }
        return true;
    }

    public static string LoadString(string key)
    {
        return GetString(key);
    }

    public static void Save<T>(string key, T data)
    {
        var content = JSONSerializer.Serialize(data);
        PlayerPrefs.SetString(key, content);
        PlayerPrefs.Save();
    }

    public static void Save(string key, string v)
    {
        PlayerPrefs.SetString(key, v);
        PlayerPrefs.Save();
    }

    public static void Save(string key, int v)
    {
        PlayerPrefs.SetInt(key, v);
        PlayerPrefs.Save();
    }

    public static bool HasSaveKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key)
    {
        // Yields an empty string when the key is missing.
        return PlayerPrefs.GetString(key);
    }
}
