/*
 * Plays the first game's tutorial from a fresh save by scripted taps on its overlay, with waits
 * long enough for each step's text and animation, and checks Tutorial.CurrentStep at the gated
 * steps. PlayToAwakeChef is shared by both tests and stops at the step where the chef must be
 * woken.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 3: the tutorial of the first game, played through its overlay's taps.</summary>
public class TutorialTests : GameTest
{
    /// <summary>
    /// The drag starts from the food image of seat 1's dish; callers append the target path, so one
    /// prefix serves every customer drop.
    /// </summary>
    private const string Dish = "drag Dish Bar/Anchor Seat 1/UI_Dish(Clone)/Food Image > ";

    private static string[] Taps(string target, int count, float wait)
    {
        // Each repetition yields a click then a wait, flattened in order; for example, Taps("X",
        // 2, 3) gives click X, wait 3, click X, wait 3.
        return Enumerable.Repeat(new[] { "click " + target, "wait " + wait }, count).SelectMany(c => c).ToArray();
    }

    /// <summary>From a fresh save: the manga, then the steps up to the sleeping chef (AwakeChef).</summary>
    private static void PlayToAwakeChef()
    {
        Start(5);
        Run(Taps("m_ButtonNext", 7, 5));
        Run("click m_ButtonNext", "wait 10");
        Run(Taps("Image Mask", 10, 4));
        Run("click Image Mask", "wait 2");
        // The first serve targets the first customer found by name, while the second names queue
        // 2.
        Run(Dish + "UI_Customer(Clone)/Image", "wait 6");
        Run(Taps("Image Mask", 3, 3));
        Run(Dish + "Queue 2/UI_Customer(Clone)/Image", "wait 4");
        Run(Taps("Image Mask", 8, 3));
        Assert.Equal(Tutorial.Step.AwakeChef, Tutorial.CurrentStep);
    }

    [Fact]
    public void TheTutorialRunsStepByStepToCompleteAndIsNotShownAgain()
    {
        PlayToAwakeChef();
        Run("click Anchor Image", "wait 3");
        Run(Taps("Image Mask", 1, 3));
        Run("click Image Mask", "wait 0.5");
        Assert.Equal(Tutorial.Step.MenuIntro, Tutorial.CurrentStep);
        // The lit menu targets are tapped while their page's text still types.
        Run("click Game Menu", "wait 1", "click Menu Shop", "wait 1", "click UI_MenuItem_Shop(Clone)#2", "wait 3");
        Assert.Contains("text   Content: " + LocalizationManager.I.Get(LocalizationManager.Message.HINT_LACK_MONEY), Run("show"));
        Run("click Image Mask", "wait 3", "click Button OK", "wait 3");
        Run(Taps("Image Mask", 1, 3));
        Run("click Image Mask", "wait 0.5");
        Run("click Game Menu", "wait 1", "click Menu Goal", "wait 3");
        Run(Taps("Image Mask", 5, 3));
        Assert.Equal(Tutorial.Step.ChinDon, Tutorial.CurrentStep);
        Run("click Game Leaflet", "wait 3");
        Run(Taps("Image Mask", 5, 3));

        // At the end the tutorial is finished and has given one chin-don ticket; its text stays
        // gone after quit and restart because tutoStep is saved as Complete.
        Assert.True(Tutorial.IsTutorialFinished());
        Assert.DoesNotContain(Run("show"), l => l.StartsWith("text   Tuto Text"));
        Assert.Equal(1, GameApplication.I.Player.chinDonTicketNum);

        Run("quit");
        Start(6);
        Assert.Equal((int)Tutorial.Step.Complete, GameApplication.I.Player.tutoStep);
        Assert.DoesNotContain(Run("show"), l => l.StartsWith("text   Tuto Text"));
    }

    [Fact]
    public void ATapOutsideTheLitTargetDoesNotAdvanceAGatedPage()
    {
        PlayToAwakeChef();
        var chef = Object.FindObjectOfType<UI_Chef>();

        // Menu and arrow taps outside the lit chef change nothing: the step, the chef's state and
        // the menu all stay as they were.
        Run("click Game Menu", "click Arrow Next", "wait 2");
        Assert.Equal(Tutorial.Step.AwakeChef, Tutorial.CurrentStep);
        Assert.Equal(UI_Chef.State.Sleep, chef.ChefState);
        Assert.False(GameApplication.I.Menu.IsShowing);

        // Only a tap on the lit chef advances, and it wakes him.
        Run("click Anchor Image", "wait 2");
        Assert.Equal(UI_Chef.State.Awake, chef.ChefState);
    }
}
