/*
 * Drives the game through TestGame to check its core behaviour: scene switching behind the loading
 * screen, menus that hide the ingame menu and run a close action, the sound and music switches,
 * the settings and about menus, the profile name and avatar, and a level finished without a medal.
 * Most tests start from CoreSteps.Ready, which enters a name at the first start, dismisses the
 * greeting and, unless told not to, closes the level menu so the world is idle. Tests that replace
 * a static EngineHost hook put the old one back in a finally block, because that state outlives
 * the test.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using Assets.Scripts.World.Menus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        /// <summary>Issue 5 (jobs 1, 3): Play switches scenes behind the loading screen for its minimum second, keeping the persistent controllers.</summary>
        [Fact]
        public void SceneSwitchRunsTheLoadingScreenAndKeepsControllers()
        {
            // The level menu is left open so that its Play button can be clicked next.
            using (var game = CoreSteps.Ready(new TestGame().Start(), false))
            {
                // There is no loading screen before the switch, so the null check after the load
                // shows that the screen really went away.
                Assert.Null(Object.FindObjectOfType<LoadingScreen>());
                // These references are taken before the switch; the later comparison with the same
                // instances shows the controllers survived the scene load and were not made again.
                var kept = new Object[] { GameController.Controller, SoundController.instance, LanguageController.Instance, Helper.Instance };
                game.Click("Play");
                // The scene name changes at once on the click, while the loading screen still
                // covers the switch.
                Assert.Equal("HighscoreGame", game.Scene);
                // After 0.8 s, less than the minimum second, the loading text must still show;
                // after 0.8 + 0.4 = 1.2 s the screen must be gone.
                game.Run(0.8f);
                Assert.StartsWith("Loading", TestGame.TextOf("Loading"));
                game.Run(0.4f);
                Assert.Null(Object.FindObjectOfType<LoadingScreen>());
                Assert.Equal(kept, new Object[] { GameController.Controller, SoundController.instance, LanguageController.Instance, Helper.Instance });
                // A single SoundController after the load means the new scene added no second one
                // next to the kept instance.
                Assert.Single(Object.FindObjectsOfType<SoundController>());
            }
        }

        /// <summary>Issue 5: a world menu hides the ingame menu until it closes; a close action runs once.</summary>
        [Fact]
        public void MenusOpenCloseAndRunTheirCloseActionOnce()
        {
            using (var game = CoreSteps.Ready(new TestGame().Start()))
            {
                // The Settings button belongs to the ingame menu, so its absence shows that menu
                // is hidden while the user menu is open.
                game.Click("UserInfoButton");
                Assert.NotNull(TestGame.Active<UserMenu>("UserMenu"));
                Assert.Null(TestGame.Active<Button>("Settings"));
                game.Click("UserClose");
                Assert.Null(TestGame.Active<UserMenu>("UserMenu"));
                Assert.NotNull(TestGame.Active<Button>("Settings"));

                // Counts the calls of the close action handed to ShowNameMenu; its argument is
                // ignored.
                var closed = 0;
                UIController.ShowNameMenu(b => closed++);
                // Gives the name menu a tenth of a second to appear before its button is clicked.
                game.Run(0.1f);
                game.Click("NameOk");
                // A second close after NameOk has already closed the menu must not run the action
                // again, so the count stays 1.
                TestGame.Find<NameMenu>().Close();
                Assert.Equal(1, closed);
                Assert.Null(TestGame.Active<NameMenu>("NameMenu"));
            }
        }

        /// <summary>Job 5: a level tied to an avatar, finished without bronze, unlocks no avatar.</summary>
        [Fact]
        public void LevelWithoutBronzeUnlocksNoAvatar()
        {
            using (var game = CoreSteps.Ready(new TestGame().Start()))
            {
                var level = Object.FindObjectsOfType<LevelController>().First(l => l.name == "Addition4");
                level.IsUnlocked = true;
                // A score of 0 is below any medal, so the Complete scene has nothing to award for
                // this level.
                GameController.CurrentLevel = new LevelController.LevelInfo(level) { Score = 0 };
                MainController.SwitchScene("Complete");
                game.Until(() => TestGame.Active<Button>("Continue") != null);
                // The waits before and after Continue give an unlock menu time to appear if one
                // were shown.
                game.Run(4);
                game.Click("Continue");
                game.Run(6);
                Assert.Null(TestGame.Active<UnlockCharMenu>("UnlockCharMenu"));
                Assert.DoesNotContain("blue", AchievementController.Instance.UnlockedAvatars);
            }
        }

        /// <summary>Issue 5: effects stay silent while Sound is off, music while Music is off; delayed effects check again.</summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void SoundCallsFollowTheSwitches(bool sound, bool music)
        {
            using (var game = new TestGame().Start())
            {
                var s = SoundController.instance;
                // The assertions read these child sources by position: the first three play
                // effects and follow Sound, the fourth plays music and follows Music.
                var sources = s.GetComponentsInChildren<AudioSource>();
                GameController.Sound = sound;
                GameController.Music = music;
                // Stops whatever the game started on its own, so isPlaying reflects only the calls
                // below.
                s.StopAll();
                s.PlaySingle(Sounds.ButtonClick);
                s.PlaySingle2(Sounds.NewMedal);
                s.PlayRepeat(Sounds.Flap);
                s.PlayMusic(Sounds.BackgroundMusic);
                Assert.Equal(new[] { sound, sound, sound, music }, sources.Select(a => a.isPlaying));
                s.PauseMusic(true);
                // Pausing and resuming brings the music back only when Music is on; with Music off
                // resuming must not start it.
                s.PauseMusic(false);
                Assert.Equal(music, sources[3].isPlaying);

                s.StopAll();
                // With a 0.5 s delay nothing plays at once; after 0.6 s the effect plays only if
                // Sound is on, because the switch is checked again when the delay ends.
                s.PlaySingle(Sounds.ButtonClick, 0.5f);
                Assert.False(sources[0].isPlaying);
                game.Run(0.6f);
                Assert.Equal(sound, sources[0].isPlaying);
            }
        }

        /// <summary>Job 7: the sound and music switches change their icons and playback; the about menu shows the version and opens the privacy link.</summary>
        [Fact]
        public void SettingsSwitchSoundAndMusicAndShowAbout()
        {
            var urls = new System.Collections.Generic.List<string>();
            var opened = EngineHost.UrlOpened;
            // Records every opened link instead of opening it.
            EngineHost.UrlOpened = urls.Add;
            try
            {
                using (var game = CoreSteps.Ready(new TestGame().Start()))
                {
                    var sources = SoundController.instance.GetComponentsInChildren<AudioSource>();
                    game.Click("Settings");
                    Assert.Equal("btn_sound_on", TestGame.Active<Image>("Sound").sprite.name);
                    game.Click("Sound");
                    game.Click("Music");
                    Assert.Equal("btn_sound_off", TestGame.Active<Image>("Sound").sprite.name);
                    Assert.Equal("btn_music_off", TestGame.Active<Image>("Music").sprite.name);
                    // The music source is the fourth child; turning Music off stops it.
                    Assert.False(sources[3].isPlaying);
                    game.Click("Music");
                    Assert.Equal("btn_music_on", TestGame.Active<Image>("Music").sprite.name);
                    Assert.True(sources[3].isPlaying);

                    // Sound is still off from the first click on Sound, so the About click must
                    // leave the effect source silent; StopAll clears anything still playing
                    // before.
                    SoundController.instance.StopAll();
                    game.Click("About");
                    Assert.False(sources[0].isPlaying);
                    Assert.Equal("Build-Version: " + Application.version, TestGame.TextOf("Version"));
                    game.Click("Privacy");
                    // Exactly one link was opened, and it contains privacy.
                    Assert.Contains("privacy", Assert.Single(urls));
                }
            }
            finally
            {
                EngineHost.UrlOpened = opened;
            }
        }

        /// <summary>Job 8: the profile shows the player id, keeps only valid names cut to 15 and takes only unlocked avatars.</summary>
        [Fact]
        public void ProfileNameAvatarAndId()
        {
            // A server is needed so that the sign-up gives the player an identifier.
            using (var game = CoreSteps.Ready(new TestGame(server: true).Start()))
            {
                game.Until(() => UserController.Identifier != null);
                game.Click("UserInfoButton");
                Assert.Equal(UserController.Identifier, TestGame.TextOf("PlayerId"));
                // A two-letter name is rejected, and the field returns to the name Alice entered
                // by Ready.
                game.Type("PlayerName", "ab");
                Assert.Equal("Alice", TestGame.Active<InputField>("PlayerName").text);
                // The 21-character name is cut to its first 15 characters, "Maximilian Must", both
                // in the saved name and in the field.
                game.Type("PlayerName", "Maximilian Mustermann");
                Assert.Equal("Maximilian Must", UserController.UserName);
                Assert.Equal("Maximilian Must", TestGame.Active<InputField>("PlayerName").text);

                // Unlocks blue only, so dotted stays locked for the check below.
                AchievementController.Instance.UnlockedAvatars.Add("blue");
                game.Click("ChooseAvatar");
                // A locked avatar is not taken: the avatar menu stays open and no avatar is set.
                Avatar(game, "dotted");
                Assert.NotNull(TestGame.Active<AvatarMenu>("AvatarMenu"));
                Assert.Null(UserController.Avatar);
                Avatar(game, "blue");
                Assert.Null(TestGame.Active<AvatarMenu>("AvatarMenu"));
                // Settings stays hidden because choosing the avatar returns to the user menu,
                // which still covers the ingame menu.
                Assert.Null(TestGame.Active<Button>("Settings"));
                Assert.Equal("blue", UserController.Avatar);
                Assert.Equal("blue", TestGame.Active<Image>("Avatar").sprite.name);
            }
        }

        static void Avatar(TestGame game, string name)
        {
            // Picks the avatar entry by its sprite name and clicks it; Single fails if no entry or
            // more than one has that sprite.
            Object.FindObjectsOfType<AvatarEntry>().Select(a => a.GetComponent<Button>()).Single(b => b.image.sprite.name == name).onClick.Invoke();
            game.Run(0.1f);
        }
    }

    /// <summary>
    /// Player steps shared by the core and language tests.
    /// </summary>
    static class CoreSteps
    {
        /// <summary>
        /// Enters a name at the first start and reads the greeting; closes the level menu unless told not to.
        /// </summary>
        public static TestGame Ready(TestGame game, bool closeLevel = true)
        {
            game.Type("NameInput", "Alice");
            game.Click("NameOk");
            // The greeting appears only after the name is confirmed, so this waits for its button
            // instead of a fixed time.
            game.Until(() => TestGame.Active<Button>("BirdMessageOk") != null);
            game.Click("BirdMessageOk");
            // Half a second lets the level menu open before LevelClose is clicked.
            game.Run(0.5f);
            if (closeLevel)
            {
                game.Click("LevelClose");
            }
            // Returns the same game so that a test can wrap the call in its using statement.
            return game;
        }
    }
}
