/*
 * Each test opens the menu from a running restaurant, walks its pages through Run commands, and
 * checks three things: the gold left, the player model, and the lines of the "show" dump. Gold is
 * set directly to the amount a case needs. Prices show in the dialog texts, for example 2000 for
 * shop 2 and 1000 for the dress. Dialog builds the exact dump line of a dialog body, so a
 * localized message is matched in full. The shop test quits and calls Start(6) to show the
 * purchase was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 13, 14, 15, 19, 23 and 25: the menu, its shop, owner and collection pages, the back key,
/// the localized labels.
/// No VIP comes by (his goal would open the menu over the page a test is on).
/// </summary>
public class MenuTests : GameTest
{
    private static PlayerModel Player { get { return GameApplication.I.Player; } }

    private static UI_InGame StartWithGold(int gold)
    {
        var ingame = StartRestaurant();
        // The chance is written into the config data after StartRestaurant, in the same string
        // form that the data holds.
        ConfigManager.I.OtherDataConfig.DataDic["vip_appear_per"] = "0";
        Player.gold = gold;
        return ingame;
    }

    private static string Dialog(LocalizationManager.Message message, params object[] args)
    {
        return "text   Content: " + LocalizationManager.I.Get(message, args);
    }

    /// <summary>
    /// The click target used to buy shop 2, as the shopId checks below show.
    /// </summary>
    private const string Shop2 = "click UI_MenuItem_Shop(Clone)/Click#2";

    [Fact]
    public void TheMenuOpensSwitchesToAPageWithASquashGoesBackAndClosesToTheRestaurantMusic()
    {
        StartWithGold(0);
        Run("click Game Menu", "wait 1");
        Assert.True(GameApplication.I.Menu.IsShowing);
        var screen = Run("show");
        Assert.Contains("button Menu Owner", screen);
        Assert.Contains("music  bgm_menu", screen);

        Run("click Menu Vip", "wait 0.3");
        // 0.3 seconds after the click, the menu root is squashed below a fifth of its width. By
        // 0.8 seconds the VIP page has replaced the main menu.
        Assert.True(GameApplication.I.Menu.transform.Find("Menu Root").localScale.x < 0.2f);
        Run("wait 0.5");
        screen = Run("show");
        Assert.Contains("text   Title: VIP", screen);
        Assert.DoesNotContain("button Menu Owner", screen);

        Run("click Menu Back", "wait 1");
        screen = Run("show");
        Assert.Contains("button Menu Owner", screen);
        Assert.DoesNotContain("text   Title: VIP", screen);

        Run("click Menu Close", "wait 1");
        Assert.False(GameApplication.I.Menu.IsShowing);
        screen = Run("show");
        Assert.Contains("music  bgm_ingame", screen);
        Assert.DoesNotContain("button Menu Owner", screen);
    }

    [Fact]
    public void BuyingTheNextShopMovesTheRestaurantIntoItsBiggerKitchenAndIsSaved()
    {
        var ingame = StartWithGold(2000);
        Run("click Game Menu", "wait 1", "click Menu Shop", "wait 1", Shop2, "wait 1", "click Button Yes", "wait 1");
        // Exactly 2000 gold buys shop 2 at its price of 2000, which leaves 0.
        Assert.Equal(0, Player.gold);
        Assert.Equal(2, Player.shopId);
        var shop = ConfigManager.I.ShopDataConfig.GetData(2);
        // The new shop's data sets both the customer limit and the number of dish seats on the
        // bar.
        Assert.Equal(shop.default_visitors, Player.CustomMaxNum);
        Assert.Equal(shop.default_stock, Object.FindObjectOfType<UI_DishBar>().DishSeats.Count);
        Assert.Contains("image  Game Bg: shop_bg_02", Run("show"));

        // Clicking a shop that is already owned shows its info pop instead of a purchase.
        Run(Shop2, "wait 1");
        Assert.Contains("text   Pop Name: " + shop.name, Run("show"));

        // The 40-second wait lets the restaurant fill up to the new shop's visitor count.
        Run("click Shop Pop Close", "click Menu Close", "wait 40");
        Assert.Equal(shop.default_visitors, ingame.NumCurrCustomer);
        Run("quit");
        Start(6);
        Assert.Equal(2, Player.shopId);
        Assert.True(Player.HasOwnedShop(2));
    }

    [Fact]
    public void AShopPurchaseAsksTooLittleGoldSaysSoAndNoKeepsTheGold()
    {
        // 1999 is one gold short of shop 2's price of 2000.
        StartWithGold(1999);
        Run("click Game Menu", "wait 1", "click Menu Shop", "wait 1", Shop2, "wait 1");
        Assert.Contains(Dialog(LocalizationManager.Message.HINT_LACK_MONEY), Run("show"));

        Run("click Button OK", "wait 1");
        // 2500 is enough to buy, so the confirmation is shown, and answering No leaves all 2500.
        Player.gold = 2500;
        Run(Shop2, "wait 1");
        Assert.Contains(Dialog(LocalizationManager.Message.MENU_SHOP2_UPGRADE, "Corner Cafe", 2000), Run("show"));
        Run("click Button No", "wait 1");
        Assert.Equal(2500, Player.gold);
        Assert.False(Player.HasOwnedShop(2));
    }

    [Fact]
    public void TheOwnerPageSellsWearsAndTakesOffADressAndHiresAHelperWhoCooksAlong()
    {
        StartWithGold(10000);
        Run("click Game Menu", "wait 1", "click Menu Owner", "wait 1", "click UI_MenuItem(Clone)/Click#1", "wait 1");
        Assert.Contains(Dialog(LocalizationManager.Message.BUY_CHEF_DRESS_HINT, "Sailor Suit", 1000), Run("show"));
        // Two Yes answers confirm the dress: 10000 minus the price of 1000 leaves 9000.
        Run("click Button Yes", "wait 1", "click Button Yes", "wait 1");
        Assert.Equal(9000, Player.gold);
        Assert.Equal(1, Player.chefDressId);
        var screen = Run("show");
        Assert.Contains("image  Sprite: avater_01", screen);
        // Once the dress is owned, its tile no longer shows the price.
        Assert.DoesNotContain("text   Value: 1000 G", screen);
        Run("click Menu Back", "wait 1");
        Player.unLockedLaborer.Add(1); // as moving to shop 2 (part_unlock 1) does
        // the fifth dish of the menu is the dress's Salmon Rice
        Assert.Contains("image  Image: food_0004", Run("show"));

        Run("click Menu Owner", "wait 1", "click UI_MenuItem(Clone)/Click#1", "wait 1");
        // Clicking the dress that is worn offers to take it off, and chefDressId -1 means none is
        // worn.
        Assert.Contains(Dialog(LocalizationManager.Message.REMOVE_CHEF_DRESS), Run("show"));
        Run("click Button Yes", "wait 1");
        Assert.Equal(-1, Player.chefDressId);

        float speed = Player.CookingSpeed;
        Run("click Tab Laborer", "wait 1", "click UI_MenuItem(Clone)/Click#2", "wait 1");
        // A locked helper only shows the unlock hint.
        Assert.Contains(Dialog(LocalizationManager.Message.LABORER_UNLOCK_HINT), Run("show"));
        // the helper's tile, shown locked before, no longer looks locked
        var helper = Object.FindObjectsOfType<UI_MenuItem>().Single(i => i.Data == ConfigManager.I.WorkerDataConfig.GetData(1));
        Assert.True(helper.transform.Find("Name").GetComponent<UnityEngine.UI.Outline>().enabled);
        Run("click Button OK", "wait 1", "click UI_MenuItem(Clone)/Click#1", "wait 1", "click Button Yes", "wait 1");
        // The helper costs 500, since 9000 falls to 8500, and he adds 0.5 to the cooking speed.
        Assert.Equal(8500, Player.gold);
        Assert.Equal(speed + 0.5f, Player.CookingSpeed);
        Assert.Single(Object.FindObjectsOfType<UI_Laborer>());
        Run("click UI_MenuItem(Clone)/Click#1", "wait 1");
        Assert.Contains("text   Pop Desc: A round kitten who chops vegetables.", Run("show"));
    }

    /// <summary>Job 25: a label shows its key's row of the localization file.</summary>
    [Fact]
    public void ALabelShowsItsKeysRowOfTheLocalizationFile()
    {
        StartWithGold(0);
        Run("click Game Menu", "wait 1", "click Menu Other", "wait 1");
        // The file is read from the test output folder. The second comma-separated column of the
        // row is the label text, so "menu_other_law,X" gives X.
        var file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Data", "Localization.csv");
        var row = System.IO.File.ReadLines(file).Single(l => l.StartsWith("menu_other_law,"));
        Assert.Contains("text   Law: " + row.Split(',')[1], Run("show"));
    }

    [Fact]
    public void TheCollectionPagesListVipsGiftsRecipesGoalsStoriesAndTheOtherPages()
    {
        StartWithGold(0);
        Player.unlockedVips.Add(1);
        Player.acceptVipGoods.Add(1);
        Run("click Game Menu", "wait 1", "click Menu Vip", "wait 1", "click Menu Back", "wait 1");
        // VIP 2 is unlocked while the page is closed, and the page is then opened again for the
        // checks that follow.
        Player.unlockedVips.Add(2);
        Run("click Menu Vip", "wait 1", "click UI_MenuItem_VIP(Clone)/Click#2", "wait 1");
        var screen = Run("show");
        // his tile, shown locked before, no longer looks locked
        Assert.True(Host.FindObject("UI_MenuItem_VIP(Clone)/Value#2").GetComponent<UnityEngine.UI.Outline>().enabled);
        Assert.Contains("text   Vip Num: :2/" + ConfigManager.I.VipDataConfig.list.Count, screen);
        Assert.Contains("text   Present Num: :1", screen);
        Assert.Contains("text   Pop Vip Name: Captain Paws", screen);

        Run("click Vip Pop Close", "click Menu Back", "wait 1", "click Menu Goods", "wait 1", "click UI_GoodsItem(Clone)/Button#1", "wait 1");
        screen = Run("show");
        Assert.Contains("text   Finish Num: (1/" + ConfigManager.I.GiftDataConfig.list.Count + ")", screen);
        Assert.Contains("text   Pop Good Name: Silk Ribbon", screen);
        Run("click shutBut", "wait 1");
        Assert.DoesNotContain("text   Pop Good Name: Silk Ribbon", Run("show"));

        Run("click Menu Back", "wait 1", "click Menu Food", "wait 1", "click r", "wait 1");
        // The r arrow shows a recipe that is still locked, with its level hint, and l goes back to
        // Rice Ball.
        Assert.Contains("text   Hint: Opens at Lv.5", Run("show"));
        Run("click l", "wait 1");
        Assert.Contains("text   Name: Rice Ball", Run("show"));

        Run("click Menu Back", "wait 1", "click Menu Goal", "wait 1");
        // Goal progress is shown as a count over a two-digit total, for the main goals and for the
        // sub goals.
        Assert.Contains("text   Progress: 0/06", Run("show"));
        Run("click Sub Goal", "wait 1");
        Assert.Contains("text   Progress: 0/13", Run("show"));

        Run("click Menu Back", "wait 1", "click Menu Other", "wait 1", "click Credit", "wait 1");
        Assert.Contains("text   Credit Page Title: Credits", Run("show"));
        Run("click Menu Back", "wait 1", "click Law", "wait 1");
        screen = Run("show");
        Assert.DoesNotContain("text   Credit Page Title: Credits", screen);
        Assert.Contains("text   Law Page Title: Legal Notice", screen);
        Run("click Law Page Close", "wait 1");
        Assert.DoesNotContain("text   Law Page Title: Legal Notice", Run("show"));

        Player.unLockMainStoryIndex = 2;
        Run("click Menu Back", "wait 1", "click Menu Story", "wait 1");
        screen = Run("show");
        Assert.Equal(ConfigManager.I.StroyDataConfig.list.Count, screen.Count(l => l == "button Item"));
        // With unLockMainStoryIndex at 2, two items show the unlock icon, and each story in the
        // data has one item.
        Assert.Equal(2, screen.Count(l => l == "image  Unlock Icon: story_unlock"));
        Run("click UI_StoryItem(Clone)/Item#1", "wait 3");
        Assert.Contains("image  Story Image: op_01", Run("show"));
    }

    [Fact]
    public void TheBackKeyClosesTheMenuElseAsksToQuitAndNoKeepsTheGameRunning()
    {
        var ingame = StartWithGold(0);
        // The back key with the menu open closes it and does not ask to quit.
        Run("click Game Menu", "wait 1", "key escape", "wait 1");
        Assert.False(GameApplication.I.Menu.IsShowing);
        var screen = Run("show");
        Assert.Contains("music  bgm_ingame", screen);
        Assert.DoesNotContain(Dialog(LocalizationManager.Message.HINT_QUIT_GAME), screen);

        Run("key escape", "wait 1");
        Assert.Contains(Dialog(LocalizationManager.Message.HINT_QUIT_GAME), Run("show"));
        Run("click Button No", "wait 1");
        Assert.False(Application.isQuitting);
        Assert.DoesNotContain(Dialog(LocalizationManager.Message.HINT_QUIT_GAME), Run("show"));
        int customers = ingame.NumCurrCustomer;
        // Waiting one customer interval plus half a second brings a new customer, which shows the
        // game kept running after No.
        Run("wait " + (ConfigManager.I.OtherDataConfig.CustomerVisiteSpd + 0.5f));
        Assert.True(ingame.NumCurrCustomer > customers);
    }
}
