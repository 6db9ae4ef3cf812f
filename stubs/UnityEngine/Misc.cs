// Stand-in for the Unity engine: camera, renderers, particles, audio, assets, attributes, Debug, events and scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.s_components)
                {
                    if (c is Camera cam && cam.isActiveAndEnabled && !cam.m_destroyed && cam.gameObject.inScene && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }
    }

    public sealed class Canvas : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
        public Gradient colorGradient { get; set; } = new Gradient();

        /// <summary>
        /// Has an empty body, so the trail's points are not removed, as they are in Unity.
        /// </summary>
        public void Clear() { }
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop only flip isPlaying; nothing is emitted, unlike Unity's particle system.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Length, channels, frequency and stream are ignored, so the clip holds no samples, unlike
        /// Unity, where they set up the clip's data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true after the clip would have ended, while Unity clears it when
            // playback stops.
            isPlaying = clip != null;
            Print(clip);
        }

        public void PlayOneShot(AudioClip clip) => Print(clip);
        public void Stop() => isPlaying = false;

        private void Print(AudioClip played)
        {
            if (played != null && !mute && AudioListener.volume > 0f)
            {
                Console.WriteLine("[sound] " + played.name);
            }
        }
    }

    public sealed class Sprite : Object { }

    public class TextAsset : Object
    {
        private string m_text;

        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { m_text = text; }

        public string text => m_text;
    }

    public struct SortingLayer
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
            {
                id = s_ids[name] = s_ids.Count;
            }
            return id;
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        /// <summary>
        /// Warnings, errors and exceptions all print with the same "[log]" prefix, whereas Unity
        /// reports each one at its own severity.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void LogException(Exception exception) => Log(exception);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in m_calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
