/*
 * Registry from server type names to classes, used to create a ServerObjectBase by name and
 * populate it from JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Kanga
{
    public static class ServerObjectFactory
    {
        private static Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static void RegisterType<T>(string serverType)
        {
            // Registering the same name again replaces the earlier type.
            s_types[serverType] = typeof(T);
        }

        public static ServerObjectBase Create(string serverType, JObject json)
        {
            Type type;
            // An unregistered name gives null instead of throwing.
            if (!s_types.TryGetValue(serverType, out type))
            {
                return null;
            }

            // The registered type needs a public parameterless constructor and must derive from
            // ServerObjectBase, or this throws.
            ServerObjectBase serverObject = (ServerObjectBase)Activator.CreateInstance(type);
            serverObject.Populate(json);
            return serverObject;
        }
    }
}
