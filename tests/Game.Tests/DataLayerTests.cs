using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start's data step: the tables, and the player's save through SaveData.</summary>
public class DataLayerTests : GameTest
{
    [Fact]
    public void InitConfigLoadsEveryTableAndSavesRoundTrip()
    {
        ConfigManager.I.InitConfig();

        Assert.Equal("Street Stall", ConfigManager.I.ShopDataConfig.GetData(1).name);
        Assert.Equal(5, ConfigManager.I.ChefDataConfig.GetData(1).next);
        Assert.Equal("Rice Ball", ConfigManager.I.FoodDataConfig.GetData(1).name);
        Assert.Equal(4, ConfigManager.I.AvatarDataConfig.GetData(1).dish_id);
        Assert.NotNull(ConfigManager.I.WorkerDataConfig.GetData(1));
        Assert.NotNull(ConfigManager.I.VipDataConfig.GetData(1));
        Assert.NotNull(ConfigManager.I.GiftDataConfig.GetData(1));
        Assert.NotNull(ConfigManager.I.AchievementDataConfig.GetData(1));
        Assert.NotNull(ConfigManager.I.CatTwitterDataConfig.GetData(1));
        Assert.True(ConfigManager.I.StroyDataConfig.GetMainStoryNum() > 1);
        Assert.NotNull(ConfigManager.I.TutoConfig.GetData(1));
        Assert.False(string.IsNullOrEmpty(ConfigManager.I.SoundDataConfig.GetAudioName("BGM", "INGAME")));
        Assert.True(ConfigManager.I.OtherDataConfig.CustomerVisiteSpd > 0);

        ConfigManager.I.GameData.bgmVolumn = 0.25f;
        ConfigManager.I.GameData.Save();
        var ex = new PlayerDataEx();
        ex.lastCheckShareEatNum = 7;
        SaveData.Save(SaveData.CommonKeys.PlayerDataEx, ex);
        Engine.Reset();

        ConfigManager.I.InitConfig();
        Assert.Equal(0.25f, ConfigManager.I.GameData.bgmVolumn);
        PlayerDataEx loaded;
        Assert.True(SaveData.Load(SaveData.CommonKeys.PlayerDataEx, out loaded));
        Assert.Equal(7, loaded.lastCheckShareEatNum);
    }

    [Fact]
    public void PlayerModelSavedAndLoadedIsRefreshedFromTheTables()
    {
        ConfigManager.I.InitConfig();
        var player = new PlayerModel { chefLevel = 2, chefDressId = 1, shopId = 2, gold = 1234 };
        player.pushedCatTwitter.Add(new PlayerModel.CatTwitter { id = 3, state = (int)PlayerModel.CatTwitter.STATE.READ });
        SaveData.Save(SaveData.CommonKeys.PlayerData, player);
        Engine.Reset();

        PlayerModel loaded;
        Assert.True(SaveData.Load(SaveData.CommonKeys.PlayerData, out loaded));
        loaded.RefreshPlayInfo();

        Assert.Equal(1234, loaded.gold);
        Assert.True(loaded.pushedCatTwitter.Single().IsRead);
        Assert.Equal(2, loaded.ChefModel.level);
        Assert.Equal(1, loaded.ChefDressModel.id);
        Assert.Equal("Corner Cafe", loaded.ShopInfo.name);
        Assert.Equal(loaded.ShopInfo.default_visitors, loaded.CustomMaxNum);
    }
}
