using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Localisation
{
    /// <summary>
    /// Strings from Resources/Strings, read once. A key with no string gives the key itself.
    /// </summary>
    public static class TextManager
    {
        private static Dictionary<string, string> s_strings;

        public static string Get(string key)
        {
            if (s_strings == null)
            {
                s_strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Strings").text);
            }
            string text;
            return s_strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
