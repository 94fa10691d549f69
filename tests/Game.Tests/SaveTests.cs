/*
 * Checks that played state is saved and read back after a restart, and that saving a level again
 * overwrites its record. The first test plays through the name prompt, the first Addition level,
 * the settings and an avatar unlock. It then stops the server, restarts on the same save folder
 * and compares the restored values with those captured earlier. It also scans every save file for
 * readable text. The second test calls SaveGameController directly, without starting the game.
 * Touch is a helper that presses and releases at the screen's centre, and other test classes reuse
 * it.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Main;
using Assets.Scripts.Model;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Job 6: settings, profile, diamonds, levels, token and unlocked avatars come back after a
        /// restart (without a server, so the token stays the saved one); every save file is encrypted.
        /// </summary>
        [Fact]
        public void PlayedStateSurvivesARestart()
        {
            using (var game = new TestGame(server: true).Start())
            {
                game.Type("NameInput", "Alice");
                game.Click("NameOk");
                game.Run(3);
                game.Click("BirdMessageOk");
                game.Run(1);
                game.Click("Play");
                game.Run(3);
                game.Click("BirdMessageNext");
                // A zero-second touch becomes a one-frame tap, and the one-second touch is held
                // longer. The second touch starts only after the first has ended.
                Touch(game, 0);
                Touch(game, 1);
                game.Run(2.25f);
                game.Click("Answer3");
                game.Run(2);
                // The key press is only read on the next frame, so the game runs one frame before
                // BackToWorld is clicked.
                EngineHost.PressKey(KeyCode.Escape);
                game.Run(Example.Host.FrameTime);
                game.Click("BackToWorld");
                game.Run(3);
                game.Click("Continue");
                game.Run(4);
                game.Click("Settings");
                game.Click("Sound");
                game.Click("Music");
                AchievementController.Instance.UnlockableAvatars.Add("dotted");
                AchievementController.Instance.CheckChars();
                game.Click("UnlockCharOk");
                game.Click("UserInfoButton");
                game.Click("ChooseAvatar");
                Object.FindObjectsOfType<AvatarEntry>().Select(a => a.GetComponent<Button>()).Single(b => b.image.sprite.name == "dotted").onClick.Invoke();
                // Server answers arrive on other threads, so the test polls frames until both
                // values are set. Capturing them earlier could record nulls.
                game.Until(() => AuthController.Token != null && UserController.Identifier != null);
                var token = AuthController.Token;
                var id = UserController.Identifier;

                game.Server.Stop();
                // Start reuses this instance's DataPath, so the restart reads the files written
                // above.
                game.Start();
                Assert.Equal(token, AuthController.Token);
                Assert.Equal((false, false), (GameController.Sound, GameController.Music));
                Assert.Equal(("Alice", "dotted", id, 6), (UserController.UserName, UserController.Avatar, UserController.Identifier, GameController.Diamonds));
                Assert.Contains("dotted", AchievementController.Instance.UnlockedAvatars);
                var levels = Object.FindObjectsOfType<LevelController>().Where(l => l.World == LevelController.TypeOfWorld.Addition);
                Assert.True(levels.Single(l => l.LevelNumber == 1).HasBronze);
                Assert.True(levels.Single(l => l.LevelNumber == 2).IsUnlocked);
                var files = Directory.GetFiles(game.DataPath);
                // The test expects at least five files, one for each kind of saved data checked.
                Assert.True(files.Length >= 5);
                foreach (var file in files)
                {
                    var text = File.ReadAllText(file);
                    Assert.DoesNotContain("Alice", text);
                    Assert.DoesNotContain(token, text);
                    // Any double quote in a file fails the test, so no file may hold quoted plain
                    // text.
                    Assert.DoesNotContain("\"", text);
                }

                // A start closed while it loads leaves the saved state, not a first start's.
                game.Start(scene: "Start");
                game.Run(Example.Host.FrameTime);
                Assert.False(SaveGameController.Instance.LoadGameInfo().FirstStart);
            }
        }

        /// <summary>
        /// Job 6: saving a level again replaces its entry (same world and number) instead of adding one.
        /// </summary>
        [Fact]
        public void SavingALevelAgainReplacesItsEntry()
        {
            using (var game = new TestGame())
            {
                // This test never calls Start, which is what normally sets DataPath. Without this
                // line, saves would go outside the test folder and Dispose would not delete them.
                SaveGameController.DataPath = game.DataPath;
                foreach (var score in new[] { 4, 9 })
                {
                    // Scores 4 and then 9 go to the same world and number. Only the later score,
                    // 9, should remain.
                    SaveGameController.Instance.SaveLevel(new Level { World = LevelController.TypeOfWorld.Addition, LevelNumber = 1, Score = score });
                }
                SaveGameController.Instance.SaveLevel(new Level { World = LevelController.TypeOfWorld.Subtraction, LevelNumber = 1, Score = 2 });
                var levels = SaveGameController.Instance.LoadLevels();
                // One Addition entry plus one Subtraction entry gives 2. A duplicate entry would
                // make it 3.
                Assert.Equal(2, levels.Count);
                Assert.Equal(9, levels.Single(l => l.World == LevelController.TypeOfWorld.Addition).Score);
            }
        }

        internal static void Touch(TestGame game, float seconds)
        {
            var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
            EngineHost.SetTouches(new Touch { position = middle, phase = TouchPhase.Began });
            // Max keeps the touch down for at least one frame, so the Began and Ended phases never
            // land in the same frame.
            game.Run(System.Math.Max(seconds, Example.Host.FrameTime));
            EngineHost.SetTouches(new Touch { position = middle, phase = TouchPhase.Ended });
            game.Run(Example.Host.FrameTime);
        }
    }
}
