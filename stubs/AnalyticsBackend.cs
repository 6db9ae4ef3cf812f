// Stand-in for the analytics backend: prints each event with its parameters and keeps it.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AnalyticsBackend
{
    public static readonly List<(string name, Dictionary<string, object> parameters)> Events = new List<(string, Dictionary<string, object>)>();

    public static void Send(string name, Dictionary<string, object> parameters)
    {
        Events.Add((name, parameters));
        string values = string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value));
        Console.WriteLine("[analytics] " + name + (values.Length > 0 ? " " + values : ""));
    }
}
