/// <summary>
/// Gathers shared constants: a version string, ad service identifiers, string codes for goal types
/// and yes/no flags, and enums for achievement, customer, VIP and story kinds.
/// </summary>
public class Refer
{
	public const int MIN_COIN_VALUE = 10;
	
	public const string APP_VERSION       = "version:1.0,store:google";
	public const string APP_ID            = "APP_ID_PLACEHOLDER";
	public const string ZONE_ID_V4VC      = "ZONE_ID_V4VC_PLACEHOLDER";
	public const string ZONE_ID_INTERSTITIAL = "ZONE_ID_INTERSTITIAL_PLACEHOLDER";
	public const string ADFURIKUN_APP_ID = "ADFURIKUN_APP_ID_PLACEHOLDER";
	
	public class GoalType
	{
		public const string MSTYPE = "MAIN";
		public const string SBTYPE = "SUB";
		public const string NONETYPE = "NONE";
	}
	
	public class YesNo
	{
		public const string YES = "YES";
		public const string NO  = "NO";
	}
	
	public enum AchievementType
	{
		EAT_NUM     = 0,
		WORKER_NUM  = 1,
		SHOP_NUM    = 2,
		AVATAR_NUM  = 3,
		LV_NUM      = 4,
		GIFT_NUM    = 5,
		VIP_NUM     = 6,
		AD_NUM      = 7,
		MONEY_NUM   = 8,
		VIP_ID      = 9,
		GIFT_ID     = 10,
		AVATER_ID   = 11,
		STORY_ID    = 12,
		FOOD_NUM    = 13,
		/// <summary>
		/// MAX equals the number of achievement kinds before it, 14, since they run from 0 to 13.
		/// </summary>
		MAX         = 14,
	}
	
	public enum CustomerType
	{
		Normal       = 0,
		Vip          = 1,
		VipOnServe   = 2,
	}
	
	
	public enum VipType
	{
		nomal = 0,
		rare = 1,
		super_rare = 2,
	}
	
	
	public enum StoryType
	{
		MAIN_STORY = 0,
		SUB_STORY  = 1,
		/// <summary>
		/// MAX takes the next value, 2, which equals the number of story kinds.
		/// </summary>
		MAX,
	}
}
