/*
 * Turns a two-column option table into a string-to-string lookup and exposes each option as a
 * typed property. LoadConfig clears DataDic, loads the text asset at the given path through
 * ResourceManager, deserializes its rows with CsvSerialize and adds each option_name/value pair.
 * Every property reads DataDic again on each get, so values are reparsed every time and reflect
 * the latest load. Numeric getters fall back to a default when parsing fails. String getters
 * either return an empty string for a missing key or, when they index DataDic directly, throw
 * KeyNotFoundException. LoadConfig must run before any property is read.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class OtherDataConfig : BaseDataConfig
{
    #region Member

    /// <summary>
    /// Rows from the most recent LoadConfig; replaced on each load and only read inside LoadConfig
    /// to fill DataDic.
    /// </summary>
    private List<Data> list = null;

    /// <summary>
    /// Maps option_name to its raw value text. It is public and mutable, so entries added or
    /// changed by other code are seen by every property on its next get. Keys are compared
    /// case-sensitively by the default string comparer, so each key below must match the table
    /// exactly.
    /// </summary>
    public Dictionary<string, string> DataDic = new Dictionary<string, string>();

    #endregion

    #region Struct

    /// <summary>
    /// One row of the option table as returned by CsvSerialize.Deserilizer: the option key and its
    /// value as unparsed text.
    /// </summary>
    public class Data : BaseDataConfig.BaseData
    {
        public string option_name;
        public string value;
    }

    #endregion

    public OtherDataConfig()
    {
        list = new List<Data>();
    }

    #region Public Api
    public float CustomerVisiteSpd {
        get {
            float temp;
            // Parsed with the invariant culture, so "1.5" reads the same on any device locale.
            // Unparsable text yields 60 rather than the 0 used by the other float options. A
            // missing visitor_spd key throws KeyNotFoundException from the indexer.
            if(!float.TryParse(DataDic["visitor_spd"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 60.0F;
            return temp;
        }
    }

    public float PresentPrecent {
        get {
            int temp;
            // The stored integer is a denominator: "4" gives 1 / 4 = 0.25 and "1" gives 1. Zero
            // and unparsable text both return 0, which also keeps the division from running with
            // 0. A negative value such as "-2" passes through as -0.5.
            if(!int.TryParse(DataDic["master_present_per"], out temp))
                temp = 0;
            if(temp == 0)
                return 0;
            return 1F / temp;
        }
    }
    public int MasterPresentCoin1 {
        get {
            int temp = 0;
            // int.TryParse here uses the current culture and integer style, so a decimal entry
            // such as "1.5" fails and the getter returns 0.
            if(!int.TryParse(DataDic["master_present1_coin"], out temp))
                temp = 0;
            return temp;
        }
    }
    public int MasterPresentCoin2 {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["master_present2_coin"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int CustomerCallDishPercent {
        get {
            int temp;
            if(!int.TryParse(DataDic["visitor_oder_per"], out temp))
                temp = 0;
            return temp;
        }
    }
    
    public float VipVisitPercent {
        get {
            int temp;
            // Same reciprocal rule as PresentPrecent: "20" gives 0.05, while 0 or unparsable text
            // gives 0.
            if(!int.TryParse(DataDic["vip_appear_per"], out temp))
                temp = 0;
            if(temp == 0)
                return 0;
            return 1F / temp;
        }
    }
    /// <summary>
    /// The three chance-range getters return the stored integer unchanged, with no scaling or range
    /// check, and return 0 when it does not parse.
    /// </summary>
    public int VipChanceRange_Normal {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["vip_hit_chance_nomal"], out temp))
                temp = 0;
            return temp;
        }
    }
    public int VipChanceRange_Rare {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["vip_hit_chance_rare"], out temp))
                temp = 0;
            return temp;
        }
    }
    public int VipChanceRange_SuperRare {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["vip_hit_chance_super_rare"], out temp))
                temp = 0;
            return temp;
        }
    }
    public float VipWaitTime {
        get {
            float temp;
            // Unparsable text yields 0 here rather than a non-zero default.
            if(!float.TryParse(DataDic["vip_wait_time"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }
    public float VipFeverTime {
        get {
            float temp;
            if(!float.TryParse(DataDic["vip_fever_time"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }
    public float NormalVipBonusPercent {
        get {
            int temp;
            // The stored value is a whole-number percent turned into a fraction: "25" gives 25 /
            // 100F = 0.25 and "150" gives 1.5. A fractional entry like "12.5" fails integer
            // parsing and gives 0.
            if(!int.TryParse(DataDic["vip_bonus_nomal"], out temp))
                temp = 0;
            return temp / 100F;
        }
    }
    public float RareVipBonusPercent {
        get {
            int temp;
            // Same percent-to-fraction scaling as NormalVipBonusPercent.
            if(!int.TryParse(DataDic["vip_bonus_rare"], out temp))
                temp = 0;
            return temp / 100F;
        }
    }
    public float SuperRareVipBonusPercent {
        get {
            int temp;
            // Same percent-to-fraction scaling as NormalVipBonusPercent.
            if(!int.TryParse(DataDic["vip_bonus_super_rare"], out temp))
                temp = 0;
            return temp / 100F;
        }
    }

    public int CustomerCallDishBonus {
        get {
            int temp;
            // Returned as a plain integer, not divided by 100 like the VIP bonus percents.
            if(!int.TryParse(DataDic["visitor_bonus"], out temp))
                temp = 0;
            return temp;
        }
    }

    public float ChinDonAdCD {
        get {
            float temp;
            // Parsed with the invariant culture like the other float options; 0 when the text is
            // not a number.
            if(!float.TryParse(DataDic["chin_don_cdtime"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }

    public int ChinDonTicketBatchPrice {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["ticket_price"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int Item_1_Price {
        get {
            int temp = 0;
            // Each item price getter reads its own key. It returns 0 when the text is not an
            // integer and throws when the key is absent.
            if(!int.TryParse(DataDic["item_1_price"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int Item_2_Price {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["item_2_price"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int Item_3_Price {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["item_3_price"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int Item_4_Price {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["item_4_price"], out temp))
                temp = 0;
            return temp;
        }
    }

    public string Item_1_Purchase_Id {
        get {
            var idStr = string.Empty;
            // Unlike the numeric getters, the purchase id getters check ContainsKey first, so an
            // absent key returns an empty string instead of throwing. A present key returns its
            // text unchanged, which may itself be empty.
            var key = "google_item_1_purchase_id";
            if(DataDic.ContainsKey(key))
                idStr = DataDic[key];
            return idStr;
        }
    }

    public string Item_2_Purchase_Id {
        get {
            var idStr = string.Empty;
            var key = "google_item_2_purchase_id";
            if(DataDic.ContainsKey(key))
                idStr = DataDic[key];
            return idStr;
        }
    }

    public string Item_3_Purchase_Id {
        get {
            var idStr = string.Empty;
            var key = "google_item_3_purchase_id";
            if(DataDic.ContainsKey(key))
                idStr = DataDic[key];
            return idStr;
        }
    }

    public string Item_4_Purchase_Id {
        get {
            var idStr = string.Empty;
            var key = "google_item_4_purchase_id";
            if(DataDic.ContainsKey(key))
                idStr = DataDic[key];
            return idStr;
        }
    }

    public string Ticket_Purchase_Id {
        get {
            var idStr = string.Empty;
            var key = "google_ticket_purchase_id";
            if(DataDic.ContainsKey(key))
                idStr = DataDic[key];
            return idStr;
        }
    }

    public int ChinDonTicketBatchInnerNum {
        get {
            int temp = 0;
            // A count read as an integer; 0 when unparsable, and no check ties it to the ticket
            // price.
            if(!int.TryParse(DataDic["ticket_pcs"], out temp))
                temp = 0;
            return temp;
        }
    }

    public float CatTwitterDelayTime {
        get {
            float temp;
            if(!float.TryParse(DataDic["cattwitter_delaytime"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }

    public string WebSiteURL {
        get {
            // Returned as stored, without parsing or checking. The indexer throws
            // KeyNotFoundException when website_url was not in the loaded table, as do the other
            // link and template getters down to PicShareTemplate.
            return DataDic["website_url"];
        }
    }

    public string TwitterURL {
        get {
            return DataDic["twitter_url"];
        }
    }

    public string LineStampURL {
        get {
            return DataDic["line_stamp_url"];
        }
    }

    public string GoodsURL {
        get {
            return DataDic["goods_shop_link"];
        }
    }

    public string HowtToURL {
        get {
            return DataDic["howto_url"];
        }
    }

    public string ComicsShareTemplate {
        get {
            return DataDic["comics_share_template"];
        }
    }

    public string ComicsShareLink1 {
        get {
            return DataDic["comics_share_link_1"];
        }
    }

    public string ComicsShareLink2 {
        get {
            return DataDic["comics_share_link_2"];
        }
    }

    public string ComicsShareLink3 {
        get {
            return DataDic["comics_share_link_3"];
        }
    }

    public string ComicsShareLink4 {
        get {
            return DataDic["comics_share_link_4"];
        }
    }

    public string ComicsShareLink5 {
        get {
            return DataDic["comics_share_link_5"];
        }
    }

    public string PicShareTemplate {
        get {
            return DataDic["pic_share_template"];
        }
    }

    public int TutoPay {
        get {
            int temp = 0;
            // Integer options from here on keep the same rule: 0 on unparsable text, and an
            // exception on a missing key.
            if(!int.TryParse(DataDic["tutorial_pay"], out temp))
                temp = 0;
            return temp;
        }
    }
    public float VolumnGayaM {
        get {
            float temp;
            // The volume getters use invariant-culture float parsing and give 0 for non-numeric
            // text.
            if(!float.TryParse(DataDic["volumn_gaya_m"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }
    public float VolumnGayaL {
        get {
            float temp;
            if(!float.TryParse(DataDic["volumn_gaya_l"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }
    public float VolumnCatNew {
        get {
            float temp;
            if(!float.TryParse(DataDic["volumn_cat_new"], NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                temp = 0;
            return temp;
        }
    }

    public int ReviewAppFrequency {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["review_pop_appear_per"], out temp))
                temp = 0;
            return temp;
        }
    }

    public string ReviewAppleLink {
        get {
            var url = string.Empty;
            // Guarded by ContainsKey, so a table without this row yields an empty string instead
            // of an exception.
            if(DataDic.ContainsKey("review_link_apple"))
                url = DataDic["review_link_apple"];
            return url;
        }
    }

    public string ReviewGoogleLink {
        get {
            var url = string.Empty;
            if(DataDic.ContainsKey("review_link_google"))
                url = DataDic["review_link_google"];
            return url;
        }
    }

    public int FriendShareAppearPer {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["friend_share_appear_per"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int FriendShareAppearMaxNum {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["friend_share_appear_max_num"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int PushTimeMin {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["push_time_min"], out temp))
                temp = 0;
            return temp;
        }
    }

    public int AdModileCloseAppearPer {
        get {
            // Parsed as an integer; the value is neither scaled nor range-checked here.
            int temp = 0;
            if(!int.TryParse(DataDic["ad_mobile_close_appear_per"], out temp))
                temp = 0;
            return temp;
        }
    }

    public string AdMobileCloseText_1 {
        get {
            // The ad and push text getters all check ContainsKey and fall back to an empty string.
            string textStr = string.Empty;
            if(DataDic.ContainsKey("ad_mobile_close_text_1"))
                textStr = DataDic["ad_mobile_close_text_1"];
            return textStr;
        }
    }

    public string AdMobileCloseText_2 {
        get {
            string textStr = string.Empty;
            if(DataDic.ContainsKey("ad_mobile_close_text_2"))
                textStr = DataDic["ad_mobile_close_text_2"];
            return textStr;
        }
    }

    public int AdPeople0AppearPer {
        get {
            int temp = 0;
            if(!int.TryParse(DataDic["ad_people0_appear_per"], out temp))
                temp = 0;
            return temp;
        }
    }

    public string AdPeople0Text {
        get {
            string textStr = string.Empty;
            if(DataDic.ContainsKey("ad_people0_text"))
                textStr = DataDic["ad_people0_text"];
            return textStr;
        }
    }

    public string AdPresentCheckText {
        get {
            string textStr = string.Empty;
            if(DataDic.ContainsKey("ad_present_check_text"))
                textStr = DataDic["ad_present_check_text"];
            return textStr;
        }
    }

    public string PushText {
        get {
            string textStr = string.Empty;
            if(DataDic.ContainsKey("push_text"))
                textStr = DataDic["push_text"];
            return textStr;
        }
    }
    #endregion

    public override void LoadConfig (string path)
    {
        // Clearing first matters because Dictionary.Add throws ArgumentException on a duplicate
        // key; without it, a second load would fail on the first option_name already present.
        DataDic.Clear();
        var otherStr = Singleton<ResourceManager>.I.LoadCoroutine<TextAsset>(path).text;
        // A null text is only logged; execution continues into the deserializer with it.
        if (otherStr == null)
            Debug.LogError ("otherStr is null");
        list = CsvSerialize.Deserilizer<Data> (otherStr);
        // A null list is only logged, so the loop below then throws NullReferenceException on
        // list.Count.
        if (list == null)
            Debug.LogError ("otherStr list csvserialize is null");
        // Rows are added in file order. Two rows with the same option_name make Add throw
        // ArgumentException, leaving DataDic holding only the rows before the duplicate.
        for (int i = 0; i < list.Count; i++)
            DataDic.Add (list [i].option_name, list[i].value);
    }

}
