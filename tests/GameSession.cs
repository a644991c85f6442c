using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The engine is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the Player does, in a data folder of its own, and drives it with the
/// Player's typed commands.
/// </summary>
public sealed class GameSession : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public GameSession()
    {
        Start();
    }

    /// <summary>
    /// A new start of the game on the same data folder: what was saved is read back.
    /// </summary>
    public void Start()
    {
        Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", DataDir);
        EngineHost.Reset();
        Host.Boot();
        while (!Host.Ready && Time.realtimeSinceStartup < 60f)
        {
            EngineHost.RunFrame();
        }
        Assert.True(Host.Ready, "the game did not reach GameReady");
    }

    /// <summary>
    /// Runs the commands one after the other and gives back what they printed.
    /// </summary>
    public string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
        {
            Host.Execute(command, output);
        }
        Assert.DoesNotContain("error:", output.ToString());
        return output.ToString();
    }

    /// <summary>
    /// A new game opens on the intro (the CauseDoomsday tutorial): plays it through to the main screen.
    /// </summary>
    public void PlayIntro()
    {
        Run("wait 1", "send ContinueButton OnPointerClick", "wait 1", "send RedButton OnPointerClick",
            "send Investors OnDoomsdayApocalypseStart", "wait 1",
            "send NUFApocalypseTemplate(Clone) SwapEnvironments", "send NUFApocalypseTemplate(Clone) OnAnimationComplete",
            "send Investors OnButtonSequenceComplete", "wait 1", "send ContinueButton OnPointerClick", "wait 2");
    }

    public static T Find<T>(string nameOrPath) where T : Component
    {
        GameObject go = EngineHost.Find(nameOrPath);
        Assert.NotNull(go);
        return go.GetComponent<T>();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
