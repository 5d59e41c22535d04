/*
 * Holds the player's serializable progress: counters, gold, unlocked and hired workers, shops,
 * achievements, VIPs and dress. RefreshPlayInfo looks up config rows for the current chef level,
 * dress id and shop id and caches them in ChefModel, ChefDressModel and ShopInfo. The derived
 * members read those cached rows, so RefreshPlayInfo must run first and again after any of the
 * three ids change.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerModel
{
    public int chefLevel;
    public int chefDressId;
    public int shopId;
    public int unLockMainStoryIndex;
    public int unLockSubStoryIndex;
    public int chinDonTicketNum;
    
    public bool firstInGame;
    public int lastCheckReviewEatNum;
    public bool hasReviewGame;
    
    public int totalMadeDishNum;
    public int totalEatDishNum;
    public int totalRepairShopTimes;
    public int toalChindonNum;
    public int totalViewAdNum;
    
    public int gold;
    public int totalGainGold;
    
    public int dishNumLvlUp;
    
    public List<int> unLockedLaborer = new List<int>();
    public List<int> hiredLaborer = new List<int>();
    
    //初始引导
    public int tutoStep = 1;
    
    public List<CatTwitter> pushedCatTwitter = new List<CatTwitter>();
    
    //解锁成就列表
    public List<int> achievements = new List<int>();
    
    //解锁的关卡
    public List<UnlockedShop> unlockedShops = new List<UnlockedShop>();
    
    //解锁的贵族
    public List<int> unlockedVips = new List<int>();
    
    //贵族点的礼物
    public List<int> acceptVipGoods = new List<int>();
    
    //拥有的服装
    public List<int> ownedDress = new List<int>();
    
    public MasterDataConfig.Data ChefModel
    {
        get;
        set;
    }
    
    public AvatarDataConfig.Data ChefDressModel
    {
        get;
        set;
    }
    
    public ShopDataConfig.Data ShopInfo
    {
        get;
        set;
    }
    
    
    public class CatTwitter
    {
        public int id;
        public int state;
        public enum STATE { NOT_READ = 0, READ = 1, VIEWED = 2 }
        
        /// <summary>
        /// IsNewToRead is true only for READ, while IsRead is true for READ or VIEWED. A NOT_READ
        /// entry makes both false.
        /// </summary>
        public bool IsNewToRead
        {
            get { 
                return state == (int)STATE.READ;
            }
        }
        
        public bool IsRead
        {
            get { 
                return state == (int)STATE.READ || state == (int)STATE.VIEWED;
            }
        }
    }
    
    public void RefreshPlayInfo()
    {
        // These rows stay cached until the next call, so ChefModel keeps the old level's data
        // after chefLevel changes until this runs again.
        ChefModel = ConfigManager.I.ChefDataConfig.GetData(chefLevel);
        ChefDressModel = ConfigManager.I.AvatarDataConfig.GetData(this.chefDressId);
        ShopInfo = ConfigManager.I.ShopDataConfig.GetData(this.shopId);
    }
    
    /// <summary>
    ///cooking speed of player 
    /// </summary>
    public float CookingSpeed 
    {
        get {
            // Starts from the chef's own speed and adds each hired worker's speed, skipping ids
            // with no config row. Example: chef speed 1.0 with workers of speed 0.2 and 0.3 gives
            // 1.5. The hired list is read from the player held by GameApplication.
            float result = this.ChefModel.speed;
        
            foreach(int id in Singleton<GameApplication>.I.Player.hiredLaborer)
            {
                WorkerDataConfig.Data workerData = ConfigManager.I.WorkerDataConfig.GetData(id);
                if (workerData != null)
                {
                    result += workerData.speed;
                }
            }
            
            return result;
        }
    }
    
    /// <summary>
    /// 店铺Dish默认数量（INGame会累加）
    /// </summary>
    public int DishStockNum
    {
        get{
            return ShopInfo.default_stock;
        }
    }
    
    /// <summary>
    /// 最大客户数量
    /// </summary>
    public int CustomMaxNum
    {
        get{
            return ShopInfo.default_visitors;
        }
    }
    
    public int LaborerUnLock
    {
        get{ return ShopInfo.part_unlock; }
    }
    
    
    
    public bool HasUnLockedShop(int shopId)
    {
        // A shop counts as unlocked as soon as it has an entry in unlockedShops, whatever its
        // isOwned flag. HasOwnedShop also needs that flag set.
        return unlockedShops.Find(shop => {return shop.shopId == shopId;}) != null;
    }
    
    public bool HasOwnedShop(int shopId)
    {
        UnlockedShop shop = unlockedShops.Find(_shop => {return _shop.shopId == shopId;});
        if (shop != null)
        {
            return shop.isOwned;
        }
        return false;
    }
    
    public bool IsLevelMax()
    {
        return this.chefLevel >= 12;
    }
    
    public int GetCurrMainDishId()
    {
        // A dish id of zero or below falls back to 12, so a level row with no dish still yields a
        // dish id.
        int mainDishId = ChefModel.dishid;
        if (mainDishId <= 0)
        {
            mainDishId = 12;
        }
        return mainDishId;
    }
    
    
    
    [Serializable]
    public class UnlockedShop
    {
        /// <summary>
        /// Starting at -1 means an entry that was never assigned matches a shop lookup only for -1.
        /// </summary>
        public int shopId = -1;
        public int repairState = 0;
        public bool isOwned = false;
    }
}
