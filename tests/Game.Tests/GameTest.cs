using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a save folder of its own, and drives it with the host's
/// commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string m_SaveFolder = Path.Combine(Path.GetTempPath(), "cat-restaurant-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_SaveFolder);
    }

    public void Dispose()
    {
        Engine.Reset();
        PhoneStandIn.Reset();
        if (Directory.Exists(m_SaveFolder)) Directory.Delete(m_SaveFolder, true);
    }

    /// <summary>Runs host commands; returns what they print.</summary>
    protected static List<string> Run(params string[] commands)
    {
        return commands.SelectMany(Host.Run).ToList();
    }

    /// <summary>A start of the game on this test's save folder (a restart when it has a save).</summary>
    protected static void Start(float seconds = 5)
    {
        Host.StartScene();
        Engine.Run(seconds);
    }

    /// <summary>A restaurant whose opening manga and tutorial are done, as a later start shows it.</summary>
    protected static UI_InGame StartRestaurant()
    {
        Start(1);
        GameApplication.I.Player.tutoStep = (int)Tutorial.Step.Complete;
        GameApplication.I.SavePlayerData();
        SaveData.Save(SaveData.CommonKeys.FirstIntoGame, 1);
        Start(6);
        return (UI_InGame)Singleton<SceneManager>.I.CurrScene;
    }
}
