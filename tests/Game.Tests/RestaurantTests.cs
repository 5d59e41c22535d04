/*
 * Drives a running restaurant through GameTest's scripted commands (wait, drag, click, show, quit)
 * and checks the game's live objects and saved player state after each step. Each test starts a
 * restaurant and lets simulated time pass so customers arrive and the chef fills the dish bar. It
 * then serves by dragging a dish onto a customer path and inspects queues, coins, gold and the
 * chef. Commands in one Run call execute in the order given, so each wait must come after the
 * action it lets settle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 4 to 8: customers queue, the chef cooks, dishes are served by drag and drop, coins are
/// collected, the chef levels up. A present may pop up after a dish is eaten (and pause the game),
/// so the tests close it when it shows.
/// </summary>
public class RestaurantTests : GameTest
{
    private const string ClosePresent = "click Button Ignore Present";

    /// <summary>A restaurant whose tutorial is done, where no VIP comes by (its goal would open the menu).</summary>
    private static UI_InGame StartWithoutVip()
    {
        var ingame = StartRestaurant();
        // DataDic holds the table's raw text, so the chance is written as a string; it is changed
        // after the restaurant has started, before any VIP could have been rolled.
        ConfigManager.I.OtherDataConfig.DataDic["vip_appear_per"] = "0";
        return ingame;
    }

    private static UI_CustomerQueue Queue(int n)
    {
        // Queues are found by the object name "Queue n", numbered from 1; the tests use 1 to 3.
        return Host.FindObject("Queue " + n).GetComponent<UI_CustomerQueue>();
    }

    private static UI_DishBar Bar()
    {
        return Object.FindObjectOfType<UI_DishBar>();
    }

    [Fact]
    public void CustomersArriveUpToTheShopsMaximumOverTheQueues()
    {
        var ingame = StartRestaurant();
        Assert.Equal(0, ingame.NumCurrCustomer);
        // One visit interval plus half a second lets exactly the first customer arrive; the half
        // second covers frame timing.
        Run("wait " + (ConfigManager.I.OtherDataConfig.CustomerVisiteSpd + 0.5f));
        Assert.Equal(1, ingame.NumCurrCustomer);

        // After 30 s the count must stop at CustomMaxNum rather than keep growing, each of the
        // three queues must hold someone, and the screen dump must list one customer button per
        // current customer.
        Run("wait 30");
        Assert.Equal(GameApplication.I.Player.CustomMaxNum, ingame.NumCurrCustomer);
        Assert.All(new[] { 1, 2, 3 }, n => Assert.True(Queue(n).GetCustomerCount() >= 1));
        Assert.Equal(ingame.NumCurrCustomer, Run("show").Count(l => l == "button UI_Customer(Clone)"));
    }

    [Fact]
    public void TheChefCooksDishesOntoTheBarSleepsWhenIdleATapWakesAndSpeedsHim()
    {
        StartWithoutVip();
        var chef = Object.FindObjectOfType<UI_Chef>();
        var slider = chef.transform.Find("Cooking Slider").GetComponent<Slider>();
        // The assertions below show that 26 s is long enough for the chef to fill every stocked
        // seat and fall asleep with nothing left to cook.
        Run("wait 26");
        // Only the first DishStockNum seats are checked; seats past the player's stock are not
        // expected to hold dishes.
        Assert.All(Bar().DishSeats.Take(GameApplication.I.Player.DishStockNum), s => Assert.NotNull(s.Dish));
        Assert.Equal(UI_Chef.State.Sleep, chef.ChefState);

        // Serving empties seat 1, but the chef stays asleep: freeing a seat does not wake him by
        // itself.
        Run("drag Anchor Seat 1/UI_Dish(Clone) > Queue 1/UI_Customer(Clone)", "wait 2", ClosePresent, "wait 2");
        Assert.Null(Bar().DishSeats[0].Dish);
        Assert.Equal(UI_Chef.State.Sleep, chef.ChefState);

        // A tap on the chef's image wakes him, and 1.5 s later he has moved from Awake to Cooking.
        Run("click Anchor Image");
        Assert.Equal(UI_Chef.State.Awake, chef.ChefState);
        Run("wait 1.5");
        Assert.Equal(UI_Chef.State.Cooking, chef.ChefState);
        float before = slider.value;
        // A value strictly between 0 and 1 means cooking has started but not finished, which
        // leaves room to measure the tap's jump; the 0.01 tolerance absorbs progress made during
        // the frame.
        Assert.True(before > 0 && before < 1);
        Run("click Anchor Image");
        // one tap adds one point of the rice ball's six
        Assert.True(slider.value >= before + 1f / 6 - 0.01f);

        Run("wait 3");
        Assert.NotNull(Bar().DishSeats[0].Dish);
    }

    [Fact]
    public void ADishDraggedOntoAFrontCustomerIsEatenAndPaidAWrongDropSnapsBack()
    {
        var ingame = StartWithoutVip();
        Run("wait 26");
        var seat = Bar().DishSeats[0];
        var dish = seat.Dish;
        var home = dish.transform.position;

        // A drop on the gold display or on the chef is not a drop on a customer, so the same dish
        // stays on its seat and returns to its exact starting position.
        Run("drag Anchor Seat 1/UI_Dish(Clone) > Anchor Top/Gold");
        Assert.Same(dish, seat.Dish);
        Assert.Equal(home, dish.transform.position);
        Run("drag Anchor Seat 1/UI_Dish(Clone) > Anchor Chef");
        Assert.Equal(home, dish.transform.position);

        int inQueue = Queue(1).GetCustomerCount();
        int customers = ingame.NumCurrCustomer;
        // A valid drop removes one customer from queue 1 and from the shop total, and counts the
        // fresh player's first eaten dish.
        Run("drag Anchor Seat 1/UI_Dish(Clone) > Queue 1/UI_Customer(Clone)", "wait 2", ClosePresent);
        Assert.Null(seat.Dish);
        Assert.Equal(inQueue - 1, Queue(1).GetCustomerCount());
        Assert.Equal(customers - 1, ingame.NumCurrCustomer);
        Assert.Equal(1, GameApplication.I.Player.totalEatDishNum);
        var coins = Host.FindObject("Pay Area 1").GetComponentsInChildren<UI_Coin>();
        Assert.NotEmpty(coins);
        // The coins left in pay area 1 must add up to at least the table value of food 1.
        Assert.True(coins.Sum(c => c.Data.GetValue()) >= ConfigManager.I.FoodDataConfig.GetData(1).value);
    }

    [Fact]
    public void TappingACoinCollectsItsPayAreaIntoGoldAndSavesIt()
    {
        StartWithoutVip();
        Run("wait 26", "drag Anchor Seat 1/UI_Dish(Clone) > Queue 1/UI_Customer(Clone)", "wait 2", ClosePresent);
        int value = Host.FindObject("Pay Area 1").GetComponentsInChildren<UI_Coin>().Sum(c => c.Data.GetValue());
        Assert.True(value > 0);

        // One tap on any coin empties the whole pay area, not only that coin.
        Run("click Pay Area 1/UI_Coin(Clone)", "wait 2");
        Assert.Empty(Host.FindObject("Pay Area 1").GetComponentsInChildren<UI_Coin>());
        // The player starts with 0 gold, so afterwards gold equals the collected value exactly,
        // and the HUD text shows the same number.
        Assert.Equal(value, GameApplication.I.Player.gold);
        Assert.Contains("text   Gold: " + value, Run("show"));

        // Gold coming back after quit and restart shows that the collection was saved.
        Run("quit");
        Start(6);
        Assert.Equal(value, GameApplication.I.Player.gold);
    }

    [Fact]
    public void EnoughDishesLevelTheChefUpWithTheDialogThenTheRecipePage()
    {
        StartWithoutVip();
        Run("wait 26");
        var player = GameApplication.I.Player;
        // Setting the counter one below ChefModel.next makes the single serve below cross the
        // threshold; for example, a next of 10 gives 9 before the serve and 10 after it.
        player.dishNumLvlUp = player.ChefModel.next - 1;
        Run("drag Anchor Seat 1/UI_Dish(Clone) > Queue 1/UI_Customer(Clone)", "wait 2", ClosePresent, "wait 1");

        Assert.Equal(2, player.chefLevel);
        var screen = Run("show");
        Assert.Contains("text   Level: Lv.2", screen);
        Assert.Contains("text   Content: " + LocalizationManager.I.Get(LocalizationManager.Message.DIALOG_CHEF_LVLUP_HINT), screen);
        // The level-up dialog stops the game with timeScale 0 until OK is pressed; then timeScale
        // returns to 1 and the menu opens on the recipe page, showing the second food's image.
        Assert.Equal(0f, Time.timeScale);

        Run("click Button OK", "wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameApplication.I.Menu.IsShowing);
        Assert.Contains("image  Image: food_0002", Run("show"));
    }
}
