// Stand-in for the Unity engine (UnityEngine): Time, Application, Debug, Input, yield instructions,
// attributes, and the rendering, 2D physics and audio components the game touches (no rendering, physics or sound).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The path comes from the PERSISTENT_DATA_PATH environment variable or a fixed folder
        /// under the temp path, while Unity gives a per-app folder chosen by the platform.
        /// </summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Path.GetTempPath(), "UnityPersistentData");
        public static string identifier => "com.example.runner";
        public static string version => "1.0";

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Debug
    {
        private static readonly object gate = new object();

        public static void Log(object message)
        {
            Write(message?.ToString() ?? "Null", "", LogType.Log);
        }

        /// <summary>
        /// Only logs, while Unity pauses the Editor.
        /// </summary>
        public static void Break()
        {
            Log("Debug.Break");
        }

        internal static void Exception(Exception e)
        {
            Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(string condition, string stackTrace, LogType type)
        {
            lock (gate)
            {
                Console.Out.WriteLine(stackTrace.Length > 0 ? condition + "\n" + stackTrace : condition);
                Application.Raise(condition, stackTrace, type);
            }
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Always 0, while Unity returns the index of the current quality level.
        /// </summary>
        public static int GetQualityLevel() => 0;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public struct Touch
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal long lastFrame;
        internal bool done;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(g => Engine.Live(g) && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Canvas : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public struct Bounds
    {
        public Vector3 size { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Bounds bounds { get; set; }
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Rigidbody2D : Component
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }

        public GameObject gameObject => collider?.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
    }

    public struct RaycastHit
    {
    }

    public struct Ray
    {
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics2D
    {
        // No physics here: nothing is ever hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
    }

    public enum AudioDataLoadState
    {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }

    public class AudioClip : Object
    {
        public AudioDataLoadState loadState { get; private set; }

        /// <summary>
        /// Marks the clip loaded at once and returns true, while Unity may load in the background
        /// and report Loading first.
        /// </summary>
        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets isPlaying and plays nothing. Unlike Unity, isPlaying stays true until Stop,
        /// even after the clip's length has passed.
        /// </summary>
        public void Play() => isPlaying = true;

        /// <summary>
        /// The delay is ignored.
        /// </summary>
        public void PlayDelayed(float delay) => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.Local();

        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
    }
}
