// Stand-in for the game engine (Unity): what the engine's player does for the scripts, driven by a host program.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// Lets a host build scenes and prefabs, run frames and set input; used by the example host and the tests.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action> _Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject>();
        internal static string _ActiveScene = "";
        internal static string _PendingScene;
        internal static bool _InFrame;
        private static readonly ConcurrentQueue<Action> _MainThread = new ConcurrentQueue<Action>();

        public static Action<string> UrlOpened { get; set; } = url => Console.WriteLine("OpenURL: " + url);

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Gets Debug.Log*/print lines, prefixed "[Log] ", "[Warning] " or "[Error] ".</summary>
        public static Action<string> Log { get; set; } = Console.WriteLine;

        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>What Application.platform reports; default the player of the running system.</summary>
        public static RuntimePlatform Platform { get; set; } = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>Destroys every object (scripts get OnDisable/OnDestroy) and resets time, input and pending work; scenes and prefabs stay registered.</summary>
        public static void Reset()
        {
            CheckNotInFrame();
            Engine.Reset();
            _ActiveScene = "";
            _PendingScene = null;
            QuitRequested = false;
            while (_MainThread.TryDequeue(out _))
            {
            }
        }

        /// <summary>SceneManager.LoadScene(name) destroys what is not kept by DontDestroyOnLoad, then calls build.</summary>
        public static void RegisterScene(string name, Action build)
        {
            _Scenes[name] = build;
        }

        /// <summary>
        /// A new prefab root that Resources.Load(path) returns. It and whatever is later put under it
        /// (children, components) gets no life-cycle calls, is not found or updated, and survives scene loads.
        /// </summary>
        public static GameObject CreatePrefab(string path)
        {
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true, typeof(Transform));
            _Prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>
        /// One frame: time advances, queued main-thread actions run, then Start for new scripts,
        /// FixedUpdate and the physics step as often as fixed time allows, Update, coroutines,
        /// LateUpdate, destroys that are due; a scene load asked for during the frame happens last.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            CheckNotInFrame();
            _InFrame = true;
            try
            {
                var queued = _MainThread.Count;
                Engine.Frame(deltaTime, () => queued-- > 0 && _MainThread.TryDequeue(out var action) ? action : null);
            }
            finally
            {
                _InFrame = false;
                Time._InFixedStep = false;
            }

            if (_PendingScene != null)
            {
                var scene = _PendingScene;
                _PendingScene = null;
                Engine.LoadScene(scene);
            }
        }

        /// <summary>Thread-safe; the action runs during the next Frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            _MainThread.Enqueue(action);
        }

        /// <summary>Mouse (button 0) state; GetMouseButtonUp is true in the frame after the button went up.</summary>
        private static void SetMouse(Vector3 screenPosition, bool buttonDown)
        {
            Input._MousePosition = screenPosition;
            if (Input._MouseDown && !buttonDown)
            {
                Input._MouseUpPending = true;
            }

            Input._MouseDown = buttonDown;
        }

        /// <summary>
        /// The touches from the next frame on; after each frame ended/cancelled ones go and the others
        /// become Stationary. The first touch also drives the mouse, as the engine simulates it.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input._Touches = touches.ToArray();
            if (touches.Length > 0)
            {
                SetMouse(touches[0].position, touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled);
            }
        }

        /// <summary>GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input._KeysPending.Add(key);
        }

        /// <summary>Every live root object (not prefab content, not destroyed).</summary>
        public static IEnumerable<GameObject> SceneObjects() => Engine.Objects.Where(o => !o._Destroyed && o.transform._Parent == null).ToList();

        /// <summary>Inverse of Camera.main.ScreenToWorldPoint.</summary>
        public static Vector3 WorldToScreen(Vector3 world)
        {
            var camera = Camera.main;
            var centre = camera.transform.position;
            var size = camera.WorldSize;
            return new Vector3(((world.x - centre.x) / size.x + 0.5f) * Screen.width, ((world.y - centre.y) / size.y + 0.5f) * Screen.height, world.z - centre.z);
        }

        public static void Seed(int seed) => Random.InitState(seed);

        private static void CheckNotInFrame()
        {
            if (_InFrame)
            {
                throw new InvalidOperationException("Not allowed while a frame runs.");
            }
        }
    }
}
