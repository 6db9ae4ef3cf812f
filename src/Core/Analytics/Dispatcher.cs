/*
 * Turns an analytics event and its named parameters into a string-keyed dictionary and passes it
 * to AnalyticsBackend.Send. The two shorter SendEvent overloads wrap their arguments in a Param
 * array and call the array overload, so every event takes the same path.
 */
using System.Collections.Generic;

namespace Core.Analytics
{
    public static class Dispatcher
    {
        public class Param
        {
            public string name;
            public object value;

            public Param()
            {
            }

            public Param(string name, object value)
            {
                this.name = name;
                this.value = value;
            }
        }

        public static void SendEvent(string eventName)
        {
            SendEvent(eventName, new Param[0]);
        }

        public static void SendEvent(string eventName, string paramName, object paramValue)
        {
            SendEvent(eventName, new Param[] { new Param(paramName, paramValue) });
        }

        public static void SendEvent(string eventName, Param[] parameters)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (Param param in parameters)
            {
                // A repeated name overwrites the earlier one instead of throwing: two params named
                // "level" with 3 then 5 send level 5.
                values[param.name] = param.value;
            }
            AnalyticsBackend.Send(eventName, values);
        }
    }
}
