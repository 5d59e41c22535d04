/*
 * Runs the in-game restaurant scene: each fixed step it spawns customers on a timer into
 * round-robin queues, starts cooking whenever the chef and dish bar allow, releases delayed
 * cat-twitter entries and updates the chin-don badge. Cooked dishes go to the dish bar, and
 * delivering one to a customer leads to NotifyEatDish, which updates counters, may level the chef
 * up and runs a coroutine that shows at most one popup. Achievement checks are queued by the
 * Notify methods and drained one at a time by a coroutine that waits while a present, VIP visit,
 * story, chin-don cut or menu is active. A GameRecorder loaded in Awake is replayed in Open and
 * Resume, where real time away, divided by OFF_LINE_TIME_SCALE, advances cooking, fills dishes and
 * spawns customers. InitGameUI, called from Start, must have built the cookhouse before Open runs,
 * because m_Chef, m_DishBar and the pay areas all come from it; tutorial steps chain through the
 * finish callbacks built in CheckTuto.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.UI;

public class UI_InGame : IScene
{
    /// <summary>
    /// Prefix for the error logs written by CookingDish and the two dish-resume methods, so their
    /// messages can be filtered in the console.
    /// </summary>
    public const string LOG_TAG = "[UI_InGame] => ";
    /// <summary>
    /// Divisor applied to real seconds away before offline progress is simulated in Resume and
    /// SetupFromRecord: 600 seconds away counts as 120 seconds of cooking and customer arrivals.
    /// </summary>
    public const float OFF_LINE_TIME_SCALE = 5f;

    /// <summary>
    /// Top HUD block, serializable so its Text and GameObject references are assigned in the
    /// inspector and reached through the scene's m_InGameInfo field.
    /// </summary>
    [Serializable]
    public class InGameInfo
    {
        [SerializeField]
        private Text m_PlayerGold;
        [SerializeField]
        private Text m_Level;

        [SerializeField]
        private GameObject m_DishNumToLvlUpObj;
        [SerializeField]
        private Text m_DishNumToLvlUp;

        /// <summary>
        /// Rewrites every HUD text from the player model and config on each call, so callers just
        /// call it after any change to gold, level or eaten-dish counts. It also refreshes the
        /// cat-twitter badge through UI_InGame.Instance, which needs this scene to be the current
        /// one.
        /// </summary>
        public void Refresh()
        {
            // gold
            m_PlayerGold.text = GameApplication.I.Player.gold.ToString();
            // level
            m_Level.text = LocalizationManager.I.Get(LocalizationManager.Message.LEVEL, GameApplication.I.Player.chefLevel);
            // dish num to lvl up
            if (GameApplication.I.Player.IsLevelMax())
            {
                // At max level the remaining-dish counter is replaced by fixed text, and the food
                // lookup is skipped.
                m_DishNumToLvlUp.text = "LEVEL MAX!";
            }
            else
            {
                // The dish that counts towards levelling is the chef model's dishid; a missing
                // config entry shows an empty name but still shows the remaining count from
                // GetDishNumToLvlUp.
                FoodDataConfig.Data dishData = ConfigManager.I.FoodDataConfig.GetData(GameApplication.I.Player.ChefModel.dishid);
                m_DishNumToLvlUp.text = LocalizationManager.I.Get(LocalizationManager.Message.INGAME_TOP_DISH_LVLUP,
                        dishData == null ? string.Empty : dishData.name, UI_InGame.Instance.GetDishNumToLvlUp());
            }

            // Instance is the current scene cast to UI_InGame, so this line needs the in-game
            // scene to be current when Refresh runs.
            UI_InGame.Instance.m_CatTwBadge.Refresh();
        }

        /// <summary>
        /// World position of the gold text; NotifyCollectCoins tweens coins to it and the GoldIntro
        /// tutorial step converts it to a viewport point for its highlight circle.
        /// </summary>
        public Vector3 GetCoinFlyPos()
        {
            return m_PlayerGold.transform.position;
        }

        /// <summary>
        /// World position of the level text, used with GetDishNumPos by the LevelIntro tutorial
        /// step to place its circle between the two.
        /// </summary>
        public Vector3 GetLevelInfoPos()
        {
            return m_Level.transform.position;
        }

        public Vector3 GetDishNumPos()
        {
            return m_DishNumToLvlUpObj.transform.position;
        }
    }

    /// <summary>
    /// Unread-count badge on the cat-twitter button; it keeps no count of its own and recounts from
    /// the player model on every refresh.
    /// </summary>
    [Serializable]
    public class CatTwBadge
    {
        public GameObject m_Object;
        public Text m_BadgeNum;

        /// <summary>
        /// Called once from InitGameUI; it only recounts, since the badge state is derived wholly
        /// from the player data.
        /// </summary>
        public void InitUI()
        {
            Refresh();
        }

        /// <summary>
        /// Called by PushCatTwitter after a new entry is inserted; the recount picks the new unread
        /// entry up.
        /// </summary>
        public void AddNew()
        {
            Refresh();
        }

        public void Refresh()
        {
            // Counts entries whose IsRead is false by scanning the whole pushed list on each call.
            int unReadCount = GameApplication.I.Player.pushedCatTwitter.FindAll( c => c.IsRead == false).Count;
            if (unReadCount > 0)
            {
                m_BadgeNum.text = unReadCount.ToString();
                // Counts above 99 are capped in text and drawn smaller to fit: 150 unread shows
                // "99+" at size 20, 42 shows "42" at size 26, and 0 hides the badge object.
                if (unReadCount > 99)
                {
                    m_BadgeNum.text = "99+";
                    m_BadgeNum.fontSize = 20; 
                }
                else
                {
                    m_BadgeNum.fontSize = 26; 
                }
                m_Object.SetActive(true);
            }
            else
            {
                m_Object.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resolves to the scene manager's current scene cast with as, so it is null whenever another
    /// scene type is current; the nested HUD classes and several callbacks rely on it.
    /// </summary>
    public static UI_InGame Instance
    {
        get
        {
            return SceneManager.I.CurrScene as UI_InGame;
        }
    }

    /// <summary>
    /// Created and loaded in InitGameData; SetupFromRecord, Resume, the dish-resume methods and
    /// DelayPushTwitter all read its RecordInfo, so it must exist before Open.
    /// </summary>
    private GameRecorder m_Recorder;
    public GameRecorder Recorder
    {
        get { return m_Recorder; }
        set { m_Recorder = value;}
    }

    /// <summary>
    /// Chef model for the current level, read fresh each time so level changes are picked up
    /// without caching.
    /// </summary>
    private MasterDataConfig.Data ChefModel
    {
        get
        {
            return GameApplication.I.Player.ChefModel;
        }
    }
    /// <summary>
    /// Sums the customers held in the normal queues; VIP customers spawned under the VIP anchor
    /// have no queue here and are not part of this count.
    /// </summary>
    public int NumCurrCustomer
    {
        get
        {
            int count = 0;
            foreach (UI_CustomerQueue queue in this.m_CtmQueues)
            {
                count += queue.GetCustomerCount();
            }
            return count;
        }
    }
    /// <summary>
    /// Dishes currently on the dish bar, compared against DishStockNum by CanCook.
    /// </summary>
    private int m_NumDish
    {
        get
        {
            return m_DishBar.CurrDishCount;
        }
    }
    /// <summary>
    /// Returns the recorder's own list, so CheckPushTwitter's removals change the recorded data
    /// directly.
    /// </summary>
    private List<GameRecorder.RecordedCatTwitterInfo> DelayPushTwitter
    {
        get
        {
            return Recorder.RecordInfo.ctInfo;
        }
    }
    /// <summary>
    /// Loaded in SetupInGameData; when the saved entry cannot be loaded, its spawn interval and
    /// customer id list are filled with defaults.
    /// </summary>
    private ShopInfoAdd m_ShopInfoAdd;
    private int m_NumDishInServing = 0;
    /// <summary>
    /// Seconds accumulated towards the next timed customer spawn in FixedUpdate; reset whenever
    /// spawning is blocked.
    /// </summary>
    private float m_TimeLastSpawnCtm = 0f;
    /// <summary>
    /// Dish ids the chef can cook at the current level plus the dress dish, rebuilt by
    /// SetupInGameData; RandomCookingDish picks from a filtered copy.
    /// </summary>
    private List<int> m_DishList = new List<int>();

    /// <summary>
    /// One pending achievement check: its type, and for the id-based types the id to compare; -1
    /// when the type compares player counters instead.
    /// </summary>
    private class AchievementData
    {
        public Refer.AchievementType type;
        public int value;
    }
    /// <summary>
    /// FIFO of checks drained by StartAchievementProcessor, one entry per processor turn.
    /// </summary>
    private List<AchievementData> m_AchievementQueue = new List<AchievementData>();
    /// <summary>
    /// Checks held back by UnLockAchievement until achievement 7 is owned; they are re-queued when
    /// 7 is unlocked.
    /// </summary>
    private List<AchievementData> m_LimitedAchievementQueue = new List<AchievementData>();

    /// <summary>
    /// Hands out m_DishList itself rather than a copy, so a caller that changes it changes what the
    /// chef can cook until the next SetupInGameData.
    /// </summary>
    public List<int> AvailableDishList
    {
        get
        {
            return m_DishList;
        }
    }

    /// <summary>
    /// Reset to 0 each time StartCookingDish begins a dish.
    /// </summary>
    public float SpeedAdd { get; set; }

    /// <summary>
    /// Order matters: the dish list and shop info are set up first, then the recorder is created
    /// and its saved record loaded so Open can replay it through SetupFromRecord.
    /// </summary>
    private void InitGameData()
    {
        SetupInGameData();
        Recorder = new GameRecorder();
        Recorder.LoadRecord();

        // Seeds Unity's random generator from the millisecond part of the current time, which
        // gives one of 1000 possible seeds.
        UnityEngine.Random.seed = DateTime.Now.Millisecond;

        // A new session starts its customer timer from zero.
        m_TimeLastSpawnCtm = 0;
    }

    /// <summary>
    /// Refreshes the player's derived play info, loads shop settings and rebuilds the cookable dish
    /// list; it is called again on chef level up and on dress change so the list follows the new
    /// chef model and dress.
    /// </summary>
    private void SetupInGameData()
    {
        GameApplication.I.Player.RefreshPlayInfo();
        // On a failed load the struct keeps whatever Load wrote into it, and only the spawn
        // interval (5 seconds) and the customer id list are set here from defaults.
        if (!SaveData.Load(SaveData.CommonKeys.ShopInfoAdd, out m_ShopInfoAdd))
        {
            m_ShopInfoAdd.ctmSpawnInterval = 5f;
            m_ShopInfoAdd.customerIds = ConfigManager.Default.CUSTOMER_LIST;
        }
            
        // Clearing first keeps repeated calls from stacking duplicate ids; of the four make slots
        // only ids above zero are added.
        m_DishList.Clear();
        // output average speed based capcity
        if (ChefModel.makeid1 > 0)
        {
            m_DishList.Add(ChefModel.makeid1);
        }
        if (ChefModel.makeid2 > 0)
        {
            m_DishList.Add(ChefModel.makeid2);
        }
        if (ChefModel.makeid3 > 0)
        {
            m_DishList.Add(ChefModel.makeid3);
        }
        if (ChefModel.makeid4 > 0)
        {
            m_DishList.Add(ChefModel.makeid4);
        }
        // The dress dish is added once here when the dress has a positive dish id;
        // RandomCookingDish adds it twice more when it draws.
        if (GameApplication.I.Player.ChefDressModel != null && GameApplication.I.Player.ChefDressModel.dish_id > 0)
        {
            m_DishList.Add(GameApplication.I.Player.ChefDressModel.dish_id);
        }
    }

    /// <summary>
    /// Picks a customer id uniformly from the shop's customer list and spawns it in the next
    /// round-robin queue; Random.Range with int bounds excludes the upper bound, so the index is
    /// always a valid list index unless the list is empty.
    /// </summary>
    private UI_Customer SpawnCustomer(int callDishFlag = 00)
    {
        int index = UnityEngine.Random.Range(0, m_ShopInfoAdd.customerIds.Count);
        return SpawnCustomer(m_ShopInfoAdd.customerIds[index], callDishFlag);
    }

    /// <summary>
    /// Draws a random dish, looks up its food data and starts the chef on it at the player's
    /// cooking speed; CookingDish logs and returns if the food data is missing.
    /// </summary>
    public void StartCookingDish()
    {
        SpeedAdd = 0f;
        FoodDataConfig.Data food = ConfigManager.I.FoodDataConfig.GetData(RandomCookingDish());
        float cookspd = GameApplication.I.Player.CookingSpeed;
        CookingDish(food, cookspd);
    }

    /// <summary>
    /// Builds a weighted draw list: GetAvailableDishList returns a new list, so the two extra dress
    /// entries added below never reach m_DishList.
    /// </summary>
    public int RandomCookingDish()
    {
        List<int> availableDishList = GetAvailableDishList();
        // 衣装のメニューを追加
        if (GameApplication.I.Player.chefDressId > -1 && GameApplication.I.Player.ChefDressModel != null)
        {
            // Adding the dress dish twice on top of its entry in m_DishList weights it: with chef
            // dishes A and B and dress dish D the list is A, B, D, D, D, so D is drawn 3 times in
            // 5.
            availableDishList.Add(GameApplication.I.Player.ChefDressModel.dish_id);
            availableDishList.Add(GameApplication.I.Player.ChefDressModel.dish_id);
        }

        // An empty list would make Range return 0 and the indexer throw, so at least one cookable
        // dish is expected.
        int randomIndex = UnityEngine.Random.Range(0, availableDishList.Count);
        return availableDishList[randomIndex];
    }

    /// <summary>
    /// Drives the scene at the fixed timestep; Unity stops calling FixedUpdate while Time.timeScale
    /// is 0, so PauseGame halts spawning, cooking and these checks.
    /// </summary>
    void FixedUpdate()
    {
        // Cleared while the cookhouse is being rebuilt, so nothing spawns or cooks against a
        // half-replaced cookhouse.
        if (!m_IsAvailable)
        {
            return;
        }

        // Timed spawning needs room under CustomMaxNum, no VIP mode and a finished tutorial;
        // otherwise the timer is held at zero.
        if (this.NumCurrCustomer < GameApplication.I.Player.CustomMaxNum && !m_IsEnterVipMode && Tutorial.IsTutorialFinished())
        {
            m_TimeLastSpawnCtm += Time.fixedDeltaTime;
            // Strict greater-than: with an interval of 3 seconds and a 0.02-second step, the spawn
            // happens on the first step where the total passes 3.
            if (m_TimeLastSpawnCtm > ConfigManager.I.OtherDataConfig.CustomerVisiteSpd)
            {
                // Subtracting the interval instead of zeroing keeps the overshoot, so spawns stay
                // on the interval rather than drifting later each time.
                m_TimeLastSpawnCtm -= ConfigManager.I.OtherDataConfig.CustomerVisiteSpd;
                this.SpawnCustomer();
            }
        }
        else
        {
            // Zeroing here means that once room frees up, the next customer still waits a full
            // interval.
            m_TimeLastSpawnCtm = 0f;
        }

        // Checked every step, so a new dish starts as soon as the bar has room and the chef is
        // free.
        if (CanCook())
        {
            this.StartCookingDish();
        }

        // Releases delayed cat-twitter entries whose wall-clock delay has passed.
        CheckPushTwitter();

        // Recomputes the chin-don badge every step from the saved last-purchase time and ad
        // readiness.
        CheckChinDonTime();
    }

    /// <summary>
    /// Returns a new list holding only positive ids, so callers may add to it freely.
    /// </summary>
    private List<int> GetAvailableDishList()
    {
        return m_DishList.FindAll((id) => { return id > 0; } );
    }

    /// <summary>
    /// Maps a position among the positive ids to the id itself, skipping non-positive slots: for
    /// m_DishList 3, 0, 5 an index of 1 returns 5, and any index past the last positive id returns
    /// -1.
    /// </summary>
    private int GetAvailableDishId(int index)
    {
        int count = 0;
        foreach (int id in m_DishList)
        {
            if (id <= 0)
            {
                continue;
            }

            if ((index == count))
            {
                return id;
            }
            count++;
        }

        return -1;
    }

    /// <summary>
    /// Remaining level dishes: the chef model's next threshold minus the count eaten towards it;
    /// ProcessEatDish treats any value of 0 or below as a level-up.
    /// </summary>
    public int GetDishNumToLvlUp()
    {
        return ChefModel.next - GameApplication.I.Player.dishNumLvlUp;
    }

    /// <summary>
    /// Cookhouse id the current cookhouse prefab was built for; CheckAndRebuildCookhouse compares
    /// it with GetCookHouseId to detect a change.
    /// </summary>
    private int m_CookhouseId;
    /// <summary>
    /// The cookhouse id is the player's dish stock count, so more dish slots mean a different
    /// cookhouse prefab.
    /// </summary>
    int GetCookHouseId()
    {
        return GameApplication.I.Player.DishStockNum;
    }

    /// <summary>
    /// Groups cookhouse ids into background ids: 1-2 give 1, 3-4 give 2, 5-7 give 3, 8-10 give 4,
    /// and any other id falls back to 1; a stock of 6, for example, loads background 03.
    /// </summary>
    int GetCookhouseBgId()
    {
        int cookhouseId = GetCookHouseId();
        switch (cookhouseId)
        {
            case 1:
            case 2:
                return 1;
            case 3:
            case 4:
                return 2;
            case 5:
            case 6:
            case 7:
                return 3;
            case 8:
            case 9:
            case 10:
                return 4;
        }

        return 1;
    }

    /// <summary>
    /// Only enqueues; the check runs later on the achievement processor, after the blocking popups
    /// and modes have cleared.
    /// </summary>
    private void CheckAchievemt(Refer.AchievementType type, int value = -1)
    {
        AchievementData newData = new AchievementData();
        newData.type = type;
        newData.value = value;

        PushToAchvCheckQueue(newData);
    }

    /// <summary>
    /// Stores a check that UnLockAchievement refused because achievement 7 is not owned yet.
    /// </summary>
    private void DelayCheckLimitedAchievement(Refer.AchievementType type, int value = -1)
    {
        AchievementData newData = new AchievementData();
        newData.type = type;
        newData.value = value;

        m_LimitedAchievementQueue.Add(newData);
    }

    private void PushToAchvCheckQueue(AchievementData data)
    {
        m_AchievementQueue.Add(data);
    }

    /// <summary>
    /// Stopping every coroutine first keeps a re-enable from starting a second processor; it also
    /// cancels any ProcessEatDish still waiting.
    /// </summary>
    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(StartAchievementProcessor());
    }

    /// <summary>
    /// Stopping coroutines here ends the achievement processor and any pending eat-dish popup chain
    /// while the scene is disabled.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Endless loop that handles at most one queued check per turn, in FIFO order, and then waits
    /// three end-of-frame yields; any active blocker skips the turn without consuming the queue.
    /// </summary>
    IEnumerator StartAchievementProcessor()
    {
        while (true)
        {
            bool canProcessorAchv = true;
            if (m_IsInPresentMode)
            {
                canProcessorAchv = false;
            }
            if (m_IsEnterVipMode)
            {
                canProcessorAchv = false;
            }
            if (m_IsViewStory)
            {
                canProcessorAchv = false;
            }
            if (m_AchievementQueue.Count <= 0)
            {
                canProcessorAchv = false;
            }
            if (m_ChinDonCut.gameObject.activeSelf)
            {
                canProcessorAchv = false;
            }
            // An active menu object also blocks processing, so achievement dialogs never open over
            // the menu.
            if ((GameApplication.I.Menu.gameObject.activeSelf && GameApplication.I.Menu.gameObject.activeSelf))
            {
                // 购物菜单和Goal菜单必须要先关闭
                canProcessorAchv = false;
            }

            if (canProcessorAchv)
            {
                // Reads the head, evaluates it, then removes it; checks that the evaluation
                // enqueues go to the tail, so RemoveAt(0) still removes the entry just handled.
                AchievementData achvData = m_AchievementQueue[0];
                CheckAchievemtImmediately(achvData.type, achvData.value);
                m_AchievementQueue.RemoveAt(0);
            }

            // End-of-frame waits are not scaled by Time.timeScale, so the loop keeps polling while
            // the game is paused.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Evaluates one check: candidates are config achievements whose keyword equals the type's enum
    /// name and which the player does not own, taken in config order, and at most one of them is
    /// unlocked per call.
    /// </summary>
    private void CheckAchievemtImmediately(Refer.AchievementType type, int value)
    {        
        List<AchievementDataConfig.Data> achvList = ConfigManager.I.AchievementDataConfig.list.FindAll((achievement) =>
        {
            return (achievement.keyword.Equals(type.ToString())) && (!(GameApplication.I.Player.achievements.Contains(achievement.id)));
        });

        AchievementDataConfig.Data unlockAchievement = null;

        // Count types compare a player counter with the threshold using greater-or-equal, FOOD_NUM
        // compares the current main dish id for equality, and the _ID types compare the value
        // passed in with the achievement's value.
        foreach (AchievementDataConfig.Data achievement in achvList)
        {
            switch (type)
            {
                case Refer.AchievementType.EAT_NUM:
                    if (GameApplication.I.Player.totalEatDishNum >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.WORKER_NUM:
                    if (GameApplication.I.Player.hiredLaborer.Count >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.SHOP_NUM:
                    if (GameApplication.I.Player.unlockedShops.FindAll((s) => { return (s.isOwned == true); }).Count >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.AVATAR_NUM:
                    if (GameApplication.I.Player.ownedDress.Count >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.LV_NUM:
                    if (GameApplication.I.Player.chefLevel >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.GIFT_NUM:
                    if (GameApplication.I.Player.acceptVipGoods.Count >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.VIP_NUM:
                    if (GameApplication.I.Player.unlockedVips.Count >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.AD_NUM:
                    if (GameApplication.I.Player.toalChindonNum >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.MONEY_NUM:
                    if (GameApplication.I.Player.totalGainGold >= achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.FOOD_NUM:
                    if (GameApplication.I.Player.GetCurrMainDishId() == achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.VIP_ID:
                    if (value == achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.AVATER_ID:
                    if (value == achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.GIFT_ID:
                    if (value == achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                case Refer.AchievementType.STORY_ID:
                    if (value == achievement.value)
                    {
                        unlockAchievement = achievement;
                    }
                    break;
                default:
                    Debug.LogError("UnSupport Achievement!");
                    break;
            }

            // Stops at the first match, so when several thresholds are met only the earliest in
            // config order is unlocked on this pass.
            if (unlockAchievement != null)
            {
                break;
            }
        }

        // A LV_NUM check always shows the level-up dialog, even when no achievement matched; the
        // unlock itself waits until the OK button is pressed.
        if (type == Refer.AchievementType.LV_NUM)
        {
            UI_CommonImageDialog levelupDialog = UI_CommonImageDialog.CreateImageDialog(UI_CommonDialog.Type.OK);
            levelupDialog.SetImage(ResourceManager.I.GetAtlasSprite("Chef", "chef_happy"), Vector3.one * 0.6f)
                    .SetContent(LocalizationManager.I.Get(LocalizationManager.Message.DIALOG_CHEF_LVLUP_HINT))
                    .SetButtonOKText(LocalizationManager.I.Get(LocalizationManager.Message.DIALOG_CHEF_LVLUP_BTN))
                    .SetButtonListener((ret) =>
                    {
                        // On OK the game resumes, the menu opens on the food view, the matched
                        // achievement (if any) is unlocked and a FOOD_NUM check is queued.
                        ContinueGame();
                        ShowMainMenu();
                        GameApplication.I.Menu.OpenFoodImmediately(true);

                        if (unlockAchievement != null)
                        {
                            UnLockAchievement(unlockAchievement, type, value);
                        }
                        NotifyFood();
                    })
                    .Open(() =>
                    {
                        Debug.Log("Pause When Level Up");
                        // Pausing runs when the dialog opens, so the game stays frozen until the
                        // player presses OK.
                        PauseGame();
                    });
        }
        else if (type == Refer.AchievementType.AD_NUM)
        {
            if (unlockAchievement != null)
            {
                UnLockAchievement(unlockAchievement, type, value);

                if (achvList.Contains(unlockAchievement))
                {
                    achvList.Remove(unlockAchievement);
                }
                
                // The recheck runs over the local candidate list with the unlocked entry taken
                // out, so it only finds thresholds still to be unlocked.
                AchievementDataConfig.Data tmpAchvRet = achvList.Find((data) => { return GameApplication.I.Player.toalChindonNum >= data.value;});
                if (tmpAchvRet != null)
                {
                    CheckAchievemt(type, value);
                }
            }
        }
        else if (type == Refer.AchievementType.AVATAR_NUM)
        {
            if (unlockAchievement != null)
            {
                UnLockAchievement(unlockAchievement, type, value);

                if (achvList.Contains(unlockAchievement))
                {
                    achvList.Remove(unlockAchievement);
                }
                
                AchievementDataConfig.Data tmpAchvRet = achvList.Find((data) => { return GameApplication.I.Player.ownedDress.Count >= data.value;});
                if (tmpAchvRet != null)
                {
                    CheckAchievemt(type, value);
                }
            }
        }
        else if (type == Refer.AchievementType.WORKER_NUM)
        {
            if (unlockAchievement != null)
            {
                UnLockAchievement(unlockAchievement, type, value);

                if (achvList.Contains(unlockAchievement))
                {
                    achvList.Remove(unlockAchievement);
                }

                AchievementDataConfig.Data tmpAchvRet = achvList.Find((data) => { return GameApplication.I.Player.hiredLaborer.Count >= data.value;});
                if (tmpAchvRet != null)
                {
                    CheckAchievemt(type, value);
                }
            }
        }
        else
        {
            if (unlockAchievement != null)
            {
                UnLockAchievement(unlockAchievement, type, value);
            }
        }
    }

    /// <summary>
    /// Applies one unlock: marks it owned, schedules its cat-twitter entry, advances the story
    /// indices, saves, and opens the goal view for story unlocks. Main-story unlocks with ids above
    /// 7 are refused until 7 is owned.
    /// </summary>
    private void UnLockAchievement(AchievementDataConfig.Data achievement, Refer.AchievementType type, int value)
    {
        if (achievement == null)
        {
            return;
        }

        if (achievement.type.Equals(Refer.GoalType.MSTYPE) && achievement.unlock_story.Equals(Refer.YesNo.YES))
        {
            // For example, a main-story story-unlocking achievement with id 9 arriving while 7 is
            // not owned is stored and the method returns before it is marked owned.
            if (achievement.id > 7 && !GameApplication.I.Player.achievements.Contains(7))
            {
                DelayCheckLimitedAchievement(type, value);
                return;
            }

            // When 7 itself unlocks, each stored check is re-queued; they run on later processor
            // turns, after 7 has been added below, so they now pass the gate.
            if (achievement.id == 7 && m_LimitedAchievementQueue.Count > 0)
            {
                foreach (AchievementData achData in m_LimitedAchievementQueue)
                {
                    CheckAchievemt(achData.type, achData.value);
                }
            }
        }

        if (achievement.unlock_story == Refer.YesNo.YES)
        {
            SoundManager.I.PlaySound(SoundManager.SE.UNLOCK_ACHIEVEMENT);
        }

        // Once added, the candidate filter in CheckAchievemtImmediately excludes this id on every
        // later check.
        GameApplication.I.Player.achievements.Add(achievement.id);

        if (achievement.catw_id != 0)
        {
            // The linked cat-twitter entry is pushed two seconds later through DelayCall, using
            // the key "PushCatTwitter".
            DelayCall.I.Add("PushCatTwitter", () => { PushCatTwitter(achievement.catw_id); }, 2f);
        }

        bool isSubTo = false;
        if (achievement.type.Equals(Refer.GoalType.MSTYPE) && achievement.unlock_story.Equals(Refer.YesNo.YES))
        {
            // Main-story and sub-story unlocks move their own unlock index forward by one each.
            GameApplication.I.Player.unLockMainStoryIndex++;
            isSubTo = false;
        }
        else if (achievement.type.Equals(Refer.GoalType.SBTYPE) && achievement.unlock_story.Equals(Refer.YesNo.YES))
        {
            GameApplication.I.Player.unLockSubStoryIndex++;
            isSubTo = true;
        }

        // Saves before any menu change, so the unlock and the index increments persist even if the
        // following UI steps are interrupted.
        GameApplication.I.DumpGameData();

        // Story-unlocking achievements open the goal view; if the menu is already showing it is
        // closed first and reopened in the close callback.
        if (Refer.YesNo.YES.Equals(achievement.unlock_story))
        {
            if (GameApplication.I.Menu.IsShowing)
            {
                CloseMainMenu(() =>
                {
                    ShowMainMenu();
                    GameApplication.I.Menu.OpenGoal(true, null);
                });
            }
            else
            {
                // これをやるのは、チュートリアルが終わって、メニューが閉じたことがわかってるから
                ShowMainMenu();
                GameApplication.I.Menu.OpenGoal(true, null);
            }
        }
    }

    /// <summary>
    /// Adds one cat-twitter entry to the front of the player's list as not read, ignoring ids
    /// missing from config and ids already pushed, then updates the badge and schedules the related
    /// entries.
    /// </summary>
    public void PushCatTwitter(int id)
    {
        CatTwitterDataConfig.Data ctwData = ConfigManager.I.CatTwitterDataConfig.GetData(id);
        if (ctwData == null)
        {
            return;
        }

        // Duplicate pushes are dropped by id, so the delayed and achievement paths can both ask
        // for the same entry safely.
        if (GameApplication.I.Player.pushedCatTwitter.Find(c => c.id == id) != null)
        {
            Debug.Log("alreay pushed this cat twitter(" + id + ")");
            return;
        }

        PlayerModel.CatTwitter ctw = new PlayerModel.CatTwitter();
        ctw.id = id;
        ctw.state = (int)PlayerModel.CatTwitter.STATE.NOT_READ;
        GameApplication.I.Player.pushedCatTwitter.Insert(0, ctw);
        m_CatTwBadge.AddNew();

        if (ctwData.ralation_id.Count > 0)
        {
            // 発火する
            int i = 1;
            // Related entries are staggered by whole multiples of the configured delay: with a
            // delay of 60 and related ids 12 and 13, 12 is due after 60 seconds and 13 after 120
            // seconds.
            foreach (int ralationId in ctwData.ralation_id)
            {
                Recorder.RecordeDelayPushTwitter(ralationId, ConfigManager.I.OtherDataConfig.CatTwitterDelayTime * i++);
            }
        }

        SoundManager.I.PlaySound(SoundManager.SE.NEW_NECOTA);
    }

    /// <summary>
    /// Called each fixed step; compares wall-clock time since each record's start time with its
    /// delay and pushes the entries that are due.
    /// </summary>
    public void CheckPushTwitter()
    {
        if (DelayPushTwitter.Count <= 0)
        {
            return;
        }

        List<GameRecorder.RecordedCatTwitterInfo> recordsWillRmv = new List<GameRecorder.RecordedCatTwitterInfo>();
        for (int i = 0; i < DelayPushTwitter.Count; i++)
        {
            GameRecorder.RecordedCatTwitterInfo record = DelayPushTwitter[i];
            // Records with a non-positive id are skipped but left in the list.
            if (record.ctId <= 0)
            {
                continue;
            }

            // Convert.ToDateTime parses with the current culture and throws FormatException if the
            // stored start time cannot be parsed.
            DateTime preDate = Convert.ToDateTime(record.startTime);
            TimeSpan span = DateTime.Now - preDate;
            if (span.TotalSeconds >= record.delayTime)
            {
                PushCatTwitter(record.ctId);
                recordsWillRmv.Add(record);
            }
        }
        if (recordsWillRmv.Count > 0)
        {
            // Removal happens after the loop so list indices stay valid while it is being walked.
            recordsWillRmv.ForEach( item => { DelayPushTwitter.Remove(item); });
        }

        recordsWillRmv.Clear();
    }

    /// <summary>
    /// Freezes scaled time; FixedUpdate stops, which halts spawning and cooking until ContinueGame
    /// sets the scale back to 1.
    /// </summary>
    public void PauseGame()
    {
        Debug.LogWarning("PauseGame");
        Time.timeScale = 0;
    }

    public void ContinueGame()
    {
        Debug.LogWarning("ContinueGame");
        Time.timeScale = 1;
    }

    /// <summary>
    /// Chin-don button, used by the ChinDon tutorial step to place its circle.
    /// </summary>
    [SerializeField]
    private GameObject m_BtnChinDon;
    /// <summary>
    /// Badge shown on the chin-don button when it can be used.
    /// </summary>
    [SerializeField]
    private GameObject m_ChinDonBadge;
    /// <summary>
    /// The badge is shown only when the cooldown has passed (or there was never a purchase) and a
    /// reward movie is ready; ChinDonAdCD is in hours, so a value of 4 needs 14400 seconds since
    /// the last purchase.
    /// </summary>
    private void CheckChinDonTime()
    {
        bool canAccessChinDon = false;
        if (SaveData.HasSaveKey(SaveData.CommonKeys.LastBuyAdTime))
        {
            DateTime chinDonTime = Utils.ParseTime(SaveData.GetString(SaveData.CommonKeys.LastBuyAdTime));
            TimeSpan span = DateTime.Now - chinDonTime;
            if (span.TotalSeconds >= ConfigManager.I.OtherDataConfig.ChinDonAdCD * 3600f)
            {
                canAccessChinDon = true;
            }
        }
        else
        {
            canAccessChinDon = true;
        }

        // Looks the ad utility up by object name on every call; if no such object or component
        // exists the result is null.
        AdfurikunMovieRewardUtility mvRewardUtility = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
        // A missing utility or an unprepared movie hides the badge even when the cooldown has
        // passed.
        if ((mvRewardUtility == null) || (!mvRewardUtility.isPreparedMovieReward("YOUR_ADFURIKUN_APP_ID")))
        {
            canAccessChinDon = false;
        }

        m_ChinDonBadge.SetActive(canAccessChinDon);
    }

    [SerializeField]
    private InGameInfo m_InGameInfo;
    public InGameInfo GameInfo
    {
        get { return m_InGameInfo; }
    }

    [SerializeField]
    private UI_InGameStory m_InGameStory;
    /// <summary>
    /// Parent for the cookhouse prefab; its CanvasGroup is faded during a cookhouse rebuild.
    /// </summary>
    [SerializeField]
    private RectTransform m_AnchorCookhouse;

    /// <summary>
    /// Customer queues filled round-robin by index; spawning takes the index modulo their count, so
    /// at least one must be assigned, and the After_MenuIntro2 tutorial step uses index 1.
    /// </summary>
    [SerializeField]
    private List<UI_CustomerQueue> m_CtmQueues;

    [SerializeField]
    private UI_Present m_InGamePresent;
    [SerializeField]
    private UI_InGameVipController m_InGameVip;

    /// <summary>
    /// Full-screen chin-don cut; while it is active, achievement processing waits.
    /// </summary>
    [SerializeField]
    private GameObject m_ChinDonCut;
    [SerializeField]
    private GameObject m_BtnMenu;
    [SerializeField]
    private RectTransform m_AnchorTop;
    /// <summary>
    /// VIP queue anchor, moved down for cookhouse ids 6 and up.
    /// </summary>
    [SerializeField]
    private RectTransform m_AnchorQueueVip;
    /// <summary>
    /// Forwards to the current cookhouse's chef, so after a rebuild it resolves to the new one.
    /// </summary>
    private UI_Chef m_Chef
    {
        get { return m_Cookhouse.m_Chef; }
    }

    private UI_DishBar m_DishBar
    {
        get { return m_Cookhouse.m_DishBar; }
    }

    /// <summary>
    /// Instantiated by InitCookhouse; m_Chef, m_DishBar and the pay areas are all reached through
    /// it.
    /// </summary>
    private UI_Cookhouse m_Cookhouse;

    private List<UI_Laborer> m_Laborers = new List<UI_Laborer>();

    /// <summary>
    /// Queue that receives the next round-robin customer; restored by SetupFromRecord from the last
    /// replayed customer.
    /// </summary>
    private int m_IndexCurrQueue = 0;

    private UI_ReviewApp m_ReviewAppPop;
    private UI_ShareToFriend m_ShareToFriendPop;
    private UI_PRPop m_AdWhenNoCustomer;
    private UI_AdModileClose m_AdWhenMenuClosed;
    /// <summary>
    /// Set while the present popup is open; blocks cooking, achievements and the review popup.
    /// </summary>
    private bool m_IsInPresentMode = false;
    /// <summary>
    /// Set while a story is shown; blocks cooking, achievements and offline resume.
    /// </summary>
    private bool m_IsViewStory = false;
    /// <summary>
    /// Set by the VIP controller's start callback and cleared by its end callback; blocks timed
    /// spawning and most popups.
    /// </summary>
    private bool m_IsEnterVipMode = false;

    [SerializeField]
    private CatTwBadge m_CatTwBadge;

    [SerializeField]
    private Image m_GameBg;

    /// <summary>
    /// Becomes true at the end of Open; Resume does nothing before that.
    /// </summary>
    private bool m_HasSetup = false;

    /// <summary>
    /// Anchored positions for hired laborers, indexed by laborer id minus 1, so ids 1 to 5 are the
    /// valid range.
    /// </summary>
    private Vector3[] m_LaborerPosTable = new Vector3[]{
        new Vector3(69, -125, 0), 
        new Vector3(210, -125, 0),
        new Vector3(345, -125, 0),
        new Vector3(442, -125, 0),
        new Vector3(563, -125, 0)};

    /// <summary>
    /// Loads game data and the recorder before any UI is built.
    /// </summary>
    void Awake()
    {
        InitGameData();
    }

    /// <summary>
    /// Builds the cookhouse and laborers, which Open needs.
    /// </summary>
    void Start()
    {
        InitGameUI();
    }

    /// <summary>
    /// Opens chef, dish bar, queues and VIP controller on the current cookhouse, replays the saved
    /// record, restarts recording, refreshes the HUD and resumes the tutorial, in that order.
    /// </summary>
    public override void Open()
    {
        base.Open();

        SoundManager.I.PlaySound(SoundManager.BGM.INGAME);

        // Mode flags are reset so a reopened scene does not inherit a present, story or VIP block.
        m_IsEnterVipMode = false;
        m_IsInPresentMode = false;
        m_IsViewStory = false;
        m_Chef.Open(GameApplication.I.Player.chefLevel, m_Laborers);
        m_DishBar.Open(GameApplication.I.Player.DishStockNum);
        for (int i = 0; i < m_CtmQueues.Count; i++)
        {
            // Each queue is tied to the pay area with its own index, where its customers' coins
            // land.
            m_CtmQueues[i].Open(i, m_Cookhouse.m_PayArea[Mathf.Clamp(i, 0, m_Cookhouse.m_PayArea.Length)]);
        }
        // The VIP controller's start and end callbacks toggle VIP mode and switch between the
        // fever and normal BGM.
        m_InGameVip.Setup(m_Cookhouse.m_PayArea[0],
            () =>
            {
                m_IsEnterVipMode = true;
                SoundManager.I.PlaySound(SoundManager.BGM.FEVER);
            },
            () =>
            {
                m_IsEnterVipMode = false;
                SoundManager.I.PlaySound(SoundManager.BGM.INGAME);
            });

        GameApplication.I.ShowAdvertiseComponent();

        // Replays the saved record, which stops and restarts recording itself; recording is
        // started again here afterwards.
        SetupFromRecord();
        Recorder.StartRecord();

        m_InGameInfo.Refresh();
        m_HasSetup = true;

        // Run last so the tutorial can point at UI that now exists.
        CheckTutoProcess();
    }

    /// <summary>
    /// Catch-up when the app comes back: it skips during the tutorial, before Open finishes, and
    /// while a present or story is shown, and otherwise simulates the scaled time away.
    /// </summary>
    public void Resume()
    {
        if (Singleton<GameApplication>.I.InTuto)
        {
            return;
        }

        if (!m_HasSetup)
        {
            return;
        }

        Debug.LogWarning("Resume Game: " + Recorder.RecordInfo.recordDate);

        if (m_IsInPresentMode)
        {
            return;
        }

        if (m_IsViewStory)
        {
            return;
        }

        // An empty record date means no time away, so the offline time comes out as zero.
        DateTime lastVisitTime = string.IsNullOrEmpty(Recorder.RecordInfo.recordDate) ? DateTime.Now : Convert.ToDateTime(Recorder.RecordInfo.recordDate);
        TimeSpan offlineTimeSpan = DateTime.Now - lastVisitTime;
        // For example, 600 real seconds away give 120 simulated seconds.
        float offlineTime = (float)offlineTimeSpan.TotalSeconds / OFF_LINE_TIME_SCALE;
        SpawnCustomerByOfflineTime(offlineTime);
        // needAwake is false here, so extra dishes are filled only if a dish was already cooking.
        ResumeDishAd(offlineTime, false);

        ResumeVip();
    }

    public void Pause()
    {
    }

    /// <summary>
    /// Rebuilds customers, dishes and coins from the saved record and then simulates the scaled
    /// time away; with no record it returns at once.
    /// </summary>
    public void SetupFromRecord()
    {
        if (!Recorder.HasRecord())
        {
            Debug.LogWarning("Has no game record, uncessary to resume");
            return;
        }

        DateTime lastVisitTime = Utils.ParseTime(Recorder.RecordInfo.recordDate);
        TimeSpan offlineTimeSpan = DateTime.Now - lastVisitTime;

        Recorder.StopRecord();

        // Sorting by position in queue means customers are pushed back into each queue in their
        // recorded order.
        Recorder.RecordInfo.customInfo.Sort(delegate(GameRecorder.RecordedCustomerInfo x, GameRecorder.RecordedCustomerInfo y)
            {
                if (x.inQueueIndex > y.inQueueIndex)
                {
                    return 1;
                }
                else if (x.inQueueIndex < y.inQueueIndex)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });

        // Walks a copy because records that no longer fit under CustomMaxNum are removed from the
        // original list during the loop.
        foreach (GameRecorder.RecordedCustomerInfo ctmInfo in new List<GameRecorder.RecordedCustomerInfo>(Recorder.RecordInfo.customInfo))
        {
            if (this.NumCurrCustomer >= GameApplication.I.Player.CustomMaxNum)
            {
                Recorder.RecordInfo.customInfo.Remove(ctmInfo);
            }
            else
            {
                // Restores each customer into its recorded queue with its recorded dish calls and
                // queue position.
                UI_Customer ctm = SpawnCustomer(ctmInfo.ctmId, ctmInfo.ctmQueueIndex, 0);
                ctm.CallDishs = ctmInfo.callDishIds;
                ctm.InQueueIndex = ctmInfo.inQueueIndex;
                m_IndexCurrQueue = ctmInfo.ctmQueueIndex;
            }
        }

        // The next spawn goes to the queue after the last restored one: with 3 queues and the last
        // customer restored into queue 2, the next goes to queue 0.
        m_IndexCurrQueue = (m_IndexCurrQueue + 1) % m_CtmQueues.Count;
        foreach (UI_CustomerQueue queue in m_CtmQueues)
        {
            queue.OnNewCustomerTurn();
        }

        float offLineTime = (float)offlineTimeSpan.TotalSeconds / OFF_LINE_TIME_SCALE;
        // needAwake is true here; together with a cooking dish it allows filling the remaining
        // dish slots.
        ResumeDish(offLineTime, true);

        foreach (GameRecorder.RecordedCoinInfo coinInfo in Recorder.RecordInfo.coinInfo)
        {
            // Coins are re-created under the pay area of their recorded index, with their value
            // rebuilt from mantissa and exponent and their local position restored.
            UI_Coin coin = GameApplication.I.InitiateWithParent<UI_Coin>(GameApplication.Path.PATH_PREFAB_UI + "UI_Coin", m_Cookhouse.m_PayArea[coinInfo.coinPoolIndex]);
            UI_Coin.CoinData data = new UI_Coin.CoinData(coinInfo.mantissa, coinInfo.exponent);
            coin.Open(data, coinInfo.coinPoolIndex);
            coin.transform.localPosition = coinInfo.coinPosition;
        }

        // record new time
        Recorder.StartRecord();

        // Offline customers are added only after the tutorial, and after the recorded ones so the
        // cap counts them.
        if (Tutorial.IsTutorialFinished())
        {
            SpawnCustomerByOfflineTime(offLineTime);
        }

        ResumeVip();
    }

    // offlineTime: in second
    private void ResumeDish(float offlineTime, bool needAwake)
    {
        m_DishBar.Clear();

        // Finds the first seat index from 0 up to DishStockNum - 1 not used by any record and
        // gives it to the dish: with a stock of 3 and seats 0 and 2 taken it gets seat 1; with no
        // free seat the record is removed and no made-dish count is added.
        Action<GameRecorder.RecordedDishInfo> ServeDish = (dish) =>
            {
                List<int> takenSeatIndex = new List<int>();
                Recorder.RecordInfo.dishInfo.ForEach((di) => { takenSeatIndex.Add(di.seatIndex); });
                dish.seatIndex = -1;
                for (int i = 0; i < GameApplication.I.Player.DishStockNum; i++)
                {
                    if (takenSeatIndex.Contains(i))
                    {
                        continue;
                    }

                    dish.seatIndex = i;
                    break;
                }
                Debug.LogWarning("Internal Serve Dish: " + dish.seatIndex + "|" + Recorder.RecordInfo.dishInfo.Count);
                if (dish.seatIndex < 0)
                {
                    Recorder.RecordInfo.dishInfo.Remove(dish);
                    return;
                }

                NotifyMadeDish();
            };

        GameRecorder.RecordedDishInfo toCookDish = Recorder.RecordInfo.dishInfo.Find(d => { return d.state == (int)UI_Dish.State.Cooking; });
        bool isToCook = false;
        if (toCookDish != null)
        {
            isToCook = true;
            FoodDataConfig.Data food = ConfigManager.I.FoodDataConfig.GetData(toCookDish.dishId);
            if (food != null)
            {
                // Seconds left to finish: with point 100, cookingValue 40 and speed 2 it is 30; 50
                // seconds away serves it and leaves 20, while 10 seconds away raises cookingValue
                // to 60.
                float cookedTime = (food.point - toCookDish.cookingValue) / GameApplication.I.Player.CookingSpeed;
                if (offlineTime >= cookedTime)
                {
                    toCookDish.state = (int)UI_Dish.State.Serving;
                    ServeDish(toCookDish);
                }
                else
                {
                    toCookDish.cookingValue += offlineTime * GameApplication.I.Player.CookingSpeed;
                }
                // Subtracted in both branches, so an unfinished dish leaves offlineTime negative
                // and no extra dishes are filled.
                offlineTime -= cookedTime;
            }
            else
            {
                Debug.LogError(LOG_TAG + "ResumeFromRecord(): Cooking Food is null");
            }
        }

        // Filling here needs both needAwake and a dish that was cooking, plus a finished tutorial.
        bool isNeedFillDish = (needAwake && isToCook) && Tutorial.IsTutorialFinished();
        if (isNeedFillDish && offlineTime > 0)
        {
            // fill left dish
            int fillNum = GameApplication.I.Player.DishStockNum - Recorder.RecordInfo.dishInfo.Count;
            Debug.LogWarning("Spawn More Dish: " + fillNum);
            if (fillNum > 0)
            {
                for (int i = 0; i < fillNum; i++)
                {
                    if (Recorder.RecordInfo.dishInfo.Count >= GameApplication.I.Player.DishStockNum)
                    {
                        break;
                    }

                    GameRecorder.RecordedDishInfo di = new GameRecorder.RecordedDishInfo();
                    Recorder.RecordInfo.dishInfo.Add(di);
                    di.dishId = RandomCookingDish();
                    FoodDataConfig.Data f = ConfigManager.I.FoodDataConfig.GetData(di.dishId);
                    float cookTime = f.point / GameApplication.I.Player.CookingSpeed;
                    if (cookTime > offlineTime)
                    {
                        di.state = (int)UI_Dish.State.Cooking;
                        offlineTime -= cookTime;
                        break;
                    }
                    else
                    {
                        di.state = (int)UI_Dish.State.Serving;
                        ServeDish(di);
                        offlineTime -= cookTime;
                    }
                }
            }
        }

        // Builds the UI for every dish record: a cooking dish resumes on the chef with its saved
        // progress, and serving dishes are placed on their seats.
        bool hasCookingDish = false;
        foreach (GameRecorder.RecordedDishInfo dish in Recorder.RecordInfo.dishInfo)
        {
            if (dish.state == (int)UI_Dish.State.Cooking)
            {
                hasCookingDish = true;
                m_Chef.ResumeCookingDish(ConfigManager.I.FoodDataConfig.GetData(dish.dishId), GameApplication.I.Player.CookingSpeed,
                    new Action<UI_Dish>(OnCookingCompletet), dish.cookingValue);
            }
            else if (dish.state == (int)UI_Dish.State.Serving)
            {
                // Records with no seat or a seat beyond the bar are skipped and get no dish
                // object.
                if (dish.seatIndex < 0 || dish.seatIndex >= m_DishBar.DishSeats.Count)
                {
                    continue;
                }

                UI_Dish d = GameApplication.I.InitiateWithParent<UI_Dish>(GameApplication.Path.PATH_PREFAB_UI + "UI_Dish", m_Cookhouse.m_DishBar.transform);
                d.Open(ConfigManager.I.FoodDataConfig.GetData(dish.dishId));
                bool placeOk = m_DishBar.PlaceDishAtSeat(d, dish.seatIndex, null);
                // A dish that cannot be placed is hidden and destroyed; a placed one gets
                // DeliverDish as its delivery handler.
                if (!placeOk)
                {
                    d.gameObject.SetActive(false);
                    GameObject.Destroy(d.gameObject);
                }
                else
                {
                    d.OnDeliverDish = this.DeliverDish;
                }
            }
        }

        // With nothing cooking, the chef is put into its finished state.
        if (!hasCookingDish)
        {
            m_Chef.ResumeFinishCookingDish();
        }
    }

    /// <summary>
    /// Same offline steps as ResumeDish with three differences: the bar is not cleared, filling is
    /// allowed when either needAwake is set or a dish was cooking, and only dishes touched in this
    /// pass are rebuilt, since the others are already on the bar.
    /// </summary>
    public void ResumeDishAd(float offlineTime, bool needAwake)
    {
        // Collects the records advanced or created in this pass; only these get new UI below.
        List<GameRecorder.RecordedDishInfo> resumeDishList = new List<GameRecorder.RecordedDishInfo>();

        Action<GameRecorder.RecordedDishInfo> ServeDish = (dish) =>
            {
                List<int> takenSeatIndex = new List<int>();
                Recorder.RecordInfo.dishInfo.ForEach((di) => { takenSeatIndex.Add(di.seatIndex); });
                dish.seatIndex = -1;
                for (int i = 0; i < GameApplication.I.Player.DishStockNum; i++)
                {
                    if (takenSeatIndex.Contains(i))
                    {
                        continue;
                    }

                    dish.seatIndex = i;
                    break;
                }
                Debug.LogWarning("Internal Serve Dish: " + dish.seatIndex + "|" + Recorder.RecordInfo.dishInfo.Count);
                if (dish.seatIndex < 0)
                {
                    Recorder.RecordInfo.dishInfo.Remove(dish);
                    return;
                }

                NotifyMadeDish();
            };

        GameRecorder.RecordedDishInfo toCookDish = Recorder.RecordInfo.dishInfo.Find(d => { return d.state == (int)UI_Dish.State.Cooking; });
        bool isToCook = false;
        if (toCookDish != null)
        {
            isToCook = true;
            FoodDataConfig.Data food = ConfigManager.I.FoodDataConfig.GetData(toCookDish.dishId);
            if (food != null)
            {
                float cookedTime = (food.point - toCookDish.cookingValue) / GameApplication.I.Player.CookingSpeed;
                if (offlineTime >= cookedTime)
                {
                    toCookDish.state = (int)UI_Dish.State.Serving;
                    ServeDish(toCookDish);
                    resumeDishList.Add(toCookDish);
                }
                else
                {
                    toCookDish.cookingValue += offlineTime * GameApplication.I.Player.CookingSpeed;
                    resumeDishList.Add(toCookDish);
                }
                offlineTime -= cookedTime;
            }
            else
            {
                Debug.LogError(LOG_TAG + "ResumeFromRecord(): Cooking Food is null");
            }
        }

        // Uses OR where ResumeDish uses AND, so Resume with needAwake false still fills slots when
        // a dish was cooking.
        bool isNeedFillDish = (needAwake || isToCook) && Tutorial.IsTutorialFinished();
        if (isNeedFillDish && offlineTime > 0)
        {
            // fill left dish
            int fillNum = GameApplication.I.Player.DishStockNum - Recorder.RecordInfo.dishInfo.Count;
            Debug.LogWarning("Spawn More Dish: " + fillNum + "|" + GameApplication.I.Player.DishStockNum + "|" + Recorder.RecordInfo.dishInfo.Count);
            if (fillNum > 0)
            {
                int cookIndex = 0;
                for (int i = 0; i < fillNum; i++)
                {
                    if (Recorder.RecordInfo.dishInfo.Count >= GameApplication.I.Player.DishStockNum)
                    {
                        break;
                    }

                    GameRecorder.RecordedDishInfo di = new GameRecorder.RecordedDishInfo();
                    Recorder.RecordInfo.dishInfo.Add(di);
                    resumeDishList.Add(di);
                    cookIndex++;
                    di.dishId = RandomCookingDish();
                    FoodDataConfig.Data f = ConfigManager.I.FoodDataConfig.GetData(di.dishId);
                    float cookTime = f.point / GameApplication.I.Player.CookingSpeed;
                    if (cookTime > offlineTime)
                    {
                        di.state = (int)UI_Dish.State.Cooking;
                        offlineTime -= cookTime;
                        break;
                    }
                    else
                    {
                        di.state = (int)UI_Dish.State.Serving;
                        ServeDish(di);
                        offlineTime -= cookTime;
                    }
                }
            }
        }

        // With nothing touched the chef and bar are left as they are.
        if (resumeDishList.Count <= 0)
        {
            return;
        }

        bool hasCookingDish = false;
        foreach (GameRecorder.RecordedDishInfo dish in resumeDishList)
        {
            if (dish.state == (int)UI_Dish.State.Cooking)
            {
                hasCookingDish = true;
                m_Chef.ResumeCookingDish(ConfigManager.I.FoodDataConfig.GetData(dish.dishId), GameApplication.I.Player.CookingSpeed,
                        new Action<UI_Dish>(OnCookingCompletet), dish.cookingValue);
            }
            else if (dish.state == (int)UI_Dish.State.Serving)
            {
                if (dish.seatIndex < 0 || dish.seatIndex >= m_DishBar.DishSeats.Count)
                {
                    continue;
                }

                UI_Dish d = GameApplication.I.InitiateWithParent<UI_Dish>(GameApplication.Path.PATH_PREFAB_UI + "UI_Dish", m_Cookhouse.m_DishBar.transform);
                d.Open(ConfigManager.I.FoodDataConfig.GetData(dish.dishId));
                bool placeOk = m_DishBar.PlaceDishAtSeat(d, dish.seatIndex, null);
                if (!placeOk)
                {
                    d.gameObject.SetActive(false);
                    GameObject.Destroy(d.gameObject);
                }
                else
                {
                    d.OnDeliverDish = this.DeliverDish;
                }
            }
        }

        if (!hasCookingDish)
        {
            m_Chef.ResumeFinishCookingDish();
        }
    }

    /// <summary>
    /// Restores a VIP visit from the record when one exists with a positive id.
    /// </summary>
    private void ResumeVip()
    {
        GameRecorder.RecordedVipInfo info = Recorder.RecordInfo.vipInfo;
        if (info == null)
        {
            return;
        }

        if (info.vipId <= 0)
        {
            return;
        }

        m_InGameVip.ResumeVipFromRecord(info.vipId, info.callDishIds);
    }

    /// <summary>
    /// Arrivals are one per visit interval of simulated time, rounded down: 120 seconds with an
    /// interval of 3 gives 40, which SpawnCustomerBatch then caps.
    /// </summary>
    private void SpawnCustomerByOfflineTime(float offlineTime)
    {
        int count = Mathf.FloorToInt(offlineTime / ConfigManager.I.OtherDataConfig.CustomerVisiteSpd);
        SpawnCustomerBatch(count);
    }

    /// <summary>
    /// Spawns the smaller of count and the free room: with a cap of 8, 5 present and count 40,
    /// three spawn; zero or negative room spawns none.
    /// </summary>
    private void SpawnCustomerBatch(int count)
    {
        int left = GameApplication.I.Player.CustomMaxNum - NumCurrCustomer;
        int expectSpawnNum = Mathf.Min(left, count);
        if (count <= 0)
        {
            return;
        }

        for (int i = 0; i < expectSpawnNum; i++)
        {
            SpawnCustomer();
        }
    }

    /// <summary>
    /// One-time bonus of up to five customers on the first game; the flag is cleared and saved so
    /// it does not repeat.
    /// </summary>
    public void SpawnCustomerForFirstGame()
    {
        if (GameApplication.I.Player.firstInGame)
        {
            SpawnCustomerBatch(5);
            GameApplication.I.Player.firstInGame = false;
            GameApplication.I.DumpGameData();
        }
    }

    /// <summary>
    /// The cookhouse must exist first, because the background, laborers and later Open all use it.
    /// </summary>
    private void InitGameUI()
    {
        InitCookhouse();
        SetupCookhouseBg();
        RefreshLaborerQueue();

        m_InGamePresent.gameObject.SetActive(false);

        m_CatTwBadge.InitUI();

        // On short-screen devices the top anchor is raised by 50 units.
        if (GameApplication.I.IsShortScreenDevice())
        {
            Vector2 pos = m_AnchorTop.anchoredPosition;
            pos.y += 50f;
            m_AnchorTop.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// Loads the prefab whose name ends in the two-digit cookhouse id (a stock of 3 loads
    /// UI_Cookhouse_03); a null result is only logged.
    /// </summary>
    private void InitCookhouse()
    {
        m_CookhouseId = GetCookHouseId();
        string path = GameApplication.Path.PATH_PREFAB_UI + "UI_Cookhouse_" + String.Format("{0:D2}", m_CookhouseId);
        m_Cookhouse = GameApplication.I.InitiateWithParent<UI_Cookhouse>(path, m_AnchorCookhouse);
        if (m_Cookhouse == null)
        {
            Debug.LogError("Can not find cookhouse for chef: " + GameApplication.I.Player.chefLevel);
        }

        // Cookhouse ids 6 and up set the VIP queue anchor's y to 35.
        if (m_CookhouseId >= 6)
        {
            Vector2 pos = m_AnchorQueueVip.anchoredPosition;
            pos.y = 35;
            m_AnchorQueueVip.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// Loads the background for the grouped id, then stretches it to the parent with zero offsets,
    /// so it fills the area whatever the native size was.
    /// </summary>
    private void SetupCookhouseBg()
    {
        m_GameBg.sprite = ResourceManager.I.Load<Sprite>(GameApplication.Path.PATH_TEX_COOKHOUSE + "shop_bg_" + String.Format("{0:D2}", GetCookhouseBgId()));
        m_GameBg.SetNativeSize();
        RectTransform bgRT = m_GameBg.GetComponent<RectTransform>();
        bgRT.anchorMin = Vector2.zero;
        bgRT.anchorMax = Vector2.one;

        Vector2 offsetMax = bgRT.offsetMax;
        offsetMax.x = 0;
        offsetMax.y = 0;
        bgRT.offsetMax = offsetMax;

        Vector2 offsetMin = bgRT.offsetMin;
        offsetMin.x = 0;
        offsetMin.y = 0;
        bgRT.offsetMin = offsetMin;
    }

    /// <summary>
    /// Destroys the current laborer objects and re-creates one per hired laborer; the grid layout
    /// is turned off so the positions from the table are kept.
    /// </summary>
    private void RefreshLaborerQueue()
    {
        foreach (UI_Laborer laborer in m_Laborers)
        {
            GameObject.Destroy(laborer.gameObject);
        }

        m_Laborers.Clear();
        m_Cookhouse.m_AnchorLaborer.GetComponent<GridLayoutGroup>().enabled = false;
        foreach (int laborerid in GameApplication.I.Player.hiredLaborer)
        {
            UI_Laborer laborer = GameApplication.I.InitiateWithParent<UI_Laborer>(GameApplication.Path.PATH_PREFAB_UI + "UI_Laborer", m_Cookhouse.m_AnchorLaborer.transform);
            RectTransform rtLaborer = laborer.GetComponent<RectTransform>();

            rtLaborer.anchorMin = new Vector3(0f, 1f);
            rtLaborer.anchorMax = new Vector3(0f, 1f);
            // A laborer id outside 1 to 5 would index past the position table.
            rtLaborer.anchoredPosition3D = m_LaborerPosTable[laborerid - 1];
            laborer.Open(m_Chef, laborerid);

            // Each new laborer starts in the pose that matches the chef's current state.
            if (m_Chef.ChefState == UI_Chef.State.Sleep)
            {
                laborer.LaborerSleep();
            }
            else if (m_Chef.ChefState == UI_Chef.State.Awake)
            {
                laborer.LaborerAwake();
            }
            else if (m_Chef.ChefState == UI_Chef.State.Cooking)
            {
                laborer.LaborerAction();
            }

            m_Laborers.Add(laborer);
        }
    }

    /// <summary>
    /// Dispatches on the button object's name; during the tutorial the cat, menu and leaflet
    /// buttons work only in the two menu-intro steps.
    /// </summary>
    public void OnButton(GameObject gObj)
    {
        switch (gObj.name)
        {
            case "Game Cat":
            case "Game Menu":
            case "Game Leaflet":
                if (!Tutorial.IsTutorialFinished() && !Tutorial.IsMenuIntroTuto() && !Tutorial.IsMenuIntro2Tuto())
                {
                    return;
                }
                break;
        }

        switch (gObj.name)
        {
            case "Game Cat":
                ShowCatTw();
                break;
            case "Game Leaflet":
                ShowGameLeaflet();
                break;
            case "Game Menu":
                ShowMainMenu();
                break;
            // Skipping the chin-don cut stops its jingle and hides the cut.
            case "Chin-don Cut":
                SoundManager.I.StopJingle();
                m_ChinDonCut.SetActive(false);
                break;
        }
    }

    public void ShowMainMenu()
    {
        ShowMainMenu(null);
    }

    /// <summary>
    /// When the menu is already showing nothing happens and onComplete is not called.
    /// </summary>
    public void ShowMainMenu(Action onComplete)
    {
        if (!GameApplication.I.Menu.IsShowing)
        {
            // Only show when menu is not activity
            GameApplication.I.Menu.Open(onComplete);
        }
    }

    /// <summary>
    /// onFinish runs only from the menu's close callback, so when the menu is not showing it never
    /// runs; callers that depend on it test IsShowing first.
    /// </summary>
    public void CloseMainMenu(Action onFinish = null)
    {
        if (GameApplication.I.Menu.IsShowing)
        {
            GameApplication.I.Menu.Close(() =>
                {
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                });
        }
    }

    public void ShowGameLeaflet()
    {
        ShowGameLeaflet(null);
    }

    /// <summary>
    /// Opens the menu and immediately switches it to the leaflet view; onComplete is wrapped so it
    /// may be null.
    /// </summary>
    public void ShowGameLeaflet(Action onComplete)
    {
        if (null != GameApplication.I.Menu)
        {
            ShowMainMenu(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            GameApplication.I.Menu.OpenLeafletImmediately();
        }
    }

    public void ShowCatTw()
    {
        if (null != GameApplication.I.Menu)
        {
            ShowMainMenu();
            GameApplication.I.Menu.OpenCatTwImmediately();
        }
    }

    /// <summary>
    /// Spawns into the current round-robin queue, then advances the index modulo the queue count:
    /// with 3 queues, index 2 wraps to 0.
    /// </summary>
    public UI_Customer SpawnCustomer(int id, int callDishFlag)
    {
        UI_Customer ctm = SpawnCustomer(id, m_IndexCurrQueue, callDishFlag);
        m_IndexCurrQueue = (m_IndexCurrQueue + 1) % m_CtmQueues.Count;
        m_InGameInfo.Refresh();
        return ctm;
    }

    /// <summary>
    /// Creates the customer under the queue's transform, sets its position in the queue to the
    /// count before the push, pushes it and records the spawn.
    /// </summary>
    private UI_Customer SpawnCustomer(int id, int queueIndex, int callDishFlag)
    {
        UI_CustomerQueue queue = m_CtmQueues[queueIndex];
        UI_Customer ctm = GameApplication.I.InitiateWithParent<UI_Customer>(GameApplication.Path.PATH_PREFAB_UI + "UI_Customer", queue.transform);

        ctm.Open(id, Refer.CustomerType.Normal, () =>
            {
                // The customer's open callback advances the CallDish tutorial when the tutorial is
                // at that step.
                if (Tutorial.IsCallDishTuto())
                {
                    CheckTuto(Tutorial.Step.CallDish);
                }
            });
        ctm.Queue = queue;
        ctm.QueueIndex = queueIndex;
        ctm.InQueueIndex = queue.GetCustomerCount();
        ctm.CallDishExtFlag = callDishFlag;

        queue.Push(ctm);
        Recorder.RecordSpawnCustomer(ctm);

        return ctm;
    }

    /// <summary>
    /// Draws 0 to 99 and picks a tier by cumulative ranges: with normal 70 and rare 25, 0-70 is
    /// normal, 71-95 rare and 96-99 super rare; then a VIP is taken uniformly from that tier, and
    /// an empty tier would make the index throw.
    /// </summary>
    private int SpawnVipCustomer()
    {
        int r = UnityEngine.Random.Range(0, 100);
        List<VipDataConfig.Data> tmpVipDataList = new List<VipDataConfig.Data>();
        if (r <= ConfigManager.I.OtherDataConfig.VipChanceRange_Normal)
        {
            tmpVipDataList = ConfigManager.I.VipDataConfig.list.FindAll((v) => { return (Refer.VipType.nomal.ToString().Equals(v.lank)); });
        }
        else if (r <= (ConfigManager.I.OtherDataConfig.VipChanceRange_Rare + ConfigManager.I.OtherDataConfig.VipChanceRange_Normal))
        {
            tmpVipDataList = ConfigManager.I.VipDataConfig.list.FindAll((v) => { return (Refer.VipType.rare.ToString().Equals(v.lank)); });
        }
        else
        {
            tmpVipDataList = ConfigManager.I.VipDataConfig.list.FindAll((v) => { return (Refer.VipType.super_rare.ToString().Equals(v.lank)); });
        }

        int spawnVipIndex = UnityEngine.Random.Range(0, tmpVipDataList.Count);
        VipDataConfig.Data vipData = tmpVipDataList[spawnVipIndex];

        return vipData.id;
    }

    /// <summary>
    /// Prefers VIPs the player has not unlocked yet; when all are unlocked it falls back to the
    /// tier draw.
    /// </summary>
    private int SpawnVipCustomer_LockedSuperRare()
    {
        List<VipDataConfig.Data> tmpVipDataList = ConfigManager.I.VipDataConfig.list.FindAll((v) => { return !GameApplication.I.Player.unlockedVips.Contains(v.id); });
        if (tmpVipDataList.Count == 0)
        {
            return SpawnVipCustomer();
        }
        int spawnVipIndex = UnityEngine.Random.Range(0, tmpVipDataList.Count);
        VipDataConfig.Data vipData = tmpVipDataList[spawnVipIndex];

        return vipData.id;
    }

    /// <summary>
    /// Prefers VIPs whose gift the player has not accepted; when every gift is accepted it falls
    /// back to the tier draw.
    /// </summary>
    private int SpawnVipCustomer_LockedPresent()
    {
        List<VipDataConfig.Data> tmpVipDataList = ConfigManager.I.VipDataConfig.list.FindAll((v) => { return !GameApplication.I.Player.acceptVipGoods.Contains(v.omiyage_id); });
        if (tmpVipDataList.Count == 0)
        {
            return SpawnVipCustomer();
        }
        int spawnVipIndex = UnityEngine.Random.Range(0, tmpVipDataList.Count);
        VipDataConfig.Data vipData = tmpVipDataList[spawnVipIndex];

        return vipData.id;
    }

    /// <summary>
    /// Creates a VIP customer under the VIP anchor with no queue, at the front position, and by
    /// default lets it pick its dish at random.
    /// </summary>
    private UI_Customer SpawnVipCustomer(int id, bool randomDish=true)
    {
        UI_Customer ctm = GameApplication.I.InitiateWithParent<UI_Customer>(GameApplication.Path.PATH_PREFAB_UI + "UI_Customer", m_InGameVip.GetVipAnchor());
        ctm.Open(id, Refer.CustomerType.Vip, null);
        ctm.Queue = null;
        ctm.QueueIndex = m_IndexCurrQueue;
        ctm.InQueueIndex = 0;

        if (randomDish)
        {
            ctm.RandomCallDish();
        }

        return ctm;
    }

    public void CookingDish(FoodDataConfig.Data food, float speed)
    {
        if (food == null)
        {
            Debug.LogError(LOG_TAG + "CookingDish: Food is null! ");
            return;
        }

        m_Chef.CookingDish(food, speed, OnCookingCompletet, 0);
    }

    /// <summary>
    /// Places the finished dish on the bar; a failed placement destroys it, but the made-dish
    /// counter is raised either way.
    /// </summary>
    private void OnCookingCompletet(UI_Dish dish)
    {
        bool isPlaceOk = m_DishBar.PlaceDish(dish, () =>
            {
                CheckTuto(Tutorial.Step.MadeDish);
            });

        if (isPlaceOk)
        {
            dish.OnDeliverDish = this.DeliverDish;
        }
        else
        {
            dish.gameObject.SetActive(false);
            GameObject.Destroy(dish.gameObject);
        }

        NotifyMadeDish();
    }

    /// <summary>
    /// Shows the present popup with a configured chance, except during the tutorial, VIP mode or an
    /// open menu; the chef is moved far off screen while it is up.
    /// </summary>
    private bool CheckShowPresent()
    {
        if (Singleton<GameApplication>.I.InTuto)
        {
            return false;
        }

        if (m_IsEnterVipMode)
        {
            return false;
        }

        if (GameApplication.I.Menu.gameObject.activeSelf)
        {
            return false;
        }

        float present_percent = ConfigManager.I.OtherDataConfig.PresentPrecent;
        // With PresentPrecent 0.05 the bound is 5 and values 0 to 5 pass, six draws in a hundred.
        bool isPresent = UnityEngine.Random.Range(0, 100) <= (100 * present_percent);
        if (!isPresent)
        {
            return false;
        }

        m_Chef.gameObject.transform.localPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

        // The open callback pauses the game; the close callback clears the flag, moves the chef
        // back, resumes and restores the BGM.
        m_InGamePresent.Open(() =>
            {
                PauseGame();
            }, () =>
            {
                m_IsInPresentMode = false;
                m_Chef.transform.localPosition = Vector3.zero;
                ContinueGame();
                SoundManager.I.PlaySound(SoundManager.BGM.INGAME);
            });

        m_IsInPresentMode = true;

        return isPresent;
    }

    /// <summary>
    /// Offers the share popup once per FriendShareAppearPer eaten dishes, until the shown count
    /// passes the configured maximum; the popup is loaded asynchronously the first time and reused
    /// afterwards.
    /// </summary>
    private bool CheckShareToFriends()
    {
        if (Singleton<GameApplication>.I.InTuto)
        {
            return false;
        }

        if (m_IsEnterVipMode)
        {
            return false;
        }

        bool isTime = (GameApplication.I.Player.totalEatDishNum - GameApplication.I.PlayerEx.lastCheckShareEatNum) >= ConfigManager.I.OtherDataConfig.FriendShareAppearPer;
        // For example, with a period of 50, a last check at 100 and 150 eaten it is time, provided
        // the shown count has not passed the maximum.
        isTime = isTime && !(GameApplication.I.PlayerEx.checkShareByEatTotalNum > ConfigManager.I.OtherDataConfig.FriendShareAppearMaxNum);
        if (!isTime)
        {
            return false;
        }

        if (m_ShareToFriendPop == null)
        {
            Singleton<GameApplication>.I.InitiateWithParentAsync<UI_ShareToFriend>(GameApplication.Path.PATH_PREFAB_UI + "UI_Share2Friend", Singleton<CanvasManager>.I.SysCanvas.transform, (ret) =>
                {
                    if (ret == null)
                    {
                        return;
                    }

                    m_ShareToFriendPop = ret;
                    m_ShareToFriendPop.OnFinish = (hasReview) =>
                    {
                        m_ShareToFriendPop.gameObject.SetActive(false);
                        // Once the shown count passes the maximum, the popup is destroyed when it
                        // finishes instead of being kept hidden.
                        if (Singleton<GameApplication>.I.PlayerEx.checkShareByEatTotalNum > ConfigManager.I.OtherDataConfig.FriendShareAppearMaxNum)
                        {
                            UI_ShareToFriend.DestroyImmediate(m_ShareToFriendPop, true);
                        }
                    };
                    m_ShareToFriendPop.Open();
                });
        }
        else
        {
            m_ShareToFriendPop.Open();
        }

        // Counters advance as soon as the popup is requested, before an asynchronous load
        // completes.
        Singleton<GameApplication>.I.PlayerEx.lastCheckShareEatNum = Singleton<GameApplication>.I.Player.totalEatDishNum;
        Singleton<GameApplication>.I.PlayerEx.checkShareByEatTotalNum++;

        return isTime;
    }

    /// <summary>
    /// Shows the PR popup when a random draw passes and no customers are present; a percentage of
    /// 30 passes on draws 0 to 30.
    /// </summary>
    private bool CheckShowAdWhenNoCustomers()
    {
        if (Singleton<GameApplication>.I.InTuto)
        {
            return false;
        }

        if (m_IsEnterVipMode)
        {
            return false;
        }

        bool isTime = UnityEngine.Random.Range(0, 100) <= ConfigManager.I.OtherDataConfig.AdPeople0AppearPer;
        isTime = isTime && !(Instance.NumCurrCustomer > 0);
        if (!isTime)
        {
            return false;
        }

        if (m_AdWhenNoCustomer == null)
        {
            Singleton<GameApplication>.I.InitiateWithParentAsync<UI_PRPop>(GameApplication.Path.PATH_PREFAB_UI + "UI_PR_Pop", Singleton<CanvasManager>.I.SysCanvas.transform, (ret) =>
                {
                    if (ret == null)
                    {
                        return;
                    }

                    m_AdWhenNoCustomer = ret;
                    m_AdWhenNoCustomer.Open(null);
                });
        }
        else
        {
            m_AdWhenNoCustomer.Open(null);
        }

        return isTime;
    }

    /// <summary>
    /// Rolls a VIP visit in parts per thousand after each eaten dish: a percent of 0.015 gives a
    /// bound of 15, so draws 0 to 14 out of 1000 pass.
    /// </summary>
    private void CheckVipVisit()
    {
        if (m_InGameVip.IsVipVisiting())
        {
            return;
        }

        if (!Tutorial.IsTutorialFinished())
        {
            return;
        }

        float vipVisitPercent = ConfigManager.I.OtherDataConfig.VipVisitPercent;
        bool shouldGeneratedVIP = UnityEngine.Random.Range(0, 1000) < (int)(1000 * vipVisitPercent);
        if (!shouldGeneratedVIP)
        {
            return;
        }

        TriggerVipVisit(false);
    }

    /// <summary>
    /// Ticket visits favour VIPs not yet unlocked, then VIPs whose gift is still missing, and
    /// otherwise use the normal tier draw.
    /// </summary>
    private void TriggerVipVisit(bool isTicket)
    {
        if (m_InGameVip.IsVipVisiting())
        {
            return;
        }

        if (m_IsEnterVipMode)
        {
            return;
        }

        int vip_custm_id;
        if (isTicket && (!GameApplication.I.IsVipCompleted()))
        {
            vip_custm_id = SpawnVipCustomer_LockedSuperRare();
        }
        else if (isTicket && (!GameApplication.I.IsVipPresentCompleted()))
        {
            vip_custm_id = SpawnVipCustomer_LockedPresent();
        }
        else
        {
            vip_custm_id = SpawnVipCustomer();
        }
        m_InGameVip.VipVisit(vip_custm_id);
        NotifyVipVisit(vip_custm_id);
    }

    /// <summary>
    /// Offers the review popup once per ReviewAppFrequency eaten dishes until the player has
    /// reviewed; the checkpoint is moved before the popup opens, and the popup is destroyed once a
    /// review is reported.
    /// </summary>
    private bool CheckReviewApp()
    {
        if (!Tutorial.IsTutorialFinished())
        {
            return false;
        }

        if (m_IsInPresentMode)
        {
            return false;
        }

        if (m_IsEnterVipMode)
        {
            return false;
        }

        if((GameApplication.I.Menu.gameObject.activeSelf && GameApplication.I.Menu.gameObject.activeSelf))
        {
            // 购物菜单和Goal菜单必须要先关闭
            return false;
        }

        if (GameApplication.I.Player.hasReviewGame)
        {
            return false;
        }

        bool isTime = (GameApplication.I.Player.totalEatDishNum - GameApplication.I.Player.lastCheckReviewEatNum) >= ConfigManager.I.OtherDataConfig.ReviewAppFrequency;
        if (!isTime)
        {
            return false;
        }

        GameApplication.I.Player.lastCheckReviewEatNum = GameApplication.I.Player.totalEatDishNum;

        if (m_ReviewAppPop == null)
        {
            Singleton<GameApplication>.I.InitiateWithParentAsync<UI_ReviewApp>(GameApplication.Path.PATH_PREFAB_UI + "UI_ReviewApp", Singleton<CanvasManager>.I.SysCanvas.transform, (ret) =>
                {
                    if (ret == null)
                    {
                        return;
                    }

                    m_ReviewAppPop = ret;
                    m_ReviewAppPop.OnFinish = (hasReview) =>
                    {
                        m_ReviewAppPop.gameObject.SetActive(false);
                        if (hasReview)
                        {
                            UI_ReviewApp.DestroyImmediate(m_ReviewAppPop, true);
                        }
                    };
                    m_ReviewAppPop.Open(null);
                });
        }
        else
        {
            m_ReviewAppPop.Open(null);
        }

        return isTime;
    }

    /// <summary>
    /// Called when the player closes the menu by hand; shows the close ad when a random draw falls
    /// strictly below its percentage and no blocking mode is active.
    /// </summary>
    private bool CheckShowAdWhenMenuClosed()
    {
        if (Singleton<GameApplication>.I.InTuto)
        {
            return false;
        }

        if (m_IsInPresentMode)
        {
            return false;
        }

        if (m_IsViewStory)
        {
            return false;
        }

        if (m_IsEnterVipMode)
        {
            return false;
        }

        bool isTime = UnityEngine.Random.Range(0, 100) < ConfigManager.I.OtherDataConfig.AdModileCloseAppearPer;
        if (!isTime)
        {
            return false;
        }

        if (m_AdWhenMenuClosed == null)
        {
            Singleton<GameApplication>.I.InitiateWithParentAsync<UI_AdModileClose>(GameApplication.Path.PATH_PREFAB_UI + "UI_AdModileClose", Singleton<CanvasManager>.I.SysCanvas.transform, (ret) =>
                {
                    if (ret == null)
                    {
                        return;
                    }

                    m_AdWhenMenuClosed = ret;
                    m_AdWhenMenuClosed.Open(null);
                });
        }
        else
        {
            m_AdWhenMenuClosed.Open(null);
        }

        return isTime;
    }

    /// <summary>
    /// Cooking needs a free bar slot, a chef that can cook, and no present or story on screen.
    /// </summary>
    public bool CanCook()
    {
        return m_NumDish < GameApplication.I.Player.DishStockNum && m_Chef.CanCook() &&
        !m_IsInPresentMode && !m_IsViewStory;
    }

    /// <summary>
    /// Removes the dish from the bar and hands it to the customer's queue or to the VIP controller,
    /// whose completion runs NotifyEatDish; any other customer type leaves the bar without a
    /// consume callback.
    /// </summary>
    public void DeliverDish(UI_Dish dish, UI_Customer customer)
    {
        if (customer == null)
        {
            return;
        }

        if (dish == null)
        {
            return;
        }

        SoundManager.I.PlaySound(SoundManager.SE.CUSTOMER_PAY);

        m_DishBar.DeliverDish(dish);
        if (customer.CustmType == Refer.CustomerType.Normal)
        {
            customer.Queue.ConsumeDish(customer, dish, () =>
                {
                    NotifyEatDish(dish.Food);
                });
        }
        else if (customer.CustmType == Refer.CustomerType.VipOnServe)
        {
            m_InGameVip.ConsumeDish(customer, dish, () =>
                {
                    NotifyEatDish(dish.Food);
                });
        }

        // The HUD is refreshed and data saved right away, before the consume callbacks raise the
        // eat counts.
        m_InGameInfo.Refresh();

        GameApplication.I.DumpGameData();
    }

    /// <summary>
    /// Rebuilds only when the dish stock now maps to a different cookhouse id; the fixed update and
    /// recording are stopped during a one-second fade out, the rebuild and the reverse fade.
    /// </summary>
    private void CheckAndRebuildCookhouse()
    {
        int cookhouseId = GetCookHouseId();
        if (m_CookhouseId == cookhouseId)
        {
            return;
        }
            
        m_IsAvailable = false;
        Recorder.StopRecord();
        CanvasGroup cg = m_AnchorCookhouse.GetComponent<CanvasGroup>();
        TweenFunc tween = null;
        // The tween variable is captured so its own completion can call Reverse, which restores
        // availability and recording at the end.
        tween = TweenFunc.Begin(m_AnchorCookhouse.gameObject, 1f, (factor) =>
            {
                cg.alpha = Mathf.Lerp(1f, 0f, factor);
            }, () =>
            {
                ReBuildCookhouse();
                tween.Reverse(() =>
                    {
                        m_IsAvailable = true;
                        Recorder.StartRecord();
                    });
            }, 0);
    }

    public void NotifyGoldChanged()
    {
        SoundManager.I.PlaySound(SoundManager.SE.BUY);
        Instance.GameInfo.Refresh();
    }

    /// <summary>
    /// Called once after a batch of coins is collected, so the MONEY_NUM check sees the new total.
    /// </summary>
    public void NotifyGoldCharged()
    {
        Instance.GameInfo.Refresh();
        CheckAchievemt(Refer.AchievementType.MONEY_NUM);
    }

    /// <summary>
    /// Rebuilds the laborer objects, queues a WORKER_NUM check and rechecks which shops the hired
    /// set now unlocks.
    /// </summary>
    public void NotifyLaborerChanged()
    {
        RefreshLaborerQueue();
        CheckAchievemt(Refer.AchievementType.WORKER_NUM);
        CheckUnLockShop();
    }

    /// <summary>
    /// Adds newly unlocked shops as not owned: shops with no triggers unlock at once, others need
    /// every trigger laborer hired and, from id 2 on, the previous shop id owned. Shop 3 with
    /// triggers 2 and 4 needs both hired and shop 2 owned.
    /// </summary>
    private void CheckUnLockShop()
    {
        List<int> unlockShopsId = new List<int>();
        GameApplication.I.Player.unlockedShops.ForEach((s) =>
        {
            unlockShopsId.Add(s.shopId);
        });

        foreach (ShopDataConfig.Data shopData in ConfigManager.I.ShopDataConfig.list)
        {
            if (unlockShopsId.Contains(shopData.id))
            {
                continue;
            }

            if (shopData.part_trigger == null || shopData.part_trigger.Count <= 0)
            {
                PlayerModel.UnlockedShop s = new PlayerModel.UnlockedShop();
                s.isOwned = false;
                s.shopId = shopData.id;
                GameApplication.I.Player.unlockedShops.Add(s);
            }
            else
            {
                bool isCanUnlock = true;
                for (int i = 0; i < shopData.part_trigger.Count; i++)
                {
                    if (!GameApplication.I.Player.hiredLaborer.Contains(shopData.part_trigger[i]))
                    {
                        isCanUnlock = false;
                        break;
                    }
                }

                // 保证商店按序解锁
                bool isPreShopOk = true;
                if (((shopData.id - 1) >= 1) && (GameApplication.I.Player.HasOwnedShop(shopData.id - 1) == false))
                {
                    isPreShopOk = false;
                }

                isCanUnlock = isCanUnlock && isPreShopOk;

                if (isCanUnlock)
                {
                    PlayerModel.UnlockedShop s = new PlayerModel.UnlockedShop();
                    s.isOwned = false;
                    s.shopId = shopData.id;
                    GameApplication.I.Player.unlockedShops.Add(s);
                }
            }
        }

        GameApplication.I.DumpGameData();
    }
    /// <summary>
    /// Unlocks the laborer tied to the current shop, rechecks shop unlocks, queues a SHOP_NUM check
    /// and rebuilds the cookhouse if the stock changed, then saves.
    /// </summary>
    public void NotifyShopChanged()
    {
        int unlockLaborerId = GameApplication.I.Player.ShopInfo.part_unlock;
        if (!GameApplication.I.Player.unLockedLaborer.Contains(unlockLaborerId))
        {
            GameApplication.I.Player.unLockedLaborer.Add(unlockLaborerId);
        }

        CheckUnLockShop();
        CheckAchievemt(Refer.AchievementType.SHOP_NUM);
        CheckAndRebuildCookhouse();

        GameApplication.I.DumpGameData();
    }

    /// <summary>
    /// Raises the total eaten count, and the level count only when the dish is the chef model's
    /// level dish, then saves and starts the eat-dish coroutine.
    /// </summary>
    private void NotifyEatDish(FoodDataConfig.Data food)
    {
        CheckTuto(Tutorial.Step.Feed);

        Debug.LogWarning("NotifyEatDish");
        GameApplication.I.Player.totalEatDishNum++;
        if (food.id == ChefModel.dishid)
        {
            GameApplication.I.Player.dishNumLvlUp++;
        }
        GameApplication.I.DumpGameData();

        m_InGameInfo.Refresh();
        StartCoroutine(ProcessEatDish());
    }

    /// <summary>
    /// 临时方法，在旧档中同步吃的数量到新的记录上
    /// </summary>
    public void DebugNotifyEatDist(int totalFoodNum)
    {
        GameApplication.I.Player.totalEatDishNum = totalFoodNum;
        m_InGameInfo.Refresh();
        CheckAchievemt(Refer.AchievementType.EAT_NUM);
    }

    /// <summary>
    /// 临时方法，在广告观看的数量到成就中
    /// </summary>
    public void DebugNotifyADNum(int addNum)
    {
        GameApplication.I.Player.toalChindonNum += addNum;
        CheckAchievemt(Refer.AchievementType.AD_NUM);
    }

    /// <summary>
    /// Queues an eat check, levels the chef when due, rolls a VIP visit, then tries the share,
    /// present, review and no-customer ad popups in that order three frames apart, stopping at the
    /// first that shows; data is saved on every exit.
    /// </summary>
    IEnumerator ProcessEatDish()
    {
        CheckAchievemt(Refer.AchievementType.EAT_NUM);

        // For example, with next at 20 and 20 level dishes eaten the remainder is 0 and the chef
        // levels up unless already at max.
        if (GetDishNumToLvlUp() <= 0 && (!GameApplication.I.Player.IsLevelMax()))
        {
            GameApplication.I.Player.chefLevel++;
            NotifyChefLevelUp();
        }

        CheckVipVisit();

        if (CheckShareToFriends())
        {
            // 弹出了，就没有广告出来了
            GameApplication.I.DumpGameData();
            yield break;
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (CheckShowPresent())
        {
            GameApplication.I.DumpGameData();
            yield break;
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (CheckReviewApp())
        {
            GameApplication.I.DumpGameData();
            yield break;
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (CheckShowAdWhenNoCustomers())
        {
            GameApplication.I.DumpGameData();
            yield break;
        }

        GameApplication.I.DumpGameData();
    }

    /// <summary>
    /// Queues the LV_NUM check, resets the level count, saves and reloads the dish list for the new
    /// chef model before refreshing the HUD.
    /// </summary>
    private void NotifyChefLevelUp()
    {
        CheckAchievemt(Refer.AchievementType.LV_NUM);

        GameApplication.I.Player.dishNumLvlUp = 0;
        GameApplication.I.DumpGameData();
        SetupInGameData();
        Instance.GameInfo.Refresh();
        SoundManager.I.PlaySound(SoundManager.SE.GET_OMIYAGE);
    }

    /// <summary>
    /// Queues a check for the bought dress id and one for the owned-dress count.
    /// </summary>
    public void NotifyBuyChefDress(int dressId)
    {
        CheckAchievemt(Refer.AchievementType.AVATER_ID, dressId);
        CheckAchievemt(Refer.AchievementType.AVATAR_NUM);
    }

    /// <summary>
    /// Reloads the dish list so the new dress dish is used, then changes the chef's look.
    /// </summary>
    public void NotifyChefDressChanged()
    {
        SetupInGameData();
        m_Chef.ChangeDress();
    }

    /// <summary>
    /// Out-of-range pay area indices are ignored.
    /// </summary>
    public void NotifyCollectCoinsFromPool(int index)
    {
        if (m_Cookhouse.m_PayArea.Length <= index)
        {
            return;
        }

        RectTransform parent = m_Cookhouse.m_PayArea[index];
        NotifyCollectCoinsFromObject(parent);
    }

    public void NotifyCollectCoinsFromObject(Transform parent, Action onComplete=null)
    {
        if (parent == null)
        {
            return;
        }

        UI_Coin[] coins = parent.GetComponentsInChildren<UI_Coin>();
        if (coins.Length <= 0)
        {
            return;
        }

        NotifyCollectCoins(coins, onComplete);
    }

    /// <summary>
    /// Flies each coin to the gold text over 0.5 seconds, starting 0.1 seconds apart, adding its
    /// value as it lands; the last to land saves, sends one NotifyGoldCharged and calls onComplete.
    /// Three coins start at 0, 0.1 and 0.2 seconds, so the batch ends at 0.7.
    /// </summary>
    public void NotifyCollectCoins(UI_Coin[] coins, Action onComplete=null)
    {
        if (coins == null || coins.Length <= 0)
        {
            return;
        }
        // fly to top
        Vector3 toPos = GameInfo.GetCoinFlyPos();
        // Coins shrink to half their scale during the flight.
        float toScale = 0.5f;

        int count = 0;
        for (int i = 0; i < coins.Length; i++)
        {
            UI_Coin coin = coins[i];
            if (coin == null)
            {
                continue;
            }

            Transform tr = coin.transform;
            Vector3 fromPos = tr.position;
            Vector3 fromScale = tr.localScale;
            count++;
            TweenFunc.Begin(coin.gameObject, 0.5f, (factor) =>
                {
                    Vector3 pos = Vector3.Lerp(fromPos, toPos, factor);
                    // The z value is kept so the coin stays on its layer while it moves.
                    pos.z = fromPos.z;
                    tr.position = pos;
                    tr.localScale = fromScale * Mathf.Lerp(1f, toScale, factor);
                }, () =>
                {
                    SoundManager.I.PlaySound(SoundManager.SE.BUY);

                    GameApplication.I.Player.gold += coin.Data.GetValue();
                    GameApplication.I.Player.totalGainGold += coin.Data.GetValue();
                    m_InGameInfo.Refresh();
                    Instance.Recorder.RecordCollectCoin(coin);
                    coin.Disappear();

                    // Counts down per landed coin, so the batch-end work runs once, after the last
                    // coin.
                    count--;
                    if (count <= 0)
                    {
                        GameApplication.I.DumpGameData();
                        Instance.NotifyGoldCharged();
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    }
                }, i * 0.1f);
        }
    }

    private void NotifyMadeDish()
    {
        GameApplication.I.Player.totalMadeDishNum++;
        GameApplication.I.DumpGameData();
    }

    /// <summary>
    /// Closes the no-customer PR popup as soon as at least one customer is present.
    /// </summary>
    public void NotifyCustomerNumChanged()
    {
        SoundManager.I.PlayCustomerNoise();

        if (m_AdWhenNoCustomer != null && m_AdWhenNoCustomer.IsShowing() && NumCurrCustomer >= 1)
        {
            m_AdWhenNoCustomer.Close();
        }
    }

    /// <summary>
    /// Raises the chin-don count at once; the cut, jingle and rewards run from CloseMainMenu's
    /// callback, which only fires when the menu is showing.
    /// </summary>
    public void NotifyChinDon(bool isTicket)
    {
        GameApplication.I.Player.toalChindonNum++;
        CloseMainMenu(() =>
                    {
            SoundManager.I.PlayJingle(SoundManager.SE.CHIN_DON, () =>
                        {
                            // After the jingle: queue the AD_NUM check, fill every free customer
                            // place, call a VIP (preferring locked ones for tickets) and hide the
                            // cut.
                            CheckAchievemt(Refer.AchievementType.AD_NUM);
                            FullCustomerByChinDon();
                            CallVipByChinDon(isTicket);
                            m_ChinDonCut.SetActive(false);
                        });
                // The cut is shown right after the jingle starts and blocks achievement processing
                // while visible.
                m_ChinDonCut.SetActive(true);
            });
    }

    public void NotifyViewAd()
    {
        GameApplication.I.Player.totalViewAdNum++;
    }

    /// <summary>
    /// Adds the VIP to the unlocked list on its first visit and saves, then queues the id and count
    /// checks.
    /// </summary>
    public void NotifyVipVisit(int vipCustmId)
    {
        if (!GameApplication.I.Player.unlockedVips.Contains(vipCustmId))
        {
            GameApplication.I.Player.unlockedVips.Add(vipCustmId);
            GameApplication.I.DumpGameData();
        }

        CheckAchievemt(Refer.AchievementType.VIP_ID, vipCustmId);
        CheckAchievemt(Refer.AchievementType.VIP_NUM);
    }

    public void NotifyGift(int giftId)
    {
        CheckAchievemt(Refer.AchievementType.GIFT_ID, giftId);
        CheckAchievemt(Refer.AchievementType.GIFT_NUM);
    }

    public void NotifyStory(int storyId)
    {
        CheckAchievemt(Refer.AchievementType.STORY_ID, storyId);
    }

    public void NotifyFood()
    {
        CheckAchievemt(Refer.AchievementType.FOOD_NUM);
    }

    public void NotifyManualClosedMenu()
    {
        CheckShowAdWhenMenuClosed();
    }

    /// <summary>
    /// Swaps in the prefab for the new stock: builds the new cookhouse, reopens chef and bar,
    /// rebinds pay areas and the VIP controller, replays dish records, moves coins over and
    /// destroys the old cookhouse.
    /// </summary>
    private void ReBuildCookhouse()
    {
        UI_Cookhouse oldCookhouse = m_Cookhouse;
        InitCookhouse();
        SetupCookhouseBg();
        RefreshLaborerQueue();

        m_Chef.Open(GameApplication.I.Player.chefLevel, m_Laborers);
        m_DishBar.Open(GameApplication.I.Player.DishStockNum);

        for (int i = 0; i < m_Laborers.Count; i++)
        {
            m_Laborers[i].transform.SetParent(m_Cookhouse.m_AnchorLaborer.transform);
        }

        for (int i = 0; i < m_CtmQueues.Count; i++)
        {
            m_CtmQueues[i].PayArea = m_Cookhouse.m_PayArea[Mathf.Clamp(i, 0, m_Cookhouse.m_PayArea.Length)];
        }

        m_InGameVip.Setup(m_Cookhouse.m_PayArea[0], () => 
            { 
                m_IsEnterVipMode = true;
                SoundManager.I.PlaySound(SoundManager.BGM.FEVER);
            },
            () =>
            {
                m_IsEnterVipMode = false;
                SoundManager.I.PlaySound(SoundManager.BGM.INGAME);
            });

        List<GameRecorder.RecordedDishInfo> DeleteRecords = new List<GameRecorder.RecordedDishInfo>();
        foreach (GameRecorder.RecordedDishInfo dish in Recorder.RecordInfo.dishInfo)
        {
            if (dish.state == (int)UI_Dish.State.Cooking)
            {
                m_Chef.ResumeCookingDish(ConfigManager.I.FoodDataConfig.GetData(dish.dishId), GameApplication.I.Player.CookingSpeed,
                        new Action<UI_Dish>(OnCookingCompletet), dish.cookingValue);
            }
            else if (dish.seatIndex >= GameApplication.I.Player.DishStockNum)
            {
                DeleteRecords.Add(dish);
            }
            else
            {
                // Remaining serving dishes are created under their seat anchor and placed on the
                // new bar.
                UI_Dish d = GameApplication.I.InitiateWithParent<UI_Dish>(GameApplication.Path.PATH_PREFAB_UI + "UI_Dish", m_Cookhouse.m_DishBar.DishSeats[dish.seatIndex].m_AnchorDish);
                d.Open(ConfigManager.I.FoodDataConfig.GetData(dish.dishId));
                bool placeOk = m_DishBar.PlaceDish(d, null);
                if (!placeOk)
                {
                    d.gameObject.SetActive(false);
                    GameObject.Destroy(d.gameObject);
                }
                else
                {
                    d.OnDeliverDish = DeliverDish;
                }
            }
        }

        // Recording is on only for these removals and then turned off again, because the rebuild's
        // fade completion starts it again.
        if (DeleteRecords.Count > 0)
        {
            Recorder.StartRecord();
            DeleteRecords.ForEach(dd =>
            {
                Recorder.RecordeRemoveDish(dd.dishId, dd.seatIndex, dd.state);
            });
            Recorder.StopRecord();
        }

        for (int i = 0; i < oldCookhouse.m_PayArea.Length; i++)
        {
            RectTransform prePayArea = oldCookhouse.m_PayArea[i];
            UI_Coin[] coins = prePayArea.GetComponentsInChildren<UI_Coin>();
            if (coins == null || coins.Length <= 0)
            {
                continue;
            }

            for (int j = 0; j < coins.Length; j++)
            {
                Transform coinTransform = coins[j].transform;
                Vector3 pos = coinTransform.localPosition;
                // Coins keep their local position and move to the pay area with the same index, so
                // the new cookhouse needs a pay area for each old index.
                coinTransform.SetParent(m_Cookhouse.m_PayArea[i]);
                coinTransform.localPosition = pos;
            }
        }

        GameObject.Destroy(oldCookhouse.gameObject);
    }

    /// <summary>
    /// Fades out, hides the story view, fades back in, then clears the story flag, resumes time and
    /// restores the BGM.
    /// </summary>
    public void FinishViewStory()
    {
        CanvasManager.I.FadeOut(() =>
            {
                m_InGameStory.gameObject.SetActive(false);
                CanvasManager.I.FadeIn(() =>
                    {
                        m_IsViewStory = false;
                        ContinueGame();
                        SoundManager.I.PlaySound(SoundManager.BGM.INGAME);
                    });
            });
    }

    /// <summary>
    /// Sets the story flag, fades out, opens the story and fades in; the game is paused at once
    /// rather than after the fade. When the story ends, FinishViewStory runs and a STORY_ID check
    /// is queued.
    /// </summary>
    public void ViewStory(StroyDataConfig.Data storyData)
    {
        if (storyData == null)
        {
            return;
        }

        Action openAction = () =>
        {
            m_IsViewStory = true;
            CanvasManager.I.FadeOut(() =>
                {
                    m_InGameStory.Open(storyData, () =>
                        {
                            FinishViewStory();
                            NotifyStory(storyData.id);
                        });
                    CanvasManager.I.FadeIn(null);
                });
            PauseGame();
        };

        // With the menu open, the story opens from the menu's close callback.
        if (GameApplication.I.Menu.IsShowing)
        {
            CloseMainMenu(openAction);
        }
        else
        {
            openAction();
        }
    }

    /// <summary>
    /// Fills every free customer place up to CustomMaxNum.
    /// </summary>
    public void FullCustomerByChinDon()
    {
        int left = GameApplication.I.Player.CustomMaxNum - NumCurrCustomer;
        SpawnCustomerBatch(left);
    }

    private void CallVipByChinDon(bool isTicket)
    {
        TriggerVipVisit(isTicket);
    }

    /// <summary>
    /// Resumes the tutorial at its saved step when the scene opens; the counters decide whether a
    /// step's condition is already met, and the CallDish step is moved to Feed, saved and
    /// rechecked.
    /// </summary>
    private void CheckTutoProcess()
    {
        if (Tutorial.IsGameIntroTuto())
        {
            CheckTuto(Tutorial.Step.GameIntro);
            return;
        }

        if (Tutorial.IsCookingTuto() && GameApplication.I.Player.totalMadeDishNum >= 1)
        {
            CheckTuto(Tutorial.Step.Cooking);
            return;
        }

        if (Tutorial.IsMadeDishTuto() && GameApplication.I.Player.totalMadeDishNum >= 1)
        {
            CheckTuto(Tutorial.Step.MadeDish);
            return;
        }

        if (Tutorial.IsPayDishTuto() && GameApplication.I.Player.totalEatDishNum >= 1)
        {
            CheckTuto(Tutorial.Step.PayDish);
            return;
        }
        else if (Tutorial.IsCallDishTuto())
        {
            // let it go on ...
            Tutorial.CurrentStep = Tutorial.Step.Feed;
            Tutorial.DumpTutoStep();
            CheckTutoProcess();
            return;
        }

        if (Tutorial.IsFeedTuto() && GameApplication.I.Player.totalEatDishNum >= 2)
        {
            CheckTuto(Tutorial.Step.Feed);
            return;
        }
    }

    /// <summary>
    /// Shows the tutorial UI for a step when the tutorial is at it; finish callbacks chain the
    /// steps, for example Cooking to ChefIntro to BenchInto, and Feed to GoldIntro to LevelIntro.
    /// </summary>
    public bool CheckTuto(Tutorial.Step step)
    {
        switch (step)
        {
            case Tutorial.Step.GameIntro:
                {
                    if (!Tutorial.IsGameIntroTuto())
                    {
                        return false;
                    }

                    Hashtable args = new Hashtable();
                    args.Add(UI_Tutorial.KEY_CLICK_TRIGGER, (Action)(() =>
                            {
                                // SpawnCustomer with one argument is the random-customer overload,
                                // so this spawns a random customer with call-dish flag 2 when the
                                // queues are empty.
                                if (NumCurrCustomer <= 0)
                                {
                                    SpawnCustomer(2);
                                }
                            }));

                    args.Add(UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                if (m_Chef.ChefState == UI_Chef.State.Cooking)
                                {
                                    CheckTuto(Tutorial.Step.Cooking);
                                }
                                Tutorial.DumpTutoStep();
                            }));

                    CheckAndShowTuto(Tutorial.IsGameIntroTuto(), args);
                    return true;
                }
            case Tutorial.Step.Cooking:
                return CheckAndShowTuto(Tutorial.IsCookingTuto(), Utils.Prop(new Hashtable(), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                        {
                            CheckTuto(Tutorial.Step.ChefIntro);
                        })));
            case Tutorial.Step.ChefIntro:
                {
                    if (!Tutorial.IsChefIntroTuto())
                    {
                        break;
                    }
                    // The circle targets the chef's "Anchor Image" child in viewport space, nudged
                    // up and left by 0.05.
                    Vector3 pos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_Chef.transform.FindChild("Anchor Image").position);
                    pos.y += 0.05f;
                    pos.x -= 0.05f;

                    Hashtable hash = new Hashtable();
                    hash.Add(UI_Tutorial.KEY_CIRCLE_POS, pos);
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                CheckTuto(Tutorial.Step.BenchInto);
                            }));

                    return CheckAndShowTuto(Tutorial.IsChefIntroTuto(), hash);
                }
            case Tutorial.Step.BenchInto:
                {
                    if (!Tutorial.IsBenchIntroTuto())
                    {
                        break;
                    }

                    Vector3 pos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_Cookhouse.m_DishBar.DishSeats[0].m_AnchorDish.position);
                    return CheckAndShowTuto(Tutorial.IsBenchIntroTuto(), Utils.Prop(Utils.Prop(new Hashtable(), UI_Tutorial.KEY_CIRCLE_POS, pos), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                if (Tutorial.IsMadeDishTuto() && GameApplication.I.Player.totalMadeDishNum >= 1)
                                {
                                    CheckTuto(Tutorial.Step.MadeDish);
                                }
                                Tutorial.DumpTutoStep();
                            })));
                }
            case Tutorial.Step.MadeDish:
                {
                    if (!Tutorial.IsMadeDishTuto())
                    {
                        break;
                    }
                    // Expects a dish in seat 0 of the bar, which MadeDish only reaches after a
                    // dish is made.
                    Vector3 pos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_Cookhouse.m_DishBar.DishSeats[0].Dish.transform.position);
                    Hashtable hash = new Hashtable();
                    hash.Add(UI_Tutorial.KEY_CIRCLE_POS, pos);
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                Tutorial.DumpTutoStep();
                            }));

                    return CheckAndShowTuto(Tutorial.IsMadeDishTuto(), hash);
                }
            case Tutorial.Step.PayDish:
                return CheckAndShowTuto(Tutorial.IsPayDishTuto(), Utils.Prop(new Hashtable(), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                        {
                            if (NumCurrCustomer <= 0)
                            {
                                // Like the GameIntro step, this spawns a random customer with
                                // call-dish flag 1 when none are present.
                                SpawnCustomer(1);
                            }
                            Tutorial.DumpTutoStep();

                            if (m_Chef.ChefState == UI_Chef.State.Sleep)
                            {
                                m_Chef.ChefAwake();
                            }
                        })));
            case Tutorial.Step.CallDish:
                return CheckAndShowTuto(Tutorial.IsCallDishTuto(), Utils.Prop(new Hashtable(), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                        {
                            Tutorial.DumpTutoStep();
                        })));
            case Tutorial.Step.Feed:
                return CheckAndShowTuto(Tutorial.IsFeedTuto(), Utils.Prop(new Hashtable(), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                        {
                            CheckTuto(Tutorial.Step.GoldIntro);
                        })));
            case Tutorial.Step.GoldIntro:
                {
                    if (!Tutorial.IsGoldIntroTuto())
                    {
                        return false;
                    }
                    Vector3 pos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_InGameInfo.GetCoinFlyPos());
                    pos.x -= 0.08f;
                    Hashtable hash = new Hashtable();
                    Utils.Prop(Utils.Prop(hash, UI_Tutorial.KEY_CIRCLE_POS, pos), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                CheckTuto(Tutorial.Step.LevelIntro);
                            }));

                    return CheckAndShowTuto(Tutorial.IsGoldIntroTuto(), hash);
                }
            case Tutorial.Step.LevelIntro:
                {
                    if (!Tutorial.IsLevelIntroTuto())
                    {
                        return false;
                    }

                    Vector3 levelPos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_InGameInfo.GetLevelInfoPos());
                    Vector3 dishNumPos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_InGameInfo.GetDishNumPos());
                    levelPos.x += 0.02f;
                    // The circle sits halfway between the level text and the dish-count text
                    // vertically.
                    levelPos.y = (levelPos.y + dishNumPos.y) / 2;
                    Hashtable hash = new Hashtable();
                    Utils.Prop(Utils.Prop(hash, UI_Tutorial.KEY_CIRCLE_POS, levelPos), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                if (m_Chef.ChefState == UI_Chef.State.Sleep)
                                {
                                    CheckTuto(Tutorial.Step.ChefSleep);
                                }
                                Tutorial.DumpTutoStep();
                            }));

                    return CheckAndShowTuto(Tutorial.IsLevelIntroTuto(), hash);
                }
            case Tutorial.Step.ChefSleep:
                return CheckAndShowTuto(Tutorial.IsChefSleepTuto(), Utils.Prop(new Hashtable(), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                        {
                            CheckTuto(Tutorial.Step.AwakeChef);
                        })));
            case Tutorial.Step.AwakeChef:
                {
                    if (!Tutorial.IsAwakeChefTuto())
                    {
                        return false;
                    }

                    Vector3 pos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_Chef.transform.FindChild("Anchor Image").position);
                    Hashtable hash = new Hashtable();
                    hash.Add(UI_Tutorial.KEY_CIRCLE_POS, pos);
                    hash.Add(UI_Tutorial.KEY_CLICK_TRIGGER, (Action)(() =>
                            {
                                // Clicking the chef runs TmpAwakeChef, which unpauses briefly so
                                // the wake-up can start.
                                StartCoroutine(TmpAwakeChef());
                            }));
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                CheckTuto(Tutorial.Step.MenuIntro);
                            }));

                    return CheckAndShowTuto(Tutorial.IsAwakeChefTuto(), hash);
                }
            case Tutorial.Step.MenuIntro:
                {
                    if (!Tutorial.IsMenuIntroTuto())
                    {
                        return false;
                    }

                    // The tutorial calls this with a sub-step index and a finish action; each
                    // sub-step unpauses, opens the menu, shop or dialog, then on completion calls
                    // onFinish and pauses again.
                    Action<int, Action> triggerAction = (tStep, onFinish) =>
                    {
                        switch (tStep)
                        {
                            case 0:
                                {
                                    ContinueGame();
                                    Instance.ShowMainMenu(() =>
                                        {
                                            onFinish();
                                            PauseGame();
                                        });
                                    break;
                                }
                            case 1:
                                {
                                    ContinueGame();
                                    GameApplication.I.Menu.OpenShop(() =>
                                        {
                                            onFinish();
                                            PauseGame();
                                        });
                                    break;
                                }
                            case 2:
                                {
                                    ContinueGame();
                                    UI_CommonDialog.Create(UI_CommonDialog.Type.OK)
                        .SetContent(LocalizationManager.I.Get(LocalizationManager.Message.HINT_LACK_MONEY))
                        .SetButtonListener((ret) =>
                                {
                                    CloseMainMenu(() =>
                                        {
                                            // Closing the lack-of-money dialog closes the menu and
                                            // moves on to After_MenuIntro.
                                            CheckTuto(Tutorial.Step.After_MenuIntro);
                                        });
                                })
                        .Open(() =>
                                {
                                    onFinish();
                                    PauseGame();
                                });
                                    break;
                                }
                        }
                    };

                    Hashtable hash = new Hashtable();
                    hash.Add(UI_Tutorial.KEY_CIRCLE_POS, CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_BtnMenu.transform.position));
                    hash.Add(UI_Tutorial.KEY_CLICK_TRIGGER, triggerAction);
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                            }));

                    return CheckAndShowTuto(Tutorial.IsMenuIntroTuto(), hash);
                }
            case Tutorial.Step.After_MenuIntro:
                return CheckAndShowTuto(Tutorial.IsAfterMenuIntroTuto(), Utils.Prop(new Hashtable(), UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                        {
                            CheckTuto(Tutorial.Step.MenuIntro2);
                        })));
            case Tutorial.Step.MenuIntro2:
                {
                    if (!Tutorial.IsMenuIntro2Tuto())
                    {
                        return false;
                    }

                    Action<int, Action> triggerAction = (tStep, onFinish) =>
                    {
                        switch (tStep)
                        {
                            case 0:
                                {
                                    ContinueGame();
                                    Instance.ShowMainMenu(() =>
                                        {
                                            onFinish();
                                            PauseGame();
                                        });
                                    break;
                                }
                            case 1:
                                {
                                    ContinueGame();
                                    GameApplication.I.Menu.OpenGoal(() =>
                                        {
                                            onFinish();
                                            PauseGame();
                                        });
                                    break;
                                }
                        }
                    };

                    Action callback = () =>
                    {
                        CloseMainMenu(() =>
                                {
                                    CheckTuto(Tutorial.Step.ChinDon);
                                });
                    };

                    Hashtable hash = new Hashtable();
                    hash.Add(UI_Tutorial.KEY_CIRCLE_POS, CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_BtnMenu.transform.position));
                    hash.Add(UI_Tutorial.KEY_CLICK_TRIGGER, triggerAction);
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, callback);

                    return CheckAndShowTuto(Tutorial.IsMenuIntro2Tuto(), hash);
                }
            case Tutorial.Step.ChinDon:
                {
                    if (!Tutorial.IsChinDonTuto())
                    {
                        return false;
                    }

                    Action<int, Action> triggerAction = (tStep, onFinish) =>
                    {
                        switch (tStep)
                        {
                            case 0:
                                {
                                    ContinueGame();
                                    ShowGameLeaflet(() =>
                                        {
                                            onFinish();
                                            PauseGame();
                                        });
                                    break;
                                }
                        }
                    };

                    Action callback = () =>
                    {
                        CloseMainMenu(() =>
                                {
                                    CheckTuto(Tutorial.Step.After_MenuIntro2);
                                    // After the ChinDon step the first-game customer bonus is
                                    // given.
                                    SpawnCustomerForFirstGame();
                                });
                    };

                    Hashtable hash = new Hashtable();
                    Vector3 chindonPos = CanvasManager.I.CanvasCamera.WorldToViewportPoint(m_BtnChinDon.transform.position);
                    hash.Add(UI_Tutorial.KEY_CIRCLE_POS, chindonPos);
                    hash.Add(UI_Tutorial.KEY_CLICK_TRIGGER, triggerAction);
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, callback);

                    // The step check already returned above, so true is passed here.
                    return CheckAndShowTuto(true, hash);
                }
            case Tutorial.Step.After_MenuIntro2:
                {
                    Action<int, Action> triggerAction = (tStep, onFinish) =>
                    {
                        if (tStep == 1)
                        {
                            ContinueGame();
                            // Uses queue index 1, so at least two queues must be assigned; queue 1
                            // pays the tutorial amount and one chin-don ticket is added and saved.
                            UI_CustomerQueue queue = m_CtmQueues[1];
                            SoundManager.I.PlaySound(SoundManager.SE.GET_OMIYAGE);

                            queue.PayMoney(ConfigManager.I.OtherDataConfig.TutoPay, queue.transform.position, () =>
                                    {
                                        SoundManager.I.PlaySound(SoundManager.SE.CUSTOMER_PAY);
                                        PauseGame();
                                        onFinish();
                                    });

                            GameApplication.I.Player.chinDonTicketNum++;
                            GameApplication.I.DumpGameData();
                        }
                    };

                    Hashtable hash = new Hashtable();
                    hash.Add(UI_Tutorial.KEY_CLICK_TRIGGER, triggerAction);
                    hash.Add(UI_Tutorial.KEY_FINISH_CALLBACK, (Action)(() =>
                            {
                                Tutorial.DumpTutoStep();
                            }));

                    return CheckAndShowTuto(Tutorial.IsAfterMenuIntro2Tuto(), hash);
                }
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Creates and opens a tutorial with the arguments only when the step applies; returns whether
    /// one was shown.
    /// </summary>
    private bool CheckAndShowTuto(bool shouldTuto, Hashtable args = null)
    {
        if (!shouldTuto)
        {
            return false;
        }
        UI_Tutorial t = GameApplication.I.CreateAndGetTutorial();
        t.Open(args);
        return true;
    }

    /// <summary>
    /// Unpauses for three end-of-frame waits so the chef's wake-up can start, then pauses again.
    /// </summary>
    IEnumerator TmpAwakeChef()
    {
        ContinueGame();
        m_Chef.ChefAwake();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        PauseGame();
    }

    /// <summary>
    /// When the menu is showing this only closes it; otherwise it asks before quitting the
    /// application.
    /// </summary>
    public void QuitGame()
    {
        if (GameApplication.I.Menu.IsShowing)
        {
            CloseMainMenu(null);
            return;
        }

        UI_CommonDialog.Create(UI_CommonDialog.Type.YesNo)
                .SetContent(LocalizationManager.I.Get(LocalizationManager.Message.HINT_QUIT_GAME))
                .SetButtonListener((ret) =>
                {
                switch (ret)
                {
                    case UI_CommonDialog.DialogResult.Yes:
                        {
                            Application.Quit();
                            break;
                        }
                }
            })
                .Show();
    }

    private void TutoBonus()
    {
        SpawnCustomerForFirstGame();
    }

    /// <summary>
    /// Returns null before the cookhouse exists; the index is not range-checked.
    /// </summary>
    public RectTransform GetPayAreaByIndex(int index)
    {
        if (m_Cookhouse == null)
        {
            return null;
        }

        return m_Cookhouse.m_PayArea[index];
    }

}
