// A plain stand-in for the Unity engine (not Unity): time, input, files, assets and the plain components.
// Nothing is drawn or heard: renderers, sounds and animations only keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { deltaTime = 0; unscaledDeltaTime = 0; time = 0; timeScale = 1; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    // the host sets keys, buttons and the mouse for one frame
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }
        public static void SetKeyUp(KeyCode key) { keysUp.Add(key); }
        public static void SetMouseButtonDown(int button) { buttonsDown.Add(button); }
        public static void SetMouseButtonUp(int button) { buttonsUp.Add(button); }
        internal static void EndFrame() { keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        static string persistent;
        internal static bool quitRequested;
        public static bool isQuitting { get { return quitRequested; } }
        public static void Quit() { quitRequested = true; }
        // a folder that the host or a test sets
        public static string persistentDataPath
        {
            get { return persistent ?? Path.Combine(Path.GetTempPath(), "unity-standin"); }
            set { persistent = value; PlayerPrefs.Reload(); }
        }
    }

    // kept in a file in persistentDataPath
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        /// <summary>
        /// Each set writes the file at once. Unity's PlayerPrefs keeps changes in memory until Save
        /// or a normal quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }
    public class Sprite : Object
    {
        internal Sprite() { }
        /// <summary>
        /// The texture, rect and pivot are ignored and the sprite is empty, unlike Unity, which
        /// builds the sprite from that part of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }
    public class AudioClip : Object
    {
        internal AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
    }
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    // the game's files under src/Assets/Resources, copied beside the build; missing art is a blank sprite of that name
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            string file = null;
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) { file = f; break; }
            if (file == null) return null;
            Object asset = null;
            // Only a TextAsset reads the file. A loaded Sprite or AudioClip holds just its name,
            // and any other type gives null, unlike Unity, which loads the asset's content.
            if (typeof(T) == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file));
            else if (typeof(T) == typeof(Sprite)) asset = new Sprite();
            else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip();
            if (asset != null) asset.name = Path.GetFileName(path);
            return asset as T;
        }
        /// <summary>
        /// Unloads nothing and returns null, where Unity returns an AsyncOperation.
        /// </summary>
        public static object UnloadUnusedAssets() { return null; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitWhile : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastStep;
        internal object wait;
        internal float resumeAt;
        internal Coroutine(MonoBehaviour owner, IEnumerator root) { this.owner = owner; this.root = root; stack.Push(root); }
        internal bool Ready()
        {
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is WaitWhile w) return !w.predicate();
            if (wait is Coroutine c) return c.done;
            return true;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        protected virtual Vector2 Size { get { return Vector2.zero; } }
        public Bounds bounds
        {
            get
            {
                var s = transform.localScale;
                // Uses only the local scale and ignores rotation, so under a scaled parent or a
                // turned object these bounds differ from Unity's world-space ones.
                return new Bounds(transform.position + (Vector3)offset, new Vector3(Size.x * s.x, Size.y * s.y, 0));
            }
        }
        public virtual bool OverlapPoint(Vector2 point) { var b = bounds; return b.Contains(new Vector3(point.x, point.y, b.center.z)); }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        protected override Vector2 Size { get { return size; } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override Vector2 Size { get { return new Vector2(radius * 2, radius * 2); } }
        public override bool OverlapPoint(Vector2 point)
        {
            return Vector2.Distance(point, bounds.center) <= radius * transform.localScale.x;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }
    // keeps the state last played; floats and triggers drive nothing here
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        string state = "";

        /// <summary>
        /// Hashes come from string.GetHashCode, so they do not match Unity's values, and Play with
        /// a hash never made here leaves a null state.
        /// </summary>
        public static int StringToHash(string name) { int h = name.GetHashCode(); names[h] = name; return h; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
        public void Play(int stateHash, int layer = -1, float normalizedTime = 0) { names.TryGetValue(stateHash, out state); }
        public void SetFloat(string name, float value) { }
        public void SetFloat(int id, float value) { }
        public void SetTrigger(int id) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
    }

    // no sound: isPlaying follows Play, Stop and Pause
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Stays true until Stop or Pause. Unity's turns false by itself when a clip that does not
        /// loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    // an orthographic camera: 5 units above and below its centre
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect { get; set; } = 16f / 9f;
        public static Camera main
        {
            get
            {
                // Found by the name "Main Camera". Unity's Camera.main is the enabled camera
                // tagged MainCamera.
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.name == "Main Camera") return c;
                var all = FindObjectsOfType<Camera>();
                return all.Length > 0 ? all[0] : null;
            }
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            // The viewport z is passed through and rotation is ignored. Unity reads that z as a
            // distance from the camera.
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
