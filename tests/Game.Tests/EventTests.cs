/*
 * The tests drive the game with Run command strings (click, drag, key, wait in seconds, show,
 * quit) and then check two things: the player model, and the lines that "show" returns. Each line
 * starts with a kind label padded to a fixed width, such as "text   ", "image  ", "music  " or
 * "button ", so most assertions match whole lines. StartWith sets the chances in the config before
 * the game clock runs, so they are in force from the first dish. Two tests quit and call Start(6),
 * then read the model again, to show that a result was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9, 10, 11, 12 and 18: goals, the VIP visit, the present box, the story reader, the cat
/// feed. Chances that would bring other pop-ups are set in the data, as the tables allow. The
/// VIP's wait and fever run on the real clock (DateTime.Now): a test sets the wait to 0 in the data,
/// and puts the fever's start back by the fever time, as a visit restored from the record does.
/// </summary>
public class EventTests : GameTest
{
    /// <summary>
    /// The command names objects by their path, as in "drag source &gt; target": the dish on seat 1
    /// goes to the first customer in the queue.
    /// </summary>
    private const string ServeDish = "drag Anchor Seat 1/UI_Dish(Clone) > Queue 1/UI_Customer(Clone)";
    /// <summary>A present may come after any dish (one roll in a hundred even at a chance of 0).</summary>
    private const string ClosePresent = "click Button Ignore Present";

    private static PlayerModel Player { get { return GameApplication.I.Player; } }

    /// <summary>A restaurant with the bar full, with a VIP and a present each one dish in N (0: none).</summary>
    private static UI_InGame StartWith(string vipPer, string presentPer)
    {
        // The values go into DataDic as strings, the same form the config holds them in. They are
        // written after StartRestaurant and before the 26-second wait, so every customer and dish
        // in that wait already uses them.
        var ingame = StartRestaurant();
        var data = ConfigManager.I.OtherDataConfig.DataDic;
        data["vip_appear_per"] = vipPer;
        data["master_present_per"] = presentPer;
        data["ad_mobile_close_appear_per"] = "0";
        data["vip_hit_chance_nomal"] = "100"; // no VIP with a goal of his own
        Run("wait 26");
        return ingame;
    }

    /// <summary>
    /// The expected text is built from the localization messages and their arguments, so these
    /// assertions follow the localization data rather than fixed English.
    /// </summary>
    private static string Text(LocalizationManager.Message message, params object[] args)
    {
        return LocalizationManager.I.Get(message, args);
    }

    [Fact]
    public void TheTenthDishUnlocksAMainGoalOpensItsPageUnlocksTheStoryAndPostsToTheFeed()
    {
        StartWith("0", "0");
        // Starting from 9, the one dish served next brings the count to 10, which is exactly the
        // goal "Serve 10 dishes".
        Player.totalEatDishNum = 9;
        int story = Player.unLockMainStoryIndex;
        Run(ServeDish, "wait 2", ClosePresent, "wait 1");

        Assert.Contains(1, Player.achievements);
        Assert.Equal(story + 1, Player.unLockMainStoryIndex);
        // Reaching the goal opens the menu by itself, on that goal's page, with the unlock sound
        // in the sound line.
        Assert.True(GameApplication.I.Menu.IsShowing);
        var screen = Run("show");
        Assert.Contains(screen, l => l.StartsWith("sounds") && l.Contains("se_unlock_achievement"));
        Assert.Contains("text   Desc: Serve 10 dishes", screen);
        Assert.Contains("image  Finish: goal_finish", screen);

        // The feed post for goal 1 arrives two seconds later, and the badge count shows it.
        Run("wait 2");
        Assert.Equal(1, Player.pushedCatTwitter.Single().id);
        Assert.Contains("text   Num: 1", Run("show"));
        // Quitting and starting again shows the goal was saved with the player's record.
        Run("quit");
        Start(6);
        Assert.Contains(1, Player.achievements);
    }

    [Fact]
    public void ATappedVipStartsTheFeverServedHisOrderHePaysABonusAndLeavesHisSouvenir()
    {
        // A VIP chance of "1" means one in one dish, so the dish served next brings a VIP for
        // sure.
        var ingame = StartWith("1", "0");
        Run(ServeDish, "wait 2", ClosePresent, "wait 1", "click Menu Close", "wait 1");
        var vip = Object.FindObjectOfType<UI_InGameVipController>();
        Assert.True(vip.IsVipVisiting());
        // The VIP moving between two frames a second apart shows that he walks in on his own.
        float x = vip.VipCustomer.transform.position.x;
        Run("wait 1");
        Assert.NotEqual(x, vip.VipCustomer.transform.position.x);

        var data = ConfigManager.I.VipDataConfig.GetData(vip.VipCustomer.ID);
        Run("click Vip Customer", "wait 1");
        // The dialog title carries the VIP's name from VipDataConfig, looked up by the customer's
        // ID.
        Assert.Contains("text   Title: " + Text(LocalizationManager.Message.INGAME_VIP_COMING, data.name), Run("show"));
        Run("click Button Close Dialog", "wait 1");
        var screen = Run("show");
        // Closing the dialog starts the fever: fever music, a 60-second countdown, and an order of
        // three dishes.
        Assert.Contains("music  bgm_fever", screen);
        Assert.Contains("text   Vip Countdown: " + Text(LocalizationManager.Message.INGAME_VIP_COUNTDOWN, 60), screen);
        Assert.Equal(3, vip.VipCustomer.CallDishs.Count);

        int customers = ingame.NumCurrCustomer;
        // Each round hands both seat dishes to the VIP, clicks Anchor Image and waits 4 seconds.
        // The round stops once a dialog's close button shows, and the cap of 10 rounds stops the
        // loop from running forever.
        for (int i = 0; i < 10 && !Run("show").Contains("button Button Close Dialog"); i++)
            Run("drag Anchor Seat 1/UI_Dish(Clone) > Vip Customer", "drag Anchor Seat 2/UI_Dish(Clone) > Vip Customer", "click Anchor Image", "wait 4");
        Assert.Equal(customers, ingame.NumCurrCustomer);
        screen = Run("show");
        Assert.Contains("text   Title: " + Text(LocalizationManager.Message.INGAME_VIP_SATISFY), screen);
        // The number after the prefix is parsed, so "text   Bonus: +120" gives 120. Single fails
        // unless exactly one bonus line is shown.
        int bonus = int.Parse(screen.Single(l => l.StartsWith("text   Bonus: +")).Substring("text   Bonus: +".Length));
        Assert.True(bonus > 0);

        // Gold is read while the satisfied dialog is still open, so the later check counts only
        // what is paid from this point on.
        int gold = Player.gold;
        Run("click Button Close Dialog", "wait 1");
        Assert.Contains("text   Present Title: " + ConfigManager.I.GiftDataConfig.GetData(data.omiyage_id).name, Run("show"));
        Assert.Contains(data.omiyage_id, Player.acceptVipGoods);
        Run("click Anchor Present", "wait 3");
        Assert.Equal(gold + bonus, Player.gold);
        Assert.False(vip.IsVipVisiting());
        Assert.Contains("music  bgm_ingame", Run("show"));
        Run("click Game Menu", "wait 1", "click Menu Goods", "wait 1");
        // One souvenir is counted among the six listed on the goods page.
        Assert.Contains("text   Finish Num: (1/6)", Run("show"));
    }

    [Fact]
    public void AVipLeftAloneLeavesAfterHisWaitAndOneWhoseFeverRunsOutLeavesUnsatisfied()
    {
        StartWith("1", "0");
        var data = ConfigManager.I.OtherDataConfig.DataDic;
        // With a wait of 0, the VIP leaves at once, so no Vip Customer object is left by the time
        // the menu closes.
        data["vip_wait_time"] = "0";
        Run(ServeDish, "wait 2", ClosePresent, "wait 1", "click Menu Close", "wait 1");
        Assert.Null(Host.FindObject("Vip Customer"));

        // The wait is set back to 30 so that the VIP from the next dish stays long enough to be
        // tapped.
        data["vip_wait_time"] = "30";
        int gold = Player.gold;
        Run("drag Anchor Seat 2/UI_Dish(Clone) > Queue 2/UI_Customer(Clone)", "wait 2", ClosePresent, "wait 1", "click Vip Customer", "wait 1", "click Button Close Dialog", "wait 1");
        var vip = Object.FindObjectOfType<UI_InGameVipController>();
        // the fever's time runs on the real clock: its start is put back by that time
        vip.m_StartTime = System.DateTime.Now.AddSeconds(-ConfigManager.I.OtherDataConfig.VipFeverTime);
        // One second after the start is moved back, the countdown finds the whole fever time used
        // up.
        Run("wait 1");
        var screen = Run("show");
        Assert.Contains("text   Title: " + Text(LocalizationManager.Message.INGAME_VIP_UNSATISFY), screen);
        Assert.Contains("image  Anchor Unsatisfy: vip_unsatisfy", screen);

        Run("click Button Close Dialog", "wait 2");
        Assert.False(vip.IsVipVisiting());
        // A VIP who leaves unsatisfied gives no souvenir and no gold.
        Assert.Empty(Player.acceptVipGoods);
        Assert.Equal(gold, Player.gold);
        screen = Run("show");
        Assert.Contains("music  bgm_ingame", screen);
        Assert.DoesNotContain(screen, l => l.StartsWith("text   Vip Countdown"));
    }

    [Fact]
    public void AfterADishTheMastersPresentPlaysItsClipThenOpensForCoinsThatCloseCollects()
    {
        // Here the VIP chance is 0 and the present chance is one in one dish.
        StartWith("0", "1");
        Run(ServeDish, "wait 1");
        var screen = Run("show");
        Assert.Contains("image  Present Anim: chef_present", screen);
        Assert.Contains(screen, l => l.StartsWith("sounds") && l.Contains("se_present"));
        // The open button appears only after the clip has played. Time scale 0 keeps the game
        // paused while the box is shown.
        Assert.DoesNotContain("button Button Open Present", screen);
        Run("wait 1");
        Assert.Contains("button Button Open Present", Run("show"));
        Assert.Equal(0f, Time.timeScale);

        int gold = Player.gold;
        Random.seed = 1; // the box's roll (coins or the ad panel) comes out coins
        Run("click Button Open Present");
        // The coins spawned under Coins Parent add up to MasterPresentCoin1.
        Assert.Equal(ConfigManager.I.OtherDataConfig.MasterPresentCoin1, Host.FindObject("Coins Parent").GetComponentsInChildren<UI_Coin>().Sum(c => c.Data.GetValue()));
        // Closing the box collects the coins, restores the time scale and removes the box.
        // FindObject's result goes into Assert.False, so a missing object reads as false.
        Run("click Button Close Present", "wait 3");
        Assert.Equal(gold + ConfigManager.I.OtherDataConfig.MasterPresentCoin1, Player.gold);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Host.FindObject("InGame Present"));
    }

    [Fact]
    public void NoPresentOpensWhileTheMenuShows()
    {
        StartWith("0", "1");
        // The dish is served and the menu opened in the same step. The 3-second wait then passes
        // while the menu is showing.
        Run(ServeDish, "click Game Menu", "wait 3", "click Menu Close", "wait 1");

        Assert.False(GameApplication.I.Menu.IsShowing);
        Assert.False(Host.FindObject("InGame Present"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AStoryFromTheListTurnsItsPagesAndItsEndSharesThenResumesTheGame()
    {
        StartWith("0", "0");
        Player.unLockMainStoryIndex = 1; // as the opening manga leaves it
        // The first item of the story list opens that story's reader.
        Run("click Game Menu", "wait 1", "click Menu Story", "wait 1", "click UI_StoryItem(Clone)/Item", "wait 2");
        var screen = Run("show");
        Assert.Contains("image  Story Image: op_01", screen);
        Assert.Contains("music  bgm_manga", screen);
        // The reader pauses the game with time scale 0 until it is finished.
        Assert.Equal(0f, Time.timeScale);

        Run("click Button Story Next");
        Assert.Contains("text   Story Desc: A quiet town by the sea. An old shop stands empty on the corner.", Run("show"));
        // Going forward and then back returns to the first page, image op_01.
        Run("click Button Story Next", "click Button Story Back");
        Assert.Contains("image  Story Image: op_01", Run("show"));
        // The loop stops when the Finish button appears, with a cap of 12 pages.
        for (int i = 0; i < 12 && !Host.FindObject("Button Finish"); i++)
            Run("click Button Story Next", "wait 0.5");

        // The share goes through PhoneStandIn, which records its target and text. The link in the
        // text comes from the config's ComicsShareLink1.
        Run("click twitter", "click Button Story Next");
        Assert.Equal("Twitter", PhoneStandIn.LastShare.Target);
        Assert.Contains(ConfigManager.I.OtherDataConfig.ComicsShareLink1, PhoneStandIn.LastShare.Text);
        Assert.Single(Object.FindObjectsOfType<UI_MangaShareDialog>());

        Run("click Button Finish", "wait 3");
        Assert.False(Host.FindObject("InGame Story"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("music  bgm_ingame", Run("show"));
    }

    [Fact]
    public void APostBringsItsRelatedPostsTheBadgeCountsThemAndRefreshListsThemAsRead()
    {
        var ingame = StartWith("0", "0");
        // A delay of 0 makes the posts arrive in the next second of waiting.
        ConfigManager.I.OtherDataConfig.DataDic["cattwitter_delaytime"] = "0";
        ingame.PushCatTwitter(1);
        Run("wait 1");
        // Pushing post 1 brings its related posts too, so the badge count is 3.
        Assert.Contains("text   Num: 3", Run("show"));

        Run("click Game Cat", "wait 1");
        var screen = Run("show");
        Assert.Contains("text   Has New: New posts have arrived!", screen);
        // Before Refresh the feed only says that new posts have come, and lists none of them.
        Assert.DoesNotContain(screen, l => l.StartsWith("text   Content:"));

        Run("click Refresh", "wait 1");
        screen = Run("show");
        // Titles that contain "Nekotter" are left out, so only the three post titles are compared,
        // in their order.
        Assert.Equal(new[] { "text   Title: Leo", "text   Title: Tama", "text   Title: Cat Cafe Master" },
                     screen.Where(l => l.StartsWith("text   Title: ") && !l.Contains("Nekotter")));
        Assert.Contains("text   Updated: " + Text(LocalizationManager.Message.CATTWITTER_UPDATED_NUM, 3), screen);
        // After Refresh the badge is gone and every post in the model is marked read.
        Assert.DoesNotContain("image  Cat Badge: badge", screen);
        Assert.All(Player.pushedCatTwitter, c => Assert.True(c.IsRead));
    }
}
