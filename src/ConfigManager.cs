using System.Collections.Generic;

/// <summary>
/// Holds every config table of Resources/Data and the saved game settings. A plain class, not a
/// MonoBehaviour: <see cref="I"/> makes the one instance on first use, and the tables stay empty
/// until <see cref="InitConfig"/> runs.
/// </summary>
public class ConfigManager
{
    /// <summary>
    /// Values the tables do not hold.
    /// </summary>
    public static class Default
    {
        /// <summary>
        /// Ids of the normal customers; customer id 3 is drawn with the sprite customer_0003 of the
        /// Customer atlas.
        /// </summary>
        private static readonly int[] m_CustomerIds = { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// A new list on every read, so a caller that keeps it (ShopInfoAdd.customerIds) and
        /// changes it leaves the default as it was.
        /// </summary>
        public static List<int> CUSTOMER_LIST
        {
            get { return new List<int>(m_CustomerIds); }
        }
    }

    #region Table Files
    // File names under GameApplication.Path.PATH_DATA_ROOT, without the extension: "Food" is
    // Resources/Data/Food.csv.
    private const string FILE_ACHIEVEMENT = "Achievement";
    private const string FILE_AVATAR = "Avatar";
    private const string FILE_CAT_TWITTER = "CatTwitter";
    private const string FILE_FOOD = "Food";
    private const string FILE_GIFT = "Gift";
    private const string FILE_MASTER = "Master";
    private const string FILE_OTHER = "Other";
    private const string FILE_SHOP = "Shop";
    private const string FILE_SOUND = "Sound";
    private const string FILE_STORY_TEXT = "StoryText";
    private const string FILE_STROY = "Stroy";
    private const string FILE_TUTORIAL = "Tutorial";
    private const string FILE_VIP = "Vip";
    private const string FILE_WORKER = "Worker";
    #endregion

    private static ConfigManager m_Instance;

    #region Private Fields
    private AchievementDataConfig m_AchievementDataConfig = new AchievementDataConfig();
    private AvatarDataConfig m_AvatarDataConfig = new AvatarDataConfig();
    private CatTwitterDataConfig m_CatTwitterDataConfig = new CatTwitterDataConfig();
    private FoodDataConfig m_FoodDataConfig = new FoodDataConfig();
    private GiftDataConfig m_GiftDataConfig = new GiftDataConfig();
    private MasterDataConfig m_ChefDataConfig = new MasterDataConfig();
    private OtherDataConfig m_OtherDataConfig = new OtherDataConfig();
    private ShopDataConfig m_ShopDataConfig = new ShopDataConfig();
    private SoundDataConfig m_SoundDataConfig = new SoundDataConfig();
    private StoryTextDataConfig m_StoryTextDataConfig = new StoryTextDataConfig();
    private StroyDataConfig m_StroyDataConfig = new StroyDataConfig();
    private TutorialConfig m_TutoConfig = new TutorialConfig();
    private VipDataConfig m_VipDataConfig = new VipDataConfig();
    private WorkerDataConfig m_WorkerDataConfig = new WorkerDataConfig();
    private GameData m_GameData = new GameData();
    #endregion

    /// <summary>
    /// The one instance, made on first use.
    /// </summary>
    public static ConfigManager I
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ConfigManager();
            }
            return m_Instance;
        }
    }

    #region Properties
    public AchievementDataConfig AchievementDataConfig { get { return m_AchievementDataConfig; } }
    public AvatarDataConfig AvatarDataConfig { get { return m_AvatarDataConfig; } }
    public CatTwitterDataConfig CatTwitterDataConfig { get { return m_CatTwitterDataConfig; } }
    public FoodDataConfig FoodDataConfig { get { return m_FoodDataConfig; } }
    public GiftDataConfig GiftDataConfig { get { return m_GiftDataConfig; } }
    /// <summary>
    /// Chef levels, one row per level (the Master table).
    /// </summary>
    public MasterDataConfig ChefDataConfig { get { return m_ChefDataConfig; } }
    public OtherDataConfig OtherDataConfig { get { return m_OtherDataConfig; } }
    public ShopDataConfig ShopDataConfig { get { return m_ShopDataConfig; } }
    public SoundDataConfig SoundDataConfig { get { return m_SoundDataConfig; } }
    public StoryTextDataConfig StoryTextDataConfig { get { return m_StoryTextDataConfig; } }
    public StroyDataConfig StroyDataConfig { get { return m_StroyDataConfig; } }
    public TutorialConfig TutoConfig { get { return m_TutoConfig; } }
    public VipDataConfig VipDataConfig { get { return m_VipDataConfig; } }
    public WorkerDataConfig WorkerDataConfig { get { return m_WorkerDataConfig; } }
    /// <summary>
    /// The saved settings (sound volumes). Defaults until InitConfig has loaded the save.
    /// </summary>
    public GameData GameData { get { return m_GameData; } }
    #endregion

    private ConfigManager()
    {
    }

    /// <summary>
    /// Makes every table anew and loads it from its CSV, then loads the saved settings, or keeps
    /// the defaults when nothing is saved yet. A table whose file is missing throws from its
    /// LoadConfig.
    /// </summary>
    public void InitConfig()
    {
        m_AchievementDataConfig = Load(new AchievementDataConfig(), FILE_ACHIEVEMENT);
        m_AvatarDataConfig = Load(new AvatarDataConfig(), FILE_AVATAR);
        m_CatTwitterDataConfig = Load(new CatTwitterDataConfig(), FILE_CAT_TWITTER);
        m_FoodDataConfig = Load(new FoodDataConfig(), FILE_FOOD);
        m_GiftDataConfig = Load(new GiftDataConfig(), FILE_GIFT);
        m_ChefDataConfig = Load(new MasterDataConfig(), FILE_MASTER);
        m_OtherDataConfig = Load(new OtherDataConfig(), FILE_OTHER);
        m_ShopDataConfig = Load(new ShopDataConfig(), FILE_SHOP);
        m_SoundDataConfig = Load(new SoundDataConfig(), FILE_SOUND);
        m_StoryTextDataConfig = Load(new StoryTextDataConfig(), FILE_STORY_TEXT);
        m_StroyDataConfig = Load(new StroyDataConfig(), FILE_STROY);
        m_TutoConfig = Load(new TutorialConfig(), FILE_TUTORIAL);
        m_VipDataConfig = Load(new VipDataConfig(), FILE_VIP);
        m_WorkerDataConfig = Load(new WorkerDataConfig(), FILE_WORKER);

        // Load hands back a new GameData when the key is absent, so the defaults apply then.
        GameData gameData;
        SaveData.Load<GameData>(SaveData.CommonKeys.GameConfig, out gameData);
        m_GameData = (gameData != null) ? gameData : new GameData();
    }

    private static T Load<T>(T config, string fileName)
        where T : BaseDataConfig
    {
        config.LoadConfig(GameApplication.Path.PATH_DATA_ROOT + fileName);
        return config;
    }
}
