using System;
using Example.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The engine host's part: registers the scenes and prefabs, starts the first scene and runs
    /// frames at 30 per second.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        static bool _SetUp;

        /// <summary>
        /// Registers prefabs and scenes once; they outlive EngineHost.Reset.
        /// </summary>
        public static void Setup()
        {
            if (_SetUp)
            {
                return;
            }
            _SetUp = true;
            Prefabs.Register();
            Scene("Start", FirstScene.Build);
            Scene("World", WorldScene.Build);
            Scene("HighscoreGame", HighscoreScene.Build);
            Scene("Complete", CompleteScene.Build);
        }

        /// <summary>
        /// A fresh start: clears the engine and loads the first scene, from which MainController
        /// moves on to the World scene within the first second.
        /// </summary>
        public static void StartGame()
        {
            EngineHost.Reset();
            IntroController.Done = false;
            SceneManager.LoadScene("Start");
        }

        public static void Run(float seconds)
        {
            for (var i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                EngineHost.Frame(FrameTime);
            }
        }

        static void Scene(string name, Action build)
        {
            EngineHost.RegisterScene(name, () =>
            {
                build();
                Build.Wake();
            });
        }
    }
}
