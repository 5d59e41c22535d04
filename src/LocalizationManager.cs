/*
 * Loads comma-separated localized strings from a TextAsset into a key-to-values dictionary and
 * serves them by enum key. Awake does the first load. Update reloads whenever the serialized
 * m_Refresh flag is set, and ExecuteInEditMode lets that happen in the editor too. Get lowercases
 * the enum name to form the key and picks the value column at m_LanguageIndex, optionally
 * formatting it with arguments.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Localization manager.
/// </summary>
[ExecuteInEditMode]
public class LocalizationManager : Singleton<LocalizationManager>
{
    // Placehold for the localize message.
    public enum Message
    {
        /// <summary>
        /// Each member name, lowercased, is the key looked up in the file, so MENU_SHOP reads the
        /// row keyed menu_shop.
        /// </summary>
        MENU_SHOP,
        MENU_OWNER,
        MENU_STORY,
        MENU_VIP,
        MENU_FOOD,
        MENU_GOODS,
        MENU_GOAL,
        MENU_OTHER,
        MENU_CAT,
        MENU_CHEF_INFO,
        MENU_SHOP_REPAIR_INFO,
        MENU_SHOP_CUSTOM_MAX,
        MENU_SHOP_CUSTOM_MAX_NUM,
        MENU_SHOP_DISH_MAX,
        MENU_SHOP_DISH_MAX_NUM,
        MENU_SHOP_LABORER_MAX,
        MENU_SHOP_LABORER_MAX_NUM,
        MENU_SHOP_CUSTOM_MAX_ADD,
        MENU_SHOP_DISH_MAX_ADD,
        MENU_SHOP_REPAIR_HINT,
        MENU_SHOP_AFTER_REPAIR ,
        MENU_SHOP_AFTER_REPAIR_HINT,
        MENU_FOOD_TITLE,
        MENU_GOAL_DACHENG ,
        MENU_GOAL_TALK  ,
        MENU_MASTER_LIAOLIQIAN   ,
        MENU_MASTER_LIAOLI    ,
        MENU_WORKER_SUI    ,
        MENU_WORKER_GU   ,
        MENU_WORKER_LIAOLI   ,
        MENU_VIP_NUM     ,
        MENU_VIP_GOODS_NUM      ,
        MENU_MASTERFOOD_LIAOLI      ,
        MENU_MASTERFOOD_LV      ,
        MENU_MASTERFOOD_TITLE   ,
        MENU_OTHER_PALY      ,
        MENU_OTHER_MAKER   ,
        MENU_OTHER_COMTW  ,
        MENU_OTHER_COMWEB   ,
        MENU_NEXTLV_LEFT    ,
        MENU_GOODS_C_TITLE   ,
        MENU_GOODS_MASTERNAME      ,
        MENU_GOODS_ITEM_POINT      ,
        MENU_GOODS_DOWN_TXT   ,
        MENU_GOODS_LV_OPEN   ,
        MENU_STORY_NUM       ,
        MENU_LEAFLET_QUA      ,
        MENU_LEAFLET_POP_TITLE   ,
        MENU_LEAFLET_POP_OK   ,
        MENU_LEAFLET_BUT_ENDTIME   ,
        MENU_LEAFLET_LEAFTNUM     ,
        MENU_LEAFLET_YELLOW_BUT,
        CHEF_LEVEL,
        CHEF_SPEED,
        TXT_SET_SUMEI,
        LABORER_NUM_MAX,
        LABORER_HIRED_NUM,
        COOKING_SPEED,
        LABORER_SPEED_ADD,
        HINT_LACK_MONEY,
        INGAME_PRESENT_HINT,
        INGAME_PRESENT_OPEN,
        INGAME_PRESENT_IGNORE,
        INGAME_PRESENT_GAIN_COIN,
        INGAME_PRESENT_VIEW_AD,
        INGAME_TOP_PEOPLE_NUM,
        INGAME_TOP_DISH_LVLUP,
        TEXT_COMMON_VALUE,
        BUTTON_YES,
        BUTTON_NO,
        BUTTON_OK,
        BUY_CHEF_DRESS_HINT,
        LABORER_UNLOCK_HINT,
        MENU_LEAFLET_BUY_CHINDON_TICKET,
        INGAME_VIP_COMING,
        INGAME_VIP_SATISFY,
        INGAME_VIP_UNSATISFY,
        INGAME_VIP_COUNTDOWN,
        INGAME_VIP_BUTTON_COMING,
        INGAME_VIP_BUTTON_SATISFY,
        INGAME_VIP_BUTTON_UNSATISFY,
        DIALOG_CHEF_LVLUP_HINT,
        DIALOG_CHEF_LVLUP_BTN,
        MENU_INFO_MADE_DISH_NUM,
        HINT_BUY_GOLD_SUCC,
        DIALOG_GOAL_OK_BTN,
        CHANGE_CHEF_DRESS_HINT,
        BUY_LABORER_HINT,
        CATTWITTER_UPDATED_NUM,
        MENU_OTHER_LAW,
        PURCHASE_FAILED,
        INGAME_VIP_SHOW_PRESENT,
        INGAME_VIP_BUTTON_THANKS,
        HINT_BUY_SHOP,
        MENU_SHOP2_STOCK_NUM,
        MENU_SHOP2_DESC,
        MENU_SHOP2_WORKER_MAX,
        MENU_SHOP2_STOCK_MAX,
        MENU_SHOP2_UPGRADE,
        MENU_SHOP2_UPGRADE_NG1,
        MENU_SHOP2_UPGRADE_NG2,
        LEVEL,
        HINT_QUIT_GAME,
        HINT_FB_NOT_SUPPORTED,
        HINT_TW_NOT_SUPPORTED,
        HINT_LINE_NOT_SUPPORTED,
        HINT_ANDROID_FB_NOT_SUPPORTED,
        HINT_ANDROID_TW_NOT_SUPPORTED,
        HINT_NETWORK_UNREACHED,
        MENU_LEAFLET_CHIN_DON_NUM,
        REMOVE_CHEF_DRESS,
        MENU_LEAFLET_CHIN_DON_DISABLE,
        MENU_LEAFLET_BUY_NOTICE,
        MAX,
    };

    /// <summary>
    /// LoadLocalizationMsg reads this asset's text, so it must be assigned before Awake runs.
    /// </summary>
    [SerializeField]
    private TextAsset m_LocalizationFile;
    /// <summary>
    /// Set in the inspector to request a reload; Update clears it after one reload.
    /// </summary>
    [SerializeField]
    private bool m_Refresh = false;

    /// <summary>
    /// Nothing in this class changes this from 0, so Get always returns the first value column.
    /// </summary>
    private int m_LanguageIndex = 0;
    /// <summary>
    /// Reloading only adds or overwrites entries and never removes them, so keys deleted from the
    /// file survive a refresh.
    /// </summary>
    private Dictionary<string, List<string>> m_Dict = new Dictionary<string, List<string>>();

    // Use this for initialization
    void Awake()
    {
        LoadLocalizationMsg();
    }

    public void LoadLocalizationMsg()
    {
        StringReader st = new StringReader(m_LocalizationFile.text);
        string line = string.Empty;
        while ((line = st.ReadLine()) != null)
        {
            if (line == null)
            {
                break;
            }
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            //Content comment
            if (line.StartsWith("#"))
            {
                continue;
            }

            //Change <BR> to \n, don't know why <BR> don't work in csv file. Maybe some special char.
            line = line.Replace("<br>", "\n");
            line = line.Replace("<BR>", "\n");
            // Every comma starts a new column, so a value cannot contain a comma. For example,
            // "button_ok,OK,Okay" gives key button_ok and values OK and Okay.
            string[] lines = line.Split(',');

            //Need a key and at least one value
            if (lines.Length < 2)
            {
                continue;
            }

            string key = lines[0];
            if (string.IsNullOrEmpty(key))
            {
                continue;
            }

            // Copies all columns, then drops the key so that index 0 holds the first language
            // value.
            List<string> l = new List<string>(lines);
            l.RemoveAt(0);
            //Be carefull of multi key string.
            if (m_Dict.ContainsKey(key))
            {
                // A repeated key replaces the earlier row, so the last occurrence in the file
                // wins.
                m_Dict[key] = l;
            }
            else
            {
                m_Dict.Add(key, l);
            }
        }
    }

    public string Get(Message key)
    {
        // Message.BUTTON_OK becomes button_ok. The dictionary compares keys case-sensitively, so
        // keys in the file must be lowercase to be found.
        string realKey = key.ToString().ToLower();
        if (!m_Dict.ContainsKey(realKey))
        {
            Debug.LogWarning("Can not find the string for: " + realKey);
            return string.Empty;
        }

        // Every stored row has at least one value, so index 0 always exists. A larger index would
        // throw ArgumentOutOfRangeException on rows with fewer columns.
        return m_Dict[realKey][m_LanguageIndex];
    }

    public string Get(Message key, params System.Object[] args)
    {
        // The stored text acts as a composite format string, so "Level {0}" with argument 5 gives
        // "Level 5". A missing key yields "", which formats to "".
        return string.Format(Get(key), args);
    }

    // Update is called once per frame
    void Update()
    {
        //Reload on demand, also in edit mode.
        if (m_Refresh)
        {
            LoadLocalizationMsg();
            // Clearing the flag after the reload means each setting of it triggers exactly one
            // reload.
            m_Refresh = false;
        }
    }
}
