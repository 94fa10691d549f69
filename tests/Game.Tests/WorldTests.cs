/*
 * Each test starts a TestGame through to the World scene, drives it with typed text, clicks, taps
 * and escape, and checks the interface by reading the active objects' texts, images and
 * components. Helpers such as Name, Restart, Shown and Level come from PlayTests. Calling Start
 * again on the same game restores the static fields but keeps the same save folder, so saved
 * progress carries over between starts.
 */
using System.Linq;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Assets.Scripts.World.LevelController.TypeOfWorld;
using static Game.Tests.PlayTests;

namespace Game.Tests
{
    /// <summary>
    /// Job 2: the world map, its first start and its start-time menus.
    /// </summary>
    public class WorldTests
    {
        /// <summary>Job 2: first start gives 5 diamonds, refuses a short name, greets the player and opens the first level's menu.</summary>
        [Fact]
        public void FirstStartAsksANameAndGreets()
        {
            using (var game = new TestGame().Start())
            {
                game.Type("NameInput", "Al");
                game.Click("NameOk");
                // The two-letter name is refused, so the error shows.
                Assert.True(Shown("NameError"));
                Assert.Contains("Alice", Name(game, "Alice"));
                Assert.Equal("Level 1", TestGame.TextOf("LevelText"));
                Assert.Equal(LanguageController.Instance.GetLocalizedValue("t_level_desc_Addition_1"), TestGame.TextOf("DescriptionText"));
                // Shows the first level's thresholds of 1, 2 and 3, with a best score of 0 before
                // any play.
                Assert.Equal(new[] { "1", "2", "3", "0" }, MenuScores());
                game.Click("LevelClose");
                Assert.Equal("5", Amount("DiamondAmount"));
            }
        }

        /// <summary>Job 2: the map shows the saved levels and medals; a tap on a locked level does nothing, on an unlocked one the bird flies there and its menu starts it; escape asks to quit.</summary>
        [Fact]
        public void TappingAnUnlockedLevelFliesThereAndPlayStartsIt()
        {
            using (var game = new TestGame().Start())
            {
                Name(game, "Alice");
                // The medals below match the menu thresholds: 3 reaches all three of level 1's
                // thresholds (1, 2, 3), while 2 reaches only level 2's bronze at 2.
                Restart(game, (Addition, 1, 3), (Addition, 2, 2));
                Assert.Equal(new[] { "Bronze", "Silver", "Gold" }, Medals("Addition1"));
                Assert.Equal(new[] { "Bronze" }, Medals("Addition2"));
                Assert.True(Level("Addition3").IsUnlocked);
                Assert.Empty(Medals("Addition3"));
                Assert.False(Level("Addition4").IsUnlocked);
                // Bronze counts both levels, so 2; silver and gold come only from level 1.
                Assert.Equal(new[] { "2", "1", "1" }, new[] { "BronzeAmount", "SilverAmount", "GoldAmount" }.Select(Amount));

                Escape(game);
                game.Click("CloseGameNo");
                // No closes the quit dialog, so its Yes button is no longer active.
                Assert.False(Shown("CloseGameYes"));

                var bird = TestGame.Find<PlayerController>().transform;
                var start = bird.position;
                game.Run(1);
                // Addition4 is locked, so the tap must neither open the menu nor move the bird.
                Tap(EngineHost.WorldToScreen(Level("Addition4").transform.position));
                game.Run(3);
                Assert.False(Shown("Play"));
                Assert.Equal(start, bird.position);

                TapLevel(game, "Addition2");
                Assert.Equal(Level("Addition2").transform.position, bird.position);
                Assert.Equal("Level 2", TestGame.TextOf("LevelText"));
                Assert.Equal(new[] { "2", "4", "6", "2" }, MenuScores());
                // An earned medal is drawn fully opaque; an unearned one is faded.
                Assert.Equal(1, TestGame.Active<Image>("Bronze").color.a);
                Assert.True(TestGame.Active<Image>("Silver").color.a < 1);
                game.Click("Play");
                game.Until(() => game.Scene == "HighscoreGame");
                Assert.Equal(2, GameController.CurrentLevel.LevelNumber);
            }
        }

        /// <summary>Job 2: every fifth start after the first asks for a rating until the player rates; escape then quits.</summary>
        [Fact]
        public void EveryFifthStartAsksForARatingUntilRated()
        {
            using (var game = new TestGame().Start())
            {
                Name(game, "Alice");
                for (var start = 2; start <= 11; start++)
                {
                    game.Start();
                    // The first rating prompt comes five starts after the first. Rating at start 6
                    // stops the prompt at start 11.
                    Assert.Equal(start == 6, Shown("RateUs"));
                    if (start == 6)
                    {
                        string url = null;
                        // Swaps in a hook that captures the opened URL, then puts the previous one
                        // back.
                        var open = EngineHost.UrlOpened;
                        EngineHost.UrlOpened = u => url = u;
                        game.Click("RateUs");
                        EngineHost.UrlOpened = open;
                        Assert.Equal(GameController.ShopURL, url);
                    }
                }
                Escape(game);
                game.Click("CloseGameYes");
                Assert.True(EngineHost.QuitRequested);
            }
        }

        static string[] Medals(string level) => Level(level).GetComponentsInChildren<Medal>().Select(m => m.name).ToArray();

        /// <summary>
        /// The four texts come in this order. A missing or inactive image throws here rather than
        /// failing an assert.
        /// </summary>
        static string[] MenuScores() => new[] { "Bronze", "Silver", "Gold", "BestScore" }.Select(n => TestGame.Active<Image>(n).GetComponentInChildren<Text>().text).ToArray();
    }
}
