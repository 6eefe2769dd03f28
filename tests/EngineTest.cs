using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine's state is static, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the stand-in engine before each test, with the game's scenes registered, a fresh
/// persistentDataPath and the console captured.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly StringWriter console = new StringWriter();
    readonly TextWriter originalOut = Console.Out;

    protected EngineTest()
    {
        EngineHost.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("light-puzzle-test-").FullName;
        Console.SetOut(console);
        Scenes.Register();
    }

    public void Dispose()
    {
        Console.SetOut(originalOut);
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected static string RecordPath { get { return Path.Combine(Application.persistentDataPath, "playerInfo.dat"); } }

    // Registers a scene built by the given code and loads it
    protected static void Load(string sceneName, Action build)
    {
        EngineHost.RegisterScene(sceneName, build);
        SceneManager.LoadScene(sceneName);
    }

    protected static void Frames(int count, float deltaTime = 1 / 60f)
    {
        for (int i = 0; i < count; i++) EngineHost.Step(deltaTime);
    }

    // The menu with the kept GameController, started
    protected static void Boot()
    {
        SceneManager.LoadScene("MenuScene");
        Frames(1);
    }

    // Boots, then starts the first level from its level button
    protected static void PlayFirstLevel()
    {
        Boot();
        GameController.gameController.StartLevel(Scenes.FirstLevel);
        Frames(2);
    }
}
