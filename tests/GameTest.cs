using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new player would, on a save file of its own, in the host's boot scene.
/// </summary>
public abstract class GameTest : IDisposable
{
    private static readonly string s_serverData = GameServer.DataPath;
    private readonly string m_prefs = Path.Combine(Path.GetTempPath(), "twoballs-test-" + Guid.NewGuid() + ".json");
    private string m_data;
    private readonly TextWriter m_console = Console.Out;
    protected readonly StringWriter m_output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(m_output);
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
        PlayerPrefs.FilePath = m_prefs;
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

    /// <summary>
    /// Starts the game again on a changed copy of the server data.
    /// </summary>
    protected void UseServerData(Action<JObject> change)
    {
        JObject data = JObject.Parse(File.ReadAllText(s_serverData));
        change(data);
        RestoreServerData();
        m_data = Path.Combine(Path.GetTempPath(), "twoballs-data-" + Guid.NewGuid() + ".json");
        File.WriteAllText(m_data, data.ToString());
        GameServer.DataPath = m_data;
        Boot();
    }

    private void RestoreServerData()
    {
        if (m_data != null)
        {
            GameServer.DataPath = s_serverData;
            File.Delete(m_data);
            m_data = null;
        }
    }

    /// <summary>
    /// Taps to start and steers through the first level to its finish.
    /// </summary>
    protected string CompleteLevel1()
    {
        return Run("press OnTapToStartPressed", "wait 2.2", "hold left 1.48", "wait 7", "hold right 1.48", "wait 6.5",
            "hold left 2.95", "wait 4.5", "hold right 2.95", "wait 6", "hold left 2.95", "wait 21");
    }

    protected string Look()
    {
        return Run("look");
    }

    protected int EventCount(string name)
    {
        return AnalyticsBackend.Events.Count(e => e.name == name);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        RestoreServerData();
        Console.SetOut(m_console);
        File.Delete(m_prefs);
    }
}
