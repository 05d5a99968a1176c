// Stand-in for the Unity engine's static services: Time, Input, Debug, Application, Screen, Resources,
// and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped; Unity keeps it to list the script in the editor's component
        /// menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Holds a single required type, whereas Unity's attribute also has constructors taking two
        /// or three.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public static class Time
    {
        static double mTime, mRealtime;
        static float mTimeScale = 1f;

        internal static double timeAsDouble { get { return mTime; } }
        public static float time { get { return (float)mTime; } }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Fixed at one frame of 1/30 s, unlike Unity, which measures the real time between frames.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)mRealtime; } }
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return mTimeScale; }
            set { mTimeScale = Math.Max(0f, value); }
        }

        internal static void Reset()
        {
            mTime = 0;
            mRealtime = 0;
            mTimeScale = 1f;
            deltaTime = 0;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * mTimeScale;
            mTime += deltaTime;
            mRealtime += Engine.FrameTime;
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Errors and exceptions logged since the engine started; the tests read it.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception)
            {
                Errors.Add(text);
                text = (type == LogType.Error ? "Error: " : "Exception: ") + text;
            }
            else if (type == LogType.Warning) text = "Warning: " + text;
            Console.WriteLine(text);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, LinuxPlayer = 13
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always LinuxPlayer, whatever the host; Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>The folder named by GAME_DATA_DIR, else one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 960 by 640, where Unity gives the current screen or window size.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
    }

    public class TextAsset : Object
    {
        readonly string mText;
        public TextAsset(string text) { mText = text; }
        public string text { get { return mText; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object mAsset;
        public Object asset { get { return mAsset; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".bytes" };

        internal static void ClearCache() { cache.Clear(); }

        static string Root { get { return Path.Combine(Engine.DataPath, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// A view gives an inactive template; text gives a TextAsset; art is not shipped and loads
        /// as a blank placeholder of the asked type. A missing view or text gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o)) return o;
            // A view loaded as a GameObject is the same asset when asked for as an Object.
            if (type == typeof(Object) && cache.TryGetValue(typeof(GameObject).FullName + ":" + path, out o)) return o;
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                string file = Path.Combine(Root, path + ".view");
                if (File.Exists(file))
                {
                    GameObject go = null;
                    List<GameObject> roots = ViewLoader.Load(file, r =>
                    {
                        r.asset = true;
                        cache[typeof(GameObject).FullName + ":" + path] = r;
                    });
                    go = roots[0];
                    go.asset = true;
                    o = type == typeof(GameObject) || type == typeof(Object) ? (Object)go : go.GetComponent(type);
                }
                else if (type != typeof(Object)) return null;
            }
            if (o == null && (type == typeof(TextAsset) || type == typeof(Object)))
            {
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) { o = new TextAsset(File.ReadAllText(file)); break; }
                }
                if (o == null && type == typeof(TextAsset)) return null;
            }
            if (o == null)
            {
                // An asset the code cannot find becomes a blank instance of the asked type
                // (Texture2D for Object or Texture), where Unity returns null.
                Type t = type == typeof(Object) || type == typeof(Texture) ? typeof(Texture2D) : type;
                o = (Object)Activator.CreateInstance(t, true);
            }
            o.name = Path.GetFileName(path);
            cache[key] = o;
            return o;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // Loads at once, so the request already holds its asset; Unity loads it in the
            // background over later frames.
            return new ResourceRequest { mAsset = Load(path, type) };
        }
    }
}
