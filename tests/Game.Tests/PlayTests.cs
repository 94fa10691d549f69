/*
 * Plays levels the way a player does, through touches, the escape key and answer clicks, and
 * checks scoring, medals, diamonds, lives, reviving and the end of a level. Fly is the driver:
 * each frame it finds the nearest pipe still ahead of the bird, holds a touch while the bird,
 * looked ahead a quarter second, is below the pipe's correct task, and shoots an answer when level
 * with it. Name, Restart, Begin, TapToStart, Paused and Dismiss wrap the menu steps between
 * flights, each waiting on what is shown rather than on fixed times where it can. Restart saves
 * levels through the game's own save and starts again, so the game loads them as player data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Highscore.Menus;
using Assets.Scripts.Main;
using Assets.Scripts.Model;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Assets.Scripts.World.LevelController.TypeOfWorld;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 3 and 5: levels played as a player plays them (the bird steered, answers shot) and their end.
    /// </summary>
    public class PlayTests
    {
        /// <summary>Job 3: hint, tap to start, right answers score with medal messages, a diamond per new medal and a speed-up every IncreaseSpeed points; escape leaves.</summary>
        [Fact]
        public void RightAnswersScoreMedalsAndSpeedUps()
        {
            using (var game = new TestGame().Start())
            {
                Name(game, "Alice");
                game.Click("Play");
                // The first Play shows a hint before the start menu.
                game.Until(() => Shown("BirdMessageNext"));
                Assert.StartsWith("Tap to fly", TestGame.TextOf("BirdText"));
                game.Click("BirdMessageNext");
                Assert.True(Shown("StartMenu"));
                // The level does not run until the screen is tapped.
                Assert.False(PlayController.GameStarted);
                TapToStart(game);
                Assert.True(PlayController.GameStarted);
                Assert.Equal(3, Buttons().Count);
                // Three answer buttons are active, and exactly one holds the correct task.
                Assert.Single(Buttons(), b => TaskOf(b).IsCorrectTask);
                Assert.Contains("+", TestGame.Find<Pipe>().Maths[0].GetComponentInChildren<TextMesh>().text);

                // With IncreaseSpeed 2 the speed steps up at scores 2 and 4, giving the speeds 0,
                // 1, 1, 2 and the speed-up message at even scores in the loop below.
                GameController.CurrentLevel.IncreaseSpeed = 2;
                var score = 0;
                // Each point brings the named message; the diamonds rise by one for bronze, silver
                // and gold (6, 7, 8, so 5 before) but not for the highscore, and "+1" shows only
                // for those three.
                foreach (var (message, diamonds, speed, text) in new[] { ("Bronze", 6, 0, "1 / 2"), ("Silver", 7, 1, "2 / 3"), ("Gold", 8, 1, "3 / 3"), ("Highscore", 8, 2, "4 / 4") })
                {
                    Fly(() => ScoreController.CurrentScore == score + 1);
                    score++;
                    Assert.NotNull(TestGame.Active<Text>(message + "Message"));
                    Assert.Equal(diamonds, GameController.Diamonds);
                    Assert.Equal(score < 4, TestGame.TextOf("Amount") == "+1");
                    Assert.Equal((LevelController.SpeedLevel)speed, GameController.CurrentLevel.Speed);
                    Assert.Equal(score % 2 == 0, Shown("SpeedUpMessage"));
                    Assert.Equal(text, TestGame.TextOf("ScoreText"));
                }

                Escape(game);
                // Escape pauses the level by stopping time; Resume sets it back to 1.
                Assert.Equal(0, Time.timeScale);
                game.Click("Resume");
                Assert.Equal(1, Time.timeScale);
                // Closed through its base type, as a generic close does.
                Escape(game);
                ((Assets.Scripts.Main.UI.Menu)TestGame.Find<CloseInGameMenu>()).Close();
                // Closing the menu this way must also let time run again.
                Assert.Equal(1, Time.timeScale);
                // More pipes at once than a prefab has clones.
                var pipes = UnityEngine.Object.FindObjectsOfType<Pipe>().Length;
                for (var i = 0; i < 8; i++)
                {
                    PipeController.Instance.GeneratePipe();
                }
                // Every generated pipe is a new object, so eight calls add exactly eight pipes.
                Assert.Equal(pipes + 8, UnityEngine.Object.FindObjectsOfType<Pipe>().Length);
                Leave(game);
            }
        }

        /// <summary>Job 3: a wrong answer or a pipe costs a life; at 0 the pause menu shows the scores and medals; reviving costs doubling diamonds, too few lead to the shop; Retry after a speed-up starts again at Slow.</summary>
        [Fact]
        public void LivesRunOutAndRevivingCostsDoublingDiamonds()
        {
            using (var game = new TestGame().Start())
            {
                Name(game, "Alice");
                game.Click("Play");
                Begin(game);
                // The first point earns bronze and its diamond, which the revive prices below
                // spend.
                Fly(() => ScoreController.CurrentScore == 1);
                // Shooting a wrong answer costs one life.
                Fly(() => Live.CurrentLives < 3, false);
                Assert.Equal(2, Live.CurrentLives);
                // After the hit the next pipe is more than 2 units ahead of the bird, so the bird
                // is not left inside a pipe.
                Assert.True(NextPipe().transform.position.x > TestGame.Find<Player>().transform.position.x + 2);
                Assert.False(Shown("Life3"));
                // With null no button matches, so the pipe is passed unanswered and that costs a
                // life.
                Fly(() => Live.CurrentLives < 2, null);
                Assert.Equal(1, Live.CurrentLives);
                Fly(() => Live.CurrentLives == 0, false);
                Paused(game);
                // The score and best score of the one point are shown, with bronze at full alpha
                // and silver dimmed.
                Assert.Equal(new[] { "1", "1" }, new[] { "CurrentScore", "BestScore" }.Select(Amount));
                Assert.Equal(1, TestGame.Active<Image>("Bronze").color.a);
                Assert.True(TestGame.Active<Image>("Silver").color.a < 1);

                // Reviving costs 1 and then 2 diamonds, 6 → 5 → 3; each revive restores three
                // lives before the bird is flown to 0 again.
                foreach (var (price, left) in new[] { (1, 5), (2, 3) })
                {
                    Assert.Equal(price.ToString(), TestGame.TextOf("DiamondAmount"));
                    game.Click("Revive");
                    Assert.Equal(left, GameController.Diamonds);
                    game.Until(() => PlayController.GameStarted);
                    Assert.Equal(3, Live.CurrentLives);
                    Fly(() => Live.CurrentLives == 0, false);
                    Paused(game);
                }
                // The price has doubled to 4, more than the 3 left, so the click spends nothing
                // and the bird message leads to the shop.
                Assert.Equal("4", TestGame.TextOf("DiamondAmount"));
                game.Click("Revive");
                Assert.Equal(3, GameController.Diamonds);
                game.Click("BirdMessageNext");
                Assert.True(Shown("ShopMenu"));
                game.Click("ShopClose");
                // Speeds the bird up by hand so that Retry must bring it back to the slow gravity
                // scale of 0.5.
                Player.IncreasePlayerSpeed();
                game.Click("Retry");
                Begin(game);
                Assert.Equal(0.5f, TestGame.Find<Player>().GetComponent<Rigidbody2D>().gravityScale);
                Fly(() => Live.CurrentLives == 0, false);
                Paused(game);
                game.Click("PauseBackToWorld");
                // Going back to the world passes through the Complete scene.
                game.Until(() => game.Scene == "Complete");
            }
        }

        /// <summary>Job 5: the score counts up to a new bronze with its diamond and the won effect; the world then opens the next world and a bird, kept after a restart.</summary>
        [Fact]
        public void CompletingALevelUnlocksTheNextWorldAndABird()
        {
            using (var game = new TestGame().Start())
            {
                Name(game, "Alice");
                // Addition 1 to 8 keep scores 1 to 8, Addition9 gets n % 9 = 0 and Subtraction 1
                // to 8 keep 1 to 8, so 8 + 8 = 16 levels hold bronze.
                Restart(game, Enumerable.Range(1, 9).Select(n => (Addition, n, n % 9)).Concat(Enumerable.Range(1, 8).Select(n => (Subtraction, n, n))).ToArray());
                // Clears the unlock prompts that the saved scores bring up after the restart.
                Dismiss(game, "UnlockCharOk");
                Assert.Equal("16", Amount("BronzeAmount"));
                TapLevel(game, "Addition9");
                game.Click("Play");
                Begin(game);
                Fly(() => ScoreController.CurrentScore == 9);
                Leave(game);

                var counted = new List<string>();
                var diamond = false;
                // Records each new value of the score text over 90 frames; the expected list 1 to
                // 9 means the count goes up one at a time without a jump.
                for (var i = 0; i < 90; i++)
                {
                    game.Run(Example.Host.FrameTime);
                    var text = TestGame.TextOf("Score");
                    if (counted.LastOrDefault() != text)
                    {
                        counted.Add(text);
                    }
                    diamond |= TestGame.TextOf("Amount") == "+1";
                }
                Assert.Equal(Enumerable.Range(1, 9).Select(n => n.ToString()), counted);
                Assert.True(diamond);
                // Sun and PlayerFinish make up the won effect, shown only for a new medal.
                Assert.True(Shown("Sun"));
                Assert.True(Shown("PlayerFinish"));
                Assert.Equal("CoinSprite_Bronze", TestGame.Active<Image>("Bronze").sprite.name);
                // Only the bronze medal is earned, so Silver has no sprite.
                Assert.Null(TestGame.Active<Image>("Silver").sprite);

                game.Click("Continue");
                // The unlock menus come after the world animation, so these waits allow up to 10
                // seconds.
                game.Until(() => Shown("UnlockWorldOk"), 10);
                Assert.Contains("Addition and subtraction", TestGame.TextOf("UnlockWorldText"));
                Assert.Equal("ICON_Plus_Minus", TestGame.Active<Image>("Sign").sprite.name);
                game.Click("UnlockWorldOk");
                game.Until(() => Shown("UnlockCharOk"), 10);
                Assert.Equal("dotted", TestGame.Active<Image>("Product").sprite.name);
                Assert.Equal(new Vector3(6, 0, 0), TestGame.Find<PlayerController>().transform.position);
                Assert.True(Level("AdditionSubtraction1").IsUnlocked);
                game.Click("UnlockCharOk");
                // The new bronze of Addition9 raises the total from 16 to 17.
                Assert.Equal("17", Amount("BronzeAmount"));

                game.Start();
                game.Run(2);
                // After a restart the avatar unlock is not offered again, while the avatar and the
                // new world stay unlocked.
                Assert.False(Shown("UnlockCharOk"));
                Assert.Contains("dotted", AchievementController.Instance.UnlockedAvatars);
                Assert.True(Level("AdditionSubtraction1").IsUnlocked);
            }
        }

        /// <summary>Job 5: a run without a new medal shows the old score, no diamond and no won effect, and leaves the medal totals as they were.</summary>
        [Fact]
        public void ARunWithoutNewMedalsChangesNothing()
        {
            using (var game = new TestGame().Start())
            {
                Name(game, "Alice");
                // A saved score of 3 counts once in each of bronze, silver and gold, as the totals
                // of 1, 1, 1 at the end show.
                Restart(game, (Addition, 1, 3));
                TapLevel(game, "Addition1");
                game.Click("Play");
                Begin(game);
                // Leaves at once, so the run scores 0 and beats nothing.
                Leave(game);
                game.Run(2);
                Assert.Equal("3", TestGame.TextOf("Score"));
                Assert.False(Shown("Amount"));
                Assert.False(Shown("Sun"));
                game.Click("Continue");
                game.Run(4);
                Assert.Equal(new[] { "1", "1", "1" }, new[] { "BronzeAmount", "SilverAmount", "GoldAmount" }.Select(Amount));
            }
        }

        /// <summary>
        /// Reads the button's private current task by reflection; TaskOf fails if the field is not
        /// found under that name.
        /// </summary>
        static readonly FieldInfo _Task = typeof(MathButton).GetField("_currentTask", BindingFlags.NonPublic | BindingFlags.Instance);

        internal static MathTask TaskOf(MathButton button) => (MathTask)_Task.GetValue(button);

        internal static bool Shown(string name) => TestGame.Active<Transform>(name) != null;

        /// <summary>
        /// Single fails unless exactly one level has that name.
        /// </summary>
        internal static LevelController Level(string name) => UnityEngine.Object.FindObjectsOfType<LevelController>().Single(l => l.name == name);

        internal static string Name(TestGame game, string name)
        {
            game.Type("NameInput", name);
            game.Click("NameOk");
            // The greeting is read before it is closed, and Play appears only after it is gone.
            game.Until(() => Shown("BirdMessageOk"));
            var greeting = TestGame.TextOf("BirdText");
            game.Click("BirdMessageOk");
            game.Until(() => Shown("Play"));
            return greeting;
        }

        /// <summary>Saves these levels unlocked with their scores through the game's save, and restarts.</summary>
        internal static void Restart(TestGame game, params (LevelController.TypeOfWorld World, int Number, int Score)[] levels)
        {
            SaveGameController.Instance.SaveLevels(levels.Select(l => new Level { World = l.World, LevelNumber = l.Number, IsUnlocked = true, Score = l.Score }).ToList(), false);
            game.Start();
        }

        internal static void Dismiss(TestGame game, string button)
        {
            game.Run(1.5f);
            // Waits before the first click, then clicks until the button is gone, since one click
            // may bring up the next message.
            while (Shown(button))
            {
                game.Click(button);
                game.Run(0.2f);
            }
        }

        internal static void Tap(Vector2 at)
        {
            // A tap is one frame with Began and one with Ended; the touches are cleared afterwards
            // so no touch stays down.
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                EngineHost.SetTouches(new Touch { position = at, phase = phase });
                EngineHost.Frame(Example.Host.FrameTime);
            }
            EngineHost.SetTouches();
        }

        internal static void TapLevel(TestGame game, string level)
        {
            game.Run(1);
            // The level is tapped at its world position turned into screen coordinates.
            Tap(EngineHost.WorldToScreen(Level(level).transform.position));
            game.Until(() => Shown("Play"), 10);
        }

        internal static void Escape(TestGame game)
        {
            EngineHost.PressKey(KeyCode.Escape);
            game.Run(0.1f);
        }

        static void Leave(TestGame game)
        {
            Escape(game);
            game.Click("BackToWorld");
            game.Until(() => game.Scene == "Complete");
        }

        internal static string Amount(string name) => GameObject.Find(name).GetComponentInChildren<Text>().text;

        static void Begin(TestGame game)
        {
            // The hint appears only on some starts, so either the start menu or the hint ends the
            // wait.
            game.Until(() => Shown("StartMenu") || Shown("BirdMessageNext"));
            Dismiss(game, "BirdMessageNext");
            TapToStart(game);
        }

        static void TapToStart(TestGame game)
        {
            // Taps the middle of the screen.
            Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
            game.Run(0.5f);
        }

        static void Paused(TestGame game)
        {
            // The pause menu may come after a bird message, which is dismissed first.
            game.Until(() => Shown("BirdMessageNext") || Shown("PauseMenu"));
            Dismiss(game, "BirdMessageNext");
            Assert.True(Shown("PauseMenu"));
        }

        /// <summary>
        /// Only the active answer buttons count.
        /// </summary>
        static List<MathButton> Buttons() => TestGame.Find<IngameMenu>().MathButtons.Where(b => b.gameObject.activeInHierarchy).ToList();

        static Pipe NextPipe()
        {
            var x = TestGame.Find<Player>().transform.position.x;
            // Pipes up to 1.2 units behind the bird still count, so the pipe it is passing stays
            // the target; the nearest comes first and null is returned when there is none.
            return UnityEngine.Object.FindObjectsOfType<Pipe>().Where(p => p.transform.position.x > x - 1.2f).OrderBy(p => p.transform.position.x).FirstOrDefault();
        }

        /// <summary>Steers the bird to the next pipe's right answer and, level with it, shoots the right (wrong, no) answer until done.</summary>
        static void Fly(Func<bool> done, bool? right = true)
        {
            var bird = TestGame.Find<Player>();
            var body = bird.GetComponent<Rigidbody2D>();
            // Fails after 9000 frames instead of looping for ever.
            for (var frames = 9000; !done(); frames--)
            {
                Assert.True(frames > 0, "not done in time");
                var y = bird.transform.position.y;
                var pipe = NextPipe();
                var hold = false;
                if (pipe != null)
                {
                    var target = pipe.Maths.First(m => m.Task.IsCorrectTask).transform.position.y;
                    // Holds while the position a quarter second ahead is below the target, for
                    // example y 0 and velocity -2 give -0.5, below a target of 0.
                    hold = y + body.velocity.y * 0.25f < target;
                    // With right null the bool comparison never matches, so no answer is shot.
                    var button = Buttons().FirstOrDefault(b => TaskOf(b) != null && TaskOf(b).IsCorrectTask == right);
                    // Shoots only once the pipe is unsolved, the level is running, the bird is
                    // within 0.4 of the target height, the pipe is under 18 units ahead and no
                    // shot is still in flight.
                    if (button != null && !pipe.Sloved && PlayController.GameStarted && Mathf.Abs(target - y) < 0.4f
                        && pipe.transform.position.x - bird.transform.position.x < 18 && UnityEngine.Object.FindObjectOfType<Shot>() == null)
                    {
                        button.Button.onClick.Invoke();
                    }
                }
                EngineHost.SetTouches(hold ? new[] { new Touch { phase = TouchPhase.Stationary } } : new Touch[0]);
                EngineHost.Frame(Example.Host.FrameTime);
            }
            // Lifts the touch when done, so it does not carry into the next step.
            EngineHost.SetTouches();
        }
    }
}
