// Stand-in for Unity's engine (UnityEngine): Debug, Application, Screen, Input, Camera, GUI, attributes and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged, in order (the Player prints them; tests read them).</summary>
        public static readonly List<string> Lines = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        static void Write(string prefix, object message)
        {
            string line = prefix + (message?.ToString() ?? "Null");
            Lines.Add(line);
            Output?.Invoke(line);
        }
        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context argument is ignored, so the line is linked to no object, unlike Unity, where
        /// the context object is highlighted in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void Assert(bool condition, object message = null) { if (!condition) LogError("Assertion failed: " + message); }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
    }

    public static class Application
    {
        static string dataPathValue;
        /// <summary>The folder that holds Resources/ (src/ in a checkout).</summary>
        public static string dataPath
        {
            // Unlike Unity, which reports a fixed project or player folder, the path is found by
            // walking up from the current directory to the first folder that holds Resources (or
            // that folder's src when only src/Resources exists), else the current directory
            // itself.
            get => dataPathValue ??= FindDataPath(Directory.GetCurrentDirectory());
            set => dataPathValue = value;
        }
        static string FindDataPath(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return d.FullName;
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return Path.Combine(d.FullName, "src");
            }
            return dir;
        }
        public static string persistentDataPath
        {
            get
            {
                // The save folder comes from GAME_SAVE_DIR, else a folder under the user's home
                // named after productName, and it is created on each read; Unity's own path
                // instead depends on the platform and company name.
                string env = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                string p = !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", productName);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string productName = "CardBattle";
        public static string version = "1.0.0";
        public static string identifier = "";
        public static int targetFrameRate = -1;
        public static bool isPlaying = true;
        /// <summary>From the machine's UI culture: the languages the game tells apart, else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = System.Globalization.CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh")
                    return c.Name == "zh" ? SystemLanguage.Chinese
                        : c.Name.StartsWith("zh-Hant") || c.Name == "zh-TW" || c.Name == "zh-HK" || c.Name == "zh-MO" ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "ru": return SystemLanguage.Russian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "es": return SystemLanguage.Spanish;
                    case "ko": return SystemLanguage.Korean;
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "el": return SystemLanguage.Greek;
                    default: return SystemLanguage.English;
                }
            }
        }
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        /// <summary>Every URL opened (the stand-in has no browser: it logs and records them).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit()
        {
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(f => !f())) return;
            foreach (var mb in Engine.AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) Engine.Call(mb, "OnApplicationQuit");
            quitting?.Invoke();
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen;
        /// <summary>
        /// The new size shows at once, whereas Unity applies a resolution switch only after the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum KeyCode { None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input state; the host presses keys and touches for one frame at a time.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static int framePressed = -1;
        /// <summary>Presses a key for the next frame (GetKeyDown true in that frame's Update).</summary>
        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); framePressed = Time.frameCount; }
        internal static void EndFrame()
        {
            if (Time.frameCount <= framePressed) return;
            foreach (var k in down) up.Add(k);
            down.Clear(); held.Clear(); touches.Clear();
        }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }


    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float depth;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera current => main;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3((v.x / (orthographicSize * aspect) + 1) * 0.5f * Screen.width, (v.y / orthographicSize + 1) * 0.5f * Screen.height, v.z);
            float f = 1 / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = v.z == 0 ? 1e-6f : v.z;
            return new Vector3((v.x * f / (aspect * z) + 1) * 0.5f * Screen.width, (v.y * f / z + 1) * 0.5f * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 sp)
        {
            float nx = sp.x / Screen.width * 2 - 1, ny = sp.y / Screen.height * 2 - 1;
            if (orthographic)
                return new Ray(transform.TransformPoint(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0)), transform.forward);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(nx * t * aspect, ny * t, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    // ---- IMGUI: no drawing; the host presses a button by its label ----
    public class GUIStyle { public int fontSize; public GUIStyle() { } }
    public class GUISkin { public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(); }
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        static string pressed;
        /// <summary>Labels of the buttons drawn in the last GUI pass.</summary>
        public static readonly List<string> DrawnButtons = new List<string>();
        public static readonly List<string> DrawnBoxes = new List<string>();
        static readonly List<string> drawing = new List<string>(), boxes = new List<string>();
        /// <summary>Presses the IMGUI button with this label in the next GUI pass.</summary>
        public static void Press(string label) => pressed = label;
        internal static void BeginPass() { drawing.Clear(); boxes.Clear(); }
        internal static void EndPass()
        {
            DrawnButtons.Clear(); DrawnButtons.AddRange(drawing);
            DrawnBoxes.Clear(); DrawnBoxes.AddRange(boxes);
            pressed = null;
        }
        public static bool Button(Rect r, string text)
        {
            drawing.Add(text);
            // No mouse is read, unlike Unity: the button returns true only in the pass where Press
            // named exactly this label, and the press is then spent.
            if (pressed != text) return false;
            pressed = null;
            return true;
        }
        public static void Box(Rect r, string text) => boxes.Add(text);
        /// <summary>
        /// With nothing drawn, label text is recorded in DrawnBoxes along with box text.
        /// </summary>
        public static void Label(Rect r, string text) => boxes.Add(text);
        public static void BeginGroup(Rect r) { }
        public static void EndGroup() { }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments, unlike Unity's, which keep them (RangeAttribute holds
    /// min and max, for example).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float h = 8) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
    }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }

    // ---- assets ----
    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; content = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        public string text => content;
        public byte[] bytes => data;
        public override string ToString() => content;
    }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        /// <summary>
        /// The rect and pivot are ignored, so the sprite's rect always covers the whole texture,
        /// unlike Unity, where the sprite uses the given rect.
        /// </summary>
        public static Sprite Create(Texture2D tex, Rect r, Vector2 pivot) => new Sprite { texture = tex };
    }
    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source.props) props[p.Key] = p.Value; }
    }
    public class Mesh : Object { public Bounds bounds; }
    /// <summary>A sound asset (.wav, .mp3, .ogg under Resources); nothing is decoded.</summary>
    public class AudioClip : Object { public float length; }
    /// <summary>Plays nothing aloud: it records each clip it plays, in order, and logs it.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new List<string>();
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, whatever the clip length, unlike Unity, where it turns
        /// false when a non-looping clip ends; PlayOneShot's volume is ignored.
        /// </summary>
        public void Play() { if (clip != null) { isPlaying = true; Record(clip); } }
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { if (c != null) Record(c); }
        public void Stop() => isPlaying = false;
        static void Record(AudioClip c) { Played.Add(c.name); Debug.Log("AudioSource: " + c.name); }
    }
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get => extents * 2; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material, sharedMaterial;
        public int sortingOrder;
    }
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
    public class Collider : Component { public bool enabled = true, isTrigger; }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
        public RigidbodyInterpolation interpolation;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
    }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Gradient
    {
        /// <summary>
        /// Always white, unlike Unity, which blends the gradient's keys at t.
        /// </summary>
        public Color Evaluate(float t) => Color.white;
    }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    /// <summary>No particles are simulated: a system is alive for its duration after Play.</summary>
    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color; public Gradient gradient;
            public MinMaxGradient(Color c) { color = c; gradient = null; }
            public MinMaxGradient(Gradient g) { color = Color.white; gradient = g; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient(g);
        }
        public struct ColorOverLifetimeModule { public bool enabled; public MinMaxGradient color; }
        public struct MainModule { public float duration; public bool loop; public MinMaxGradient startColor; public float simulationSpeed; }
        public float duration = 1;
        public bool loop;
        public bool playOnAwake = true;
        float startedAt = -1;
        public ColorOverLifetimeModule colorOverLifetime;
        /// <summary>
        /// A fresh copy is returned, so setting its fields changes nothing here, unlike Unity,
        /// whose module writes through to the system.
        /// </summary>
        public MainModule main => new MainModule { duration = duration, loop = loop };
        public bool isPlaying => IsAlive(false);
        public void Play(bool withChildren = true) => startedAt = Time.time;
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior b = ParticleSystemStopBehavior.StopEmitting) => startedAt = -1;
        public void Clear(bool withChildren = true) { }
        public bool IsAlive(bool withChildren = true) => startedAt >= 0 && (loop || Time.time - startedAt < duration);
        void Awake() { }
        void OnEnable() { if (playOnAwake) Play(); }
    }

    // ---- Android (absent on this machine: every call fails as on a desktop player) ----
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("AndroidJavaObject is only available on Android"); }
        protected AndroidJavaObject() { }
        public void Call(string method, params object[] args) => throw new NotSupportedException("Android only");
        public T Call<T>(string method, params object[] args) => throw new NotSupportedException("Android only");
        public T CallStatic<T>(string method, params object[] args) => throw new NotSupportedException("Android only");
        public T GetStatic<T>(string field) => throw new NotSupportedException("Android only");
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new NotSupportedException("AndroidJavaClass is only available on Android"); }
    }
    public delegate void AndroidJavaRunnable();
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions { public static void MustBeTrue(this bool value) { if (!value) throw new Exception("Assertion failed"); } }
}
namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour { public bool renderPostProcessing; }
}
