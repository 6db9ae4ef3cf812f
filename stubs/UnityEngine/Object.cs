// Stand-in for the Unity engine: Object, instantiation with field copying, destruction and finding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private string m_name;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : m_name; }
            set { if (this is Component c) c.gameObject.name = value; else m_name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;

        public static implicit operator bool(Object exists) => Alive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xa = Alive(x), ya = Alive(y);
            return xa == ya && (!xa || ReferenceEquals(x, y));
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Engine.s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
            }
        }

        /// <summary>
        /// Has an empty body, so the object is not moved aside and kept when scenes load, as it is
        /// in Unity.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Engine.s_components.Find(c => Found(c, type));

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.s_components.FindAll(c => Found(c, typeof(T))).ConvertAll(c => (T)(Object)c).ToArray();

        private static bool Found(Component c, Type type) => type.IsInstanceOfType(c) && c.gameObject.inScene && c.gameObject.activeInHierarchy;

        #region Cloning

        private static Object Clone(Object original, Transform parent, bool worldPlacement)
        {
            if (original is ScriptableObject)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                asset.name = original.name + "(Clone)";
                CopyFields(original, asset, null);
                return asset;
            }
            // A null original fails on this member access with a NullReferenceException, whereas
            // Unity throws an ArgumentException for a null original.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.transform.SetParentRaw(parent);
            if (worldPlacement)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            Engine.RefreshTree(copy);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            Transform from = source.transform;
            GameObject go = from is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_active = source.m_active;
            map[source] = go;
            Transform to = go.transform;
            to.m_localPosition = from.m_localPosition;
            to.m_localRotation = from.m_localRotation;
            to.m_localScale = from.m_localScale;
            map[from] = to;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).m_enabled = b.m_enabled;
                }
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in from.m_children)
            {
                CopyHierarchy(child.gameObject, map).transform.SetParentRaw(to);
            }
            return go;
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        private static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out List<FieldInfo> list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            s_fields[type] = list;
            return list;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainSerializable(t);
        }

        private static bool PlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && t.Namespace?.StartsWith("System") != true;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array na = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    na.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return na;
            }
            if (value is IList list)
            {
                IList nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    nl.Add(CopyValue(item, map));
                }
                return nl;
            }
            object plain = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, plain, map);
            return plain;
        }

        #endregion
    }
}
