using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.Main;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Runs the game as the example host does, without its clock pacing: a fresh process for each
    /// start (the scripts' static fields back to their first values), its own save folder and,
    /// where a test asks, its own server stand-in.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        static readonly List<(FieldInfo Field, object Value)> _Statics = Snapshot();

        /// <summary>
        /// Takes the snapshot when the tests load, before any test changes a static field.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Load()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TestGame).TypeHandle);
        }

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        public Server.GameServer Server;

        /// <param name="server">Starts a server stand-in on a free port and points the game at it;
        /// without one the game's URL points at a closed local port.</param>
        public TestGame(bool server = false)
        {
            if (server)
            {
                Server = new Server.GameServer();
                Server.Start(0);
            }
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server ? Server.BaseUrl : "http://127.0.0.1:9/api");
        }

        /// <summary>
        /// Starts the game (again, as a restart does) and runs it until the World scene is ready,
        /// or until the scene given is loaded.
        /// </summary>
        public TestGame Start(int seed = 1, string scene = "World")
        {
            EngineHost.Reset();
            Restore();
            SaveGameController.DataPath = DataPath;
            EngineHost.Seed(seed);
            Example.Host.Setup();
            Example.Host.StartGame();
            Until(() => Scene == scene, 10);
            Run(scene == "World" ? 3 : 0);
            return this;
        }

        public string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Runs frames for the given game time.
        /// </summary>
        public void Run(float seconds)
        {
            Example.Host.Run(seconds);
        }

        /// <summary>
        /// Runs frames until the condition holds (server answers come on other threads, so each
        /// frame waits a little); fails after the given wall-clock seconds.
        /// </summary>
        public void Until(Func<bool> condition, float seconds = 5)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "condition not reached in " + seconds + " s");
                EngineHost.Frame(Example.Host.FrameTime);
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// The active component on the object with that name, or null.
        /// </summary>
        public static T Active<T>(string name) where T : Component
        {
            return Objects().Where(o => o.activeInHierarchy && o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static T Find<T>() where T : Component
        {
            return Objects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static string TextOf(string name)
        {
            return Active<Text>(name)?.text;
        }

        public void Click(string name)
        {
            var button = Active<Button>(name);
            Assert.True(button != null, "no active button " + name);
            button.onClick.Invoke();
            Run(Example.Host.FrameTime);
        }

        public void Type(string name, string text)
        {
            var field = Active<InputField>(name);
            Assert.True(field != null, "no active input " + name);
            field.text = text;
            field.GetComponent<Example.EndEdit>()?.Done();
            Run(Example.Host.FrameTime);
        }

        static IEnumerable<GameObject> Objects()
        {
            return EngineHost.SceneObjects().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Server?.Stop();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }

        /// <summary>
        /// The first values of every static field of the game's scripts and the SDK stand-ins.
        /// </summary>
        static List<(FieldInfo, object)> Snapshot()
        {
            var types = typeof(GameController).Assembly.GetTypes()
                .Concat(typeof(EngineHost).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine") || t.Namespace == "UnityEngine.Advertisements"))
                .Where(t => !t.ContainsGenericParameters);
            var fields = new List<(FieldInfo, object)>();
            foreach (var type in types)
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        fields.Add((field, Copy(field.GetValue(null))));
                    }
                }
            }
            return fields;
        }

        static void Restore()
        {
            foreach (var (field, value) in _Statics)
            {
                field.SetValue(null, Copy(value));
            }
        }

        static object Copy(object value)
        {
            return value is IList && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value;
        }
    }
}
