// Stand-in for the game's server: answers login and requests with the documents of Resources/ServerData.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class GameServer
{
    private static readonly Dictionary<string, string[]> s_endpointTypes = new Dictionary<string, string[]>
    {
        { "twoballs/levels", new[] { "twoballs_level", "level_order" } }
    };

    public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources", "ServerData.json");

    public static List<JObject> Login(string gameId, string appVersion, out bool updateRequired)
    {
        JObject data = JObject.Parse(File.ReadAllText(DataPath));
        updateRequired = new Version((string)data["min_version"]) > new Version(appVersion);
        return data["documents"].Children<JObject>().ToList();
    }

    // Null when the server cannot be reached or does not know the endpoint.
    public static List<JObject> Request(string method, string endpoint, JObject args)
    {
        string[] types;
        if (Application.internetReachability == NetworkReachability.NotReachable || !s_endpointTypes.TryGetValue(endpoint, out types))
        {
            return null;
        }

        JObject data = JObject.Parse(File.ReadAllText(DataPath));
        return data["documents"].Children<JObject>().Where(d => types.Contains((string)d["type"])).ToList();
    }
}
