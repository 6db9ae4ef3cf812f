// Stand-in for the Unity engine: the player loop (messages, frame step, coroutines, destruction) and Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_asset = true;
            return go;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>
        /// No FixedUpdate message is ever sent in this stub, and 2D physics steps once per frame
        /// after LateUpdate, unlike Unity, which runs FixedUpdate and physics on a fixed timestep
        /// before Update.
        /// </summary>
        public static void Step()
        {
            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_enabledSent && !mb.m_started)
                {
                    mb.m_started = true;
                    Send(mb, "Start");
                }
            }
            SendStarted(behaviours, "Update");
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && c.Ready)
                {
                    c.Advance();
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
            SendStarted(behaviours, "LateUpdate");
            foreach (KeyValuePair<Object, double> d in s_destroys.ToArray())
            {
                if (d.Value <= Time.s_time + 1e-5)
                {
                    s_destroys.Remove(d);
                    if (d.Key)
                    {
                        DestroyNow(d.Key);
                    }
                }
            }
            Rigidbody2D.Simulate();
            Collider2D.UpdateContacts();
            Time.s_time += Time.deltaTime;
            Time.s_realtime += FrameTime;
            Time.frameCount++;
        }

        private static void SendStarted(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_enabledSent && mb.m_started)
                {
                    Send(mb, message);
                }
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_awoken && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, "OnApplicationPause", paused);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.transform.m_parent == null && go.inScene)
                {
                    DestroyNow(go);
                }
            }
            s_objects.ForEach(go => go.m_destroyed = true);
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_destroys.Clear();
            Collider2D.s_contacts.Clear();
            Time.s_time = Time.s_realtime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.SetTouches();
            Screen.SetResolution(1080, 1920, true);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioListener.volume = 1f;
            Resources.s_assets.Clear();
        }

        private static MonoBehaviour[] Behaviours() => s_components.OfType<MonoBehaviour>().ToArray();

        internal static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    Refresh(c);
                }
            }
        }

        private static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                list.InsertRange(i + 1, list[i].transform.m_children.ConvertAll(t => t.gameObject));
            }
            return list;
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_destroyed)
            {
                return;
            }
            GameObject go = mb.gameObject;
            if (!mb.m_awoken && go.inScene && go.activeInHierarchy)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
            bool live = !mb.m_destroyed && go.inScene && go.activeInHierarchy;
            if (live && mb.m_enabled && !mb.m_enabledSent)
            {
                mb.m_enabledSent = true;
                Send(mb, "OnEnable");
            }
            else if (!(live && mb.m_enabled) && mb.m_enabledSent)
            {
                mb.m_enabledSent = false;
                Send(mb, "OnDisable");
            }
            if (!live)
            {
                StopAll(mb);
            }
        }

        private static void StopAll(MonoBehaviour mb) => s_coroutines.ForEach(co => co.m_done |= co.m_owner == mb);

        internal static void DestroyNow(Object obj)
        {
            List<Component> doomed = new List<Component>();
            if (obj is GameObject root)
            {
                List<GameObject> objects = Hierarchy(root);
                foreach (GameObject go in objects)
                {
                    doomed.AddRange(go.m_components);
                }
                Kill(doomed);
                foreach (GameObject go in objects)
                {
                    go.m_destroyed = true;
                }
                s_objects.RemoveAll(go => go.m_destroyed);
                root.transform.m_parent?.m_children.Remove(root.transform);
            }
            else if (obj is Component c)
            {
                doomed.Add(c);
                Kill(doomed);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void Kill(List<Component> doomed)
        {
            foreach (Component c in doomed)
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    if (mb.m_enabledSent)
                    {
                        mb.m_enabledSent = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb.m_awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    StopAll(mb);
                }
                c.m_destroyed = true;
            }
            s_components.RemoveAll(c => c.m_destroyed);
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                {
                    Send(mb, message, arg);
                }
            }
        }

        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            Type type = mb.GetType();
            if (!s_methods.TryGetValue((type, message), out MethodInfo method))
            {
                Type[] args = message.StartsWith("OnTrigger") ? new[] { typeof(Collider2D) }
                    : message == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes;
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                }
                s_methods[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        internal static double s_time;
        internal static double s_realtime;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Always FrameTime times timeScale in this stub, whereas Unity gives the measured duration
        /// of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float time => (float)s_time;
        /// <summary>
        /// Advances by FrameTime on each Step instead of following the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_realtime;
        public static int frameCount { get; internal set; }
    }
}
