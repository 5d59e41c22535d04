/*
 * Maps the player's stored integer tutoStep onto named tutorial stages and answers whether one
 * stage is active. CurrentStep reads and writes GameApplication.I.Player.tutoStep directly, with
 * no cache. Any stored value that is not a Step member reads back as NotTutorial. Every predicate
 * goes through CurrentStep, so each call re-reads the player data.
 */
using System;
using UnityEngine;

public class Tutorial
{
    /// <summary>
    /// The values are sparse, so a stored number that falls in a gap is not a member. For example,
    /// 6 lies between Cooking (5) and ChefIntro (7), so it reads as NotTutorial.
    /// </summary>
    public enum  Step : int
    {
        GameIntro = 1,
        Cooking             = 5,
        ChefIntro           = 7,
        BenchInto           = 8,
        MadeDish            = 10,
        PayDish             = 11,
        CallDish            = 12,
        Feed                = 14,
        GoldIntro           = 16,
        LevelIntro          = 18,
        ChefSleep           = 19,
        AwakeChef           = 21,
        MenuIntro           = 24,
        After_MenuIntro     = 28,
        MenuIntro2          = 30,
        ChinDon             = 36,
        After_MenuIntro2    = 38,
        NotTutorial = -1,
        Complete = 41,
    }

    public static Step CurrentStep {
        get
        {
            // Filtering undefined values here lets the rest of the class compare only real Step
            // members.
            if (Enum.IsDefined(typeof(Step), GameApplication.I.Player.tutoStep))
            {
                return (Step)GameApplication.I.Player.tutoStep;
            }
            return Step.NotTutorial;
        }
        set
        {
            // The raw integer is stored without a range check. A later read of an undefined value
            // still falls back to NotTutorial.
            GameApplication.I.Player.tutoStep = (int)value;
        }
    }
    
    public static void DumpTutoStep()
    {
        GameApplication.I.DumpGameData();
    }

    public static bool IsTutorial()
    {
        // Strict bounds exclude both NotTutorial (-1) and Complete (41). Since undefined values
        // already map to -1, only the defined steps 1 through 38 count as in progress.
        return CurrentStep > Step.NotTutorial && CurrentStep < Step.Complete;
    }

    /// <summary>
    /// Each stage predicate pairs the IsTutorial range test with an exact match on one Step value.
    /// </summary>
    public static bool IsGameIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.GameIntro;
    }

    public static bool IsCookingTuto()
    {
        return IsTutorial() && CurrentStep == Step.Cooking;
    }

    public static bool IsChefIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.ChefIntro;
    }

    public static bool IsBenchIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.BenchInto;
    }

    public static bool IsMadeDishTuto()
    {
        return IsTutorial() && CurrentStep == Step.MadeDish;
    }

    public static bool IsPayDishTuto()
    {
        return IsTutorial() && CurrentStep == Step.PayDish;
    }

    public static bool IsCallDishTuto()
    {
        return IsTutorial() && CurrentStep == Step.CallDish;
    }

    public static bool IsFeedTuto()
    {
        return IsTutorial() && CurrentStep == Step.Feed;
    }

    public static bool IsGoldIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.GoldIntro;
    }

    public static bool IsLevelIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.LevelIntro;
    }

    public static bool IsChefSleepTuto()
    {
        return IsTutorial() && CurrentStep == Step.ChefSleep;
    }

    public static bool IsAwakeChefTuto()
    {
        return IsTutorial() && CurrentStep == Step.AwakeChef;
    }

    public static bool IsMenuIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.MenuIntro;
    }

    public static bool IsAfterMenuIntroTuto()
    {
        return IsTutorial() && CurrentStep == Step.After_MenuIntro;
    }

    public static bool IsMenuIntro2Tuto()
    {
        return IsTutorial() && CurrentStep == Step.MenuIntro2;
    }

    public static bool IsChinDonTuto()
    {
        return IsTutorial() && CurrentStep == Step.ChinDon;
    }

    public static bool IsAfterMenuIntro2Tuto()
    {
        return IsTutorial() && CurrentStep == Step.After_MenuIntro2;
    }

    public static bool IsTutorialFinished()
    {
        // No IsTutorial guard is used, because Complete lies outside IsTutorial's range and the
        // result would always be false.
        return CurrentStep == Step.Complete;
    }
}
