/*
 * Maps JSON object keys onto fields of derived classes by reflection. Each instance builds its own
 * key-to-field table in its constructor through the virtual AddMappings. Populate then copies each
 * matching JSON value into its field, building nested ServerObjectBase fields and arrays on the
 * way. Subclasses register fields with AddMapping and call base.AddMappings to keep inherited
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Kanga
{
    public class ServerObjectBase
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this table already exists when
        /// the constructor calls the AddMappings overrides.
        /// </summary>
        private Dictionary<string, FieldInfo> m_mappings = new Dictionary<string, FieldInfo>();

        public ServerObjectBase()
        {
            AddMappings();
        }

        protected virtual void AddMappings()
        {
        }

        /// <summary>
        /// The lambda must be a bare field access such as () =&gt; id; a property or any other
        /// expression makes the casts throw. The lambda is never invoked, and a repeated key
        /// replaces the earlier field.
        /// </summary>
        protected void AddMapping<T>(string serverKey, Expression<Func<T>> field)
        {
            m_mappings[serverKey] = (FieldInfo)((MemberExpression)field.Body).Member;
        }

        public void Populate(JObject json)
        {
            foreach (KeyValuePair<string, FieldInfo> mapping in m_mappings)
            {
                JToken token = json[mapping.Key];
                // A key missing from the JSON leaves its field unchanged, and JSON keys with no
                // mapping are ignored.
                if (token != null)
                {
                    mapping.Value.SetValue(this, ToValue(token, mapping.Value.FieldType));
                }
            }
        }

        public virtual bool IsNewer(ServerObjectBase serverObjectBase)
        {
            return true;
        }

        private static object ToValue(JToken token, Type type)
        {
            // A nested type needs a public parameterless constructor, and its token must be a JSON
            // object or the cast throws.
            if (typeof(ServerObjectBase).IsAssignableFrom(type))
            {
                ServerObjectBase child = (ServerObjectBase)Activator.CreateInstance(type);
                child.Populate((JObject)token);
                return child;
            }

            // Elements are converted one at a time through ToValue, so a JSON array of two objects
            // for an InterstitialLocationSetting[] field gives two populated instances.
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                JArray items = (JArray)token;
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(ToValue(items[i], elementType), i);
                }
                return array;
            }

            return token.ToObject(type);
        }
    }
}
