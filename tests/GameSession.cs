using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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

    static Dictionary<FieldInfo, object> s_firstStatics;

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
        ResetGameStatics();
        Host.Boot();
        while (!Host.Ready && Time.realtimeSinceStartup < Program.StartTimeLimit)
        {
            EngineHost.RunFrame();
        }
        Assert.True(Host.Ready, "the game did not reach GameReady");
    }

    /// <summary>
    /// Each start is a new process to the game: its static fields (events, cached singletons) get
    /// back the values they had before the first start.
    /// </summary>
    static void ResetGameStatics()
    {
        bool first = s_firstStatics == null;
        if (first)
        {
            s_firstStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(ClickerGameController).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        s_firstStatics[field] = field.GetValue(null);
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> field in s_firstStatics)
        {
            field.Key.SetValue(null, field.Value);
        }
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

    /// <summary>
    /// What the game writes to the log (standard output and error) while the action runs.
    /// </summary>
    public static string Logged(Action action)
    {
        TextWriter output = Console.Out;
        TextWriter errors = Console.Error;
        var log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(errors);
        }
        return log.ToString();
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
