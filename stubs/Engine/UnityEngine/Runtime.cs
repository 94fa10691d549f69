// Stand-in for the game engine (Unity): time, input, screen, application, log, resources and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Advanced by EngineHost.Frame; during FixedUpdate time and deltaTime are the fixed ones.</summary>
    public static class Time
    {
        internal static double _Time;
        internal static double _FixedTime;
        internal static double _Realtime;
        internal static float _DeltaTime;
        internal static int _FrameCount;
        internal static bool _InFixedStep;
        private static float _TimeScale = 1f;

        public static float time => (float)(_InFixedStep ? _FixedTime : _Time);
        public static float deltaTime => _InFixedStep ? fixedDeltaTime : _DeltaTime;
        /// <summary>
        /// Not smoothed: it equals deltaTime, whereas Unity averages recent frame times.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float realtimeSinceStartup => (float)_Realtime;
        public static float fixedTime => (float)_FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return _TimeScale; }
            set { _TimeScale = Math.Max(0f, value); }
        }

        internal static void Reset()
        {
            _Time = _FixedTime = _Realtime = 0;
            _DeltaTime = 0;
            _FrameCount = 0;
            _InFixedStep = false;
            _TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        D = 100,
        S = 115
    }

    /// <summary>Reads the state EngineHost sets.</summary>
    public static class Input
    {
        internal static Touch[] _Touches = new Touch[0];
        internal static Vector3 _MousePosition;
        internal static bool _MouseDown;
        internal static bool _MouseUpPending;
        internal static bool _MouseUp;
        internal static Vector2 _Scroll;
        internal static HashSet<KeyCode> _KeysPending = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> _KeysDown = new HashSet<KeyCode>();

        public static int touchCount => _Touches.Length;
        public static Vector3 mousePosition => _MousePosition;
        public static Vector2 mouseScrollDelta => _Scroll;

        public static Touch GetTouch(int index) => _Touches[index];
        public static bool GetKeyDown(KeyCode key) => _KeysDown.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity, which
        /// reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && _MouseUp;

        internal static void BeginFrame()
        {
            _MouseUp = _MouseUpPending;
            _MouseUpPending = false;
            _KeysDown = _KeysPending;
            _KeysPending = new HashSet<KeyCode>();
        }

        /// <summary>Ended and cancelled touches go away, the others stand still; keys and scroll last one frame.</summary>
        internal static void EndFrame()
        {
            _Touches = _Touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToArray();
            _KeysDown.Clear();
            _MouseUp = false;
            _Scroll = Vector2.zero;
        }

        internal static void Reset()
        {
            _Touches = new Touch[0];
            _MousePosition = Vector3.zero;
            _MouseDown = _MouseUpPending = _MouseUp = false;
            _Scroll = Vector2.zero;
            _KeysPending.Clear();
            _KeysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed default portrait size, whereas Unity reports the real window or display size.
        /// </summary>
        internal static int _Width = 1080;
        internal static int _Height = 1920;

        public static int width => _Width;
        public static int height => _Height;
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// A folder under the system temp directory, created on each read of persistentDataPath,
        /// instead of Unity's per-platform, per-application folder.
        /// </summary>
        private static readonly string _PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-stand-in", "persistent");

        public static RuntimePlatform platform => EngineHost.Platform;
        /// <summary>
        /// Always "1.0", whereas Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(_PersistentDataPath);
                return _PersistentDataPath;
            }
        }

        /// <summary>
        /// Only passes the URL to EngineHost.UrlOpened when a handler is set, whereas Unity opens
        /// it in the system browser or matching app.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.UrlOpened?.Invoke(url);

        public static void Quit()
        {
            // Only sets a flag for the host to read, whereas a Unity player shuts itself down.
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to EngineHost.Log with a level prefix and are dropped when no handler is
        /// set, whereas Unity writes them to its console and log file.
        /// </summary>
        public static void Log(object message) => EngineHost.Log?.Invoke("[Log] " + Text(message));
        public static void LogWarning(object message) => EngineHost.Log?.Invoke("[Warning] " + Text(message));
        public static void LogError(object message) => EngineHost.Log?.Invoke("[Error] " + Text(message));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    /// <summary>
    /// Prefabs the host registered, else files under Resources beside the program: images give a Sprite,
    /// sounds an AudioClip, .controller a RuntimeAnimatorController, text files a TextAsset.
    /// The same file gives the same object each time.
    /// </summary>
    public static class Resources
    {
        private static readonly string _Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> _Cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineHost._Prefabs.TryGetValue(path, out var prefab))
            {
                return FromPrefab(prefab, systemTypeInstance);
            }

            var directory = Path.Combine(_Root, Path.GetDirectoryName(path) ?? "");
            return Files(directory).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                .Select(f => FromFile(f, systemTypeInstance)).FirstOrDefault(a => a != null);
        }

        /// <summary>The asset at path, or every asset directly in the folder at path, sorted by file name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (var prefab in EngineHost._Prefabs.Where(p => p.Key == path || p.Key.StartsWith(path + "/")).OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                if (FromPrefab(prefab.Value, typeof(T)) is T asset)
                {
                    found.Add(asset);
                }
            }

            if (Load(path, typeof(T)) is T single && !found.Contains(single))
            {
                found.Add(single);
            }

            found.AddRange(Files(Path.Combine(_Root, path)).Select(f => FromFile(f, typeof(T))).OfType<T>());
            return found.ToArray();
        }

        private static IEnumerable<string> Files(string directory) => Directory.Exists(directory)
            ? Directory.GetFiles(directory).Where(f => !f.EndsWith(".meta")).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
            : Enumerable.Empty<string>();

        private static Object FromPrefab(GameObject prefab, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return prefab;
            }

            return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        private static Object FromFile(string file, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            Type kind;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                    kind = typeof(Sprite);
                    break;
                case ".wav":
                case ".mp3":
                case ".ogg":
                    kind = typeof(AudioClip);
                    break;
                case ".controller":
                    kind = typeof(RuntimeAnimatorController);
                    break;
                case ".txt":
                case ".json":
                    kind = typeof(TextAsset);
                    break;
                default:
                    return null;
            }

            if (!type.IsAssignableFrom(kind))
            {
                return null;
            }

            var key = Path.GetFullPath(file);
            if (!_Cache.TryGetValue(key, out var asset))
            {
                asset = kind == typeof(Sprite) ? new Sprite(name)
                    : kind == typeof(AudioClip) ? new AudioClip(name)
                    : kind == typeof(RuntimeAnimatorController) ? new RuntimeAnimatorController(name)
                    : (Object)new TextAsset(name, File.ReadAllText(file));
                _Cache[key] = asset;
            }

            return asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string _Name;

        public string name => _Name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { _Name = EngineHost._ActiveScene };

        /// <summary>
        /// Switches at the end of the current frame (at once when no frame is running): every object
        /// not kept by DontDestroyOnLoad is destroyed, then the scene's builder runs.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!EngineHost._Scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }

            if (EngineHost._InFrame)
            {
                EngineHost._PendingScene = sceneName;
            }
            else
            {
                Engine.LoadScene(sceneName);
            }
        }
    }
}
