/*
 * Tests the gold store, the chin-don event, the share, review and ad pop-ups, saving the session
 * and the sound. StartQuiet keeps random VIPs, presents and ads out unless a test raises their
 * chance in DataDic, which it does after start and before the event it controls. Store purchases,
 * shares, opened links and notifications are recorded by PhoneStandIn, and the tests compare those
 * records with config ids. Session tests edit the saved "ingame_data" record between quit and
 * restart, or between pause and resume, moving its date back so that the game counts the time as
 * passed when it loads.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 16, 17, 20, 21, 22 and 24: the gold store, the chin-don, the pop-ups, the session kept
/// across quit and pause, and the sound. The phone stand-in answers a purchase unpaid unless a test
/// says otherwise.
/// </summary>
public class SessionTests : GameTest
{
    /// <summary>
    /// Used only after a 26 s wait, by which time the bar is stocked and queue 1 holds a customer.
    /// </summary>
    private const string ServeFirstDish = "drag Anchor Seat 1/UI_Dish(Clone) > Queue 1/UI_Customer(Clone)";

    private static string Hint(LocalizationManager.Message message)
    {
        // Builds the screen-dump line of a dialog's content text, so tests can look for a
        // localized message without spelling out its words.
        return "text   Content: " + LocalizationManager.I.Get(message);
    }

    /// <summary>
    /// A restaurant where no VIP, present or ad comes unless a test lets it, and where the goals
    /// of dishes and VIPs (which would open the goal page) are reached.
    /// </summary>
    private static UI_InGame StartQuiet()
    {
        var ingame = StartRestaurant();
        // Marking these achievement ids as already earned stops their goals from firing during the
        // tests.
        GameApplication.I.Player.achievements.AddRange(new[] { 1, 2, 6, 14 });
        ConfigManager.I.OtherDataConfig.DataDic["vip_appear_per"] = "0";
        ConfigManager.I.OtherDataConfig.DataDic["master_present_per"] = "-1";
        ConfigManager.I.OtherDataConfig.DataDic["ad_mobile_close_appear_per"] = "0";
        return ingame;
    }

    /// <summary>The date of the last change, written back as the game's record writes it.</summary>
    private static void AwayFor(GameRecorder.RecordedGameInfo record, int minutes)
    {
        // Moving the date back by the given minutes makes the next load or resume treat that time
        // as passed; the tests below use 10 minutes.
        record.recordDate = DateTime.Now.AddMinutes(-minutes).ToString();
    }

    [Fact]
    public void AGoldPackAsksTheStoreForItsProductAndAnUnpaidAnswerShowsThePurchaseFailed()
    {
        StartQuiet();
        Run("click Game Menu", "wait 1", "click Menu Store", "wait 1", "click Store Item 1", "wait 1");

        // Exactly one request, for Item 1's configured product id, reaches the store; the unpaid
        // answer leaves gold at 0.
        Assert.Equal(new[] { ConfigManager.I.OtherDataConfig.Item_1_Purchase_Id }, PhoneStandIn.Purchases);
        Assert.Contains(Hint(LocalizationManager.Message.PURCHASE_FAILED), Run("show"));
        Assert.Equal(0, GameApplication.I.Player.gold);
    }

    [Fact]
    public void APaidAnswerAddsThePacksGoldAndSavesIt()
    {
        StartQuiet();
        PhoneStandIn.StoreAnswersPaid = true;
        Run("click Game Menu", "wait 1", "click Menu Store", "wait 1", "click Store Item 2", "wait 1");

        Assert.Contains(Hint(LocalizationManager.Message.HINT_BUY_GOLD_SUCC), Run("show"));
        // Store Item 2's pack takes the player from 0 to 4000 gold, and the restart checks that
        // the purchase was saved.
        Assert.Equal(4000, GameApplication.I.Player.gold);
        Start(6);
        Assert.Equal(4000, GameApplication.I.Player.gold);
    }

    [Fact]
    public void AfterTheRewardVideoTheChinDonFillsTheQueuesBringsAVipAndStartsTheCoolDown()
    {
        var ingame = StartQuiet();
        // freeBut is the free chin-don path, which first plays a reward video; the show line
        // records which ad id was requested.
        Run("click Game Menu", "wait 1", "click Menu Leaflet", "wait 1", "click freeBut", "wait 1");
        Assert.Contains("ad video: YOUR_ADFURIKUN_APP_ID", Run("show"));

        // After 15 s the video has ended and the chin-don cut-in is on screen with its sound
        // effect.
        Run("wait 15");
        var screen = Run("show");
        Assert.Contains("image  Chin-don Cut: chindon_cut", screen);
        Assert.Contains(screen, l => l.StartsWith("sounds") && l.Contains("se_chin_don"));
        // the music paused for the video goes on, it is not started again
        Assert.DoesNotContain(screen, l => l.StartsWith("sounds") && l.Contains("bgm_menu"));
        // 3 s later the queues are full up to CustomMaxNum and a VIP is present even though the
        // VIP chance is 0, so the chin-don brings that VIP itself.
        Run("wait 3");
        Assert.Equal(GameApplication.I.Player.CustomMaxNum, ingame.NumCurrCustomer);
        Assert.NotNull(Host.FindObject("Vip Customer"));

        Run("click Game Menu", "wait 1", "click Menu Leaflet", "wait 1");
        // Reopening the leaflet shows the remaining cool-down in place of the free offer.
        Assert.Contains(Run("show"), l => l.StartsWith("text   Text: Free again in 59分"));
    }

    [Fact]
    public void OfflineTheVideoIsRefusedWithoutTicketsTheStoreIsAskedATicketStartsTheChinDon()
    {
        var ingame = StartQuiet();
        var player = GameApplication.I.Player;
        // With the network marked unreachable, the free video is refused with the network hint.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("click Game Menu", "wait 1", "click Menu Leaflet", "wait 1", "click freeBut", "wait 1");
        Assert.Contains(Hint(LocalizationManager.Message.HINT_NETWORK_UNREACHED), Run("show"));

        // With no tickets, buyBut asks the store for the ticket product, and the unpaid answer
        // leaves the count at 0.
        Run("click Button OK", "wait 1", "click buyBut", "wait 1");
        Assert.Equal(new[] { ConfigManager.I.OtherDataConfig.Ticket_Purchase_Id }, PhoneStandIn.Purchases);
        Assert.Contains(Hint(LocalizationManager.Message.PURCHASE_FAILED), Run("show"));
        Assert.Equal(0, player.chinDonTicketNum);

        // With 2 tickets, buyBut spends one instead of buying and starts the chin-don at once:
        // tickets go from 2 to 1, the chin-don total from 0 to 1, and the queues fill up.
        player.chinDonTicketNum = 2;
        Run("click Button OK", "wait 1", "click buyBut", "wait 4");
        Assert.Equal(1, player.chinDonTicketNum);
        Assert.Equal(1, player.toalChindonNum);
        Assert.Equal(player.CustomMaxNum, ingame.NumCurrCustomer);
    }

    [Fact]
    public void AfterDishesTheSharePopPaysItsBonusAndTheReviewPromptOpensTheStore()
    {
        StartQuiet();
        var player = GameApplication.I.Player;
        // Setting the counter one below FriendShareAppearPer makes the single serve reach it,
        // which opens the share pop-up.
        player.totalEatDishNum = ConfigManager.I.OtherDataConfig.FriendShareAppearPer - 1;
        Run("wait 26", ServeFirstDish, "wait 2", "click Button Line", "wait 1");
        Assert.Equal("LINE", PhoneStandIn.LastShare.Target);
        // Get pays the 500-gold bonus to a player at 0 and closes the pop-up; FindObject returns a
        // Unity object, which converts to false once it is gone.
        Run("click Button Get", "wait 3");
        Assert.Equal(500, player.gold);
        Assert.False(Host.FindObject("UI_Share2Friend(Clone)"));

        // The same trick with ReviewAppFrequency: the second serve, from seat 2 to queue 2, opens
        // a two-step prompt, and answering Yes to both opens the review link and marks the player
        // as having reviewed.
        player.totalEatDishNum = ConfigManager.I.OtherDataConfig.ReviewAppFrequency - 1;
        Run("drag Anchor Seat 2/UI_Dish(Clone) > Queue 2/UI_Customer(Clone)", "wait 2", "click Pop1/Button Yes", "wait 1", "click Pop2/Button Yes", "wait 1");
        Assert.Equal(ConfigManager.I.OtherDataConfig.ReviewGoogleLink, PhoneStandIn.LastOpenedUrl);
        Assert.True(player.hasReviewGame);
    }

    [Fact]
    public void AnAdPopsWhenTheShopIsEmptiedAndAfterTheMenuIsClosedByHand()
    {
        StartQuiet();
        // Both ad chances are raised so that the empty-shop ad and the menu-close ad show in this
        // run.
        ConfigManager.I.OtherDataConfig.DataDic["ad_people0_appear_per"] = "100";
        ConfigManager.I.OtherDataConfig.DataDic["ad_mobile_close_appear_per"] = "100";
        // At 5.5 s a single customer is in the shop, so serving him empties it; the pop-up with
        // its native ad appears and then closes by itself within 5 s.
        Run("wait 5.5", ServeFirstDish, "wait 2");
        var screen = Run("show");
        Assert.Contains("text   Up Text: " + ConfigManager.I.OtherDataConfig.AdPeople0Text, screen);
        Assert.Contains("ad native: SPOT_ID_PR_POP", screen);
        Run("wait 5");
        Assert.False(Host.FindObject("UI_PR_Pop(Clone)"));

        // Closing the menu by hand opens the close dialog with a banner; closing that dialog
        // removes both.
        Run("click Game Menu", "wait 1", "click Menu Close", "wait 1");
        Assert.Contains("ad banner: SPOT_ID (BAR, CENTER BOTTOM)", Run("show"));
        Run("click Dialog/Button Close", "wait 1");
        Assert.False(Host.FindObject("UI_AdModileClose(Clone)"));
        Assert.DoesNotContain("ad banner: SPOT_ID (BAR, CENTER BOTTOM)", Run("show"));
    }

    [Fact]
    public void QuitSavesTheRestaurantAndTheNextStartRestoresItAddingCustomersForTheTimeAway()
    {
        var ingame = StartQuiet();
        ConfigManager.I.OtherDataConfig.DataDic["vip_appear_per"] = "1";
        Run("wait 26", ServeFirstDish, "wait 2", "quit");
        // Only customer, coin, VIP and food images are compared, so lines such as texts that
        // change over time are left out.
        Func<string, bool> kept = l => Regex.IsMatch(l, "^image  (Image: customer_|UI_Coin|Vip Customer Image|Food Image)");
        var before = Run("show").Where(kept).OrderBy(l => l).ToList();
        int customers = ingame.NumCurrCustomer;
        // The VIP chance was raised, and this checks that a VIP really came before the quit.
        Assert.Contains(before, l => l.Contains("Vip Customer Image"));

        GameRecorder.RecordedGameInfo record;
        // The record is loaded, dated 10 minutes back and saved again before the restart, so the
        // restored restaurant adds the customers who would have arrived meanwhile, up to
        // CustomMaxNum.
        SaveData.Load("ingame_data", out record);
        AwayFor(record, 10);
        SaveData.Save("ingame_data", record);
        Start(4);
        ingame = UI_InGame.Instance;
        Assert.Equal(GameApplication.I.Player.CustomMaxNum, ingame.NumCurrCustomer);
        Assert.True(customers < ingame.NumCurrCustomer);
        // Subset, not equality: every image kept before the quit must return, while the new
        // customers may add more.
        Assert.Subset(Run("show").Where(kept).ToHashSet(), before.ToHashSet());
    }

    [Fact]
    public void AFeverQuitFortySecondsInResumesWithTheTimeLeft()
    {
        StartQuiet();
        ConfigManager.I.OtherDataConfig.DataDic["vip_appear_per"] = "1";
        // Tapping the VIP starts the fever and its dialog, so the quit saves vipInfo with a start
        // time.
        Run("wait 26", ServeFirstDish, "wait 3", "click Vip Customer", "wait 1", "click Button Close Dialog", "wait 1", "quit");
        GameRecorder.RecordedGameInfo record;
        SaveData.Load("ingame_data", out record);
        // Starting 40 s back and asserting about 20 s left implies a 60 s fever.
        record.vipInfo.startTime = DateTime.Now.AddSeconds(-40).ToString();
        // his first dish was served before the quit
        record.vipInfo.callDishIds = new System.Collections.Generic.List<int> { -1, 1, 1 };
        SaveData.Save("ingame_data", record);

        Start(6);
        var screen = Run("show");
        Assert.Contains("music  bgm_fever", screen);
        // 20 s left, less the real time the start took
        Func<int, string> countdown = s => "text   Vip Countdown: " + LocalizationManager.I.Get(LocalizationManager.Message.INGAME_VIP_COUNTDOWN, s);
        Assert.Contains(screen, l => l == countdown(20) || l == countdown(19));

        Run("drag Anchor Seat 2/UI_Dish(Clone) > Vip Customer", "wait 1");
        Assert.Equal(new[] { -1, -1, 1 }, UI_InGame.Instance.Recorder.RecordInfo.vipInfo.callDishIds);
    }

    [Fact]
    public void PauseSchedulesTheReminderResumeClearsItAndCatchesUpTheCustomers()
    {
        var ingame = StartQuiet();
        // A pause at 5.5 s, with one customer in the shop, schedules the reminder notification.
        Run("wait 5.5", "pause");
        Assert.Equal(1, ingame.NumCurrCustomer);
        // 3 customers missing, 5 s apart, at a fifth of the speed, plus the table's 30 minutes
        Assert.Contains("notification: " + ConfigManager.I.OtherDataConfig.PushText + " (in 1875 s)", Run("show"));

        AwayFor(ingame.Recorder.RecordInfo, 10);
        Run("resume");
        // Resume cancels the pending notification and, because the record says 10 minutes passed,
        // fills the shop up to CustomMaxNum.
        Assert.Empty(PhoneStandIn.Notifications);
        Assert.Equal(GameApplication.I.Player.CustomMaxNum, ingame.NumCurrCustomer);
    }

    [Fact]
    public void MusicPerSceneAndEffectsPlayAtTheSavedVolumes()
    {
        // Saving GameData before the start means the game reads these volumes as it starts.
        new GameData { bgmVolumn = 0.4f, seVolumn = 0.6f }.Save();
        StartQuiet();
        var bgm = Host.FindObject("SoundManager/BGM").GetComponent<AudioSource>();
        var se = Host.FindObject("SoundManager/SE").GetComponent<AudioSource>();
        // Each scene has its own music: the restaurant, then the menu, then the fever below.
        Assert.Contains("music  bgm_ingame", Run("show"));
        Assert.Equal(0.4f, bgm.volume);

        Run("click Game Menu", "wait 1");
        Assert.Contains("music  bgm_menu", Run("show"));
        Run("click Menu Close", "wait 1");

        ConfigManager.I.OtherDataConfig.DataDic["vip_appear_per"] = "1";
        Run("wait 26", ServeFirstDish, "wait 3", "click Vip Customer", "wait 1", "click Button Close Dialog", "wait 1");
        var screen = Run("show");
        Assert.Contains("music  bgm_fever", screen);
        Assert.Contains(screen, l => l.StartsWith("sounds") && l.Contains("se_eat_food"));
        // The saved volumes hold through every change of music.
        Assert.Equal(0.4f, bgm.volume);
        Assert.Equal(0.6f, se.volume);
    }
}
