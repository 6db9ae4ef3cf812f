using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new player would, on a save file of its own, in the host's boot scene.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string m_prefs = Path.Combine(Path.GetTempPath(), "twoballs-test-" + Guid.NewGuid() + ".json");
    private readonly TextWriter m_console = Console.Out;
    protected readonly StringWriter m_output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(m_output);
        PlayerPrefs.FilePath = m_prefs;
        AdNetwork.NextMode = AdNetwork.Mode.Finish;
        AppStore.Reset();
        Boot();
    }

    /// <summary>
    /// Starts the game again on the same save, as a second run of the app would.
    /// </summary>
    protected void Boot()
    {
        Engine.Reset();
        AnalyticsBackend.Events.Clear();
        LocalPushNotification.Scheduled.Clear();
        Quests.ObjectiveEvents.GameOverCountPerLevel = 0;
        // A new run of the app starts with no one listening to the static events.
        foreach (Type type in typeof(GameEvents).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral)
                {
                    field.SetValue(null, null);
                }
            }
        }
        Scene.Build();
        Commands.Frames(Commands.SETTLE_FRAMES);
    }

    /// <summary>
    /// Runs host commands and returns what they printed, `look` included.
    /// </summary>
    protected string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        foreach (string command in commands)
        {
            Commands.Execute(command, output);
        }
        Console.SetOut(m_output);
        m_output.Write(output.ToString());
        return output.ToString();
    }

    protected string Look()
    {
        return Run("look");
    }

    protected int EventCount(string name)
    {
        return AnalyticsBackend.Events.Count(e => e.name == name);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(m_console);
        File.Delete(m_prefs);
    }
}
