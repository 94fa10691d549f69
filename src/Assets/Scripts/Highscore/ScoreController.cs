/*
 * Counts points for the current level, awards a medal and a diamond at each of its bronze, silver
 * and gold scores, and speeds the player up at regular score steps. AddPoint runs once per point:
 * it checks the medal thresholds, raises and stores the high score, triggers speed-ups and then
 * redraws the score label. The label shows progress toward the next medal not yet owned, or toward
 * the high score once none is pending. Awake resets the statics, and OnDestroy writes the high
 * score back into the level, then saves the level and the user.
 */
using Assets.Scripts.Main;
using Assets.Scripts.World;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore
{
    public class ScoreController : GenericSingletonClass<ScoreController>
    {
        private static string _ImagePath = "World/Medals/Small/";

        public static int CurrentScore = 0;

        public static int HighScore = 0;

        /// <summary>
        /// Set the first time in a session that the high score passes the gold score, so that
        /// celebration plays only once.
        /// </summary>
        public static bool NewHighScore;

        public static bool NewLevelUnlocked;

        private Sprite _BronzeImage;

        private Sprite _SilverImage;

        private Sprite _GoldImage;

        private Sprite _HighScoreImage;

        public Text ScoreText;

        public Image ScoreImage;

        public static void AddPoint()
        {
            CurrentScore = CurrentScore + 1;

            LevelController.LevelInfo currentLevel = GameController.CurrentLevel;

            // Thresholds are matched with ==, so each medal fires only on the exact point that
            // reaches it, and the else-if chain checks at most one medal per point.
            if (CurrentScore == currentLevel.BronzeScore) // Bronze medal
            {
                if (!currentLevel.HasBronze)
                {
                    // Only the bronze medal sets NewLevelUnlocked, which PlayController resets
                    // each session.
                    NewLevelUnlocked = true;

                    GenericSingletonClass<IngameMessages>.Instance.ShowMessage(IngameMessages.MessageType.Bronze);

                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle2(Sounds.Applause);
                    }

                    PlayController.ShowConfettiEffect(ConfettiController.Mode.Bronze);

                    // Each newly earned medal adds one diamond.
                    GameController.Diamonds++;
                    GameUIController.ShowProductMessage(1, ProductMessage.ProductType.Diamond);

                    GameUIController.ShowLevelUnlocked(); // important to last in this call sequence
                }
            }
            else if (CurrentScore == currentLevel.SilverScore) // Silver medal
            {
                if (!currentLevel.HasSilver)
                {
                    GenericSingletonClass<IngameMessages>.Instance.ShowMessage(IngameMessages.MessageType.Silver);

                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle2(Sounds.Applause);
                    }

                    PlayController.ShowConfettiEffect(ConfettiController.Mode.Silver);

                    GameController.Diamonds++;
                    GameUIController.ShowProductMessage(1, ProductMessage.ProductType.Diamond);
                }
            }
            else if (CurrentScore == currentLevel.GoldScore) // Gold medal
            {
                if (!currentLevel.HasGold)
                {
                    GenericSingletonClass<IngameMessages>.Instance.ShowMessage(IngameMessages.MessageType.Gold);

                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle2(Sounds.Applause);
                    }

                    PlayController.ShowConfettiEffect(ConfettiController.Mode.Gold);

                    GameController.Diamonds++;
                    GameUIController.ShowProductMessage(1, ProductMessage.ProductType.Diamond);
                }
            }

            // HighScore starts as the level's stored score, so it grows only after the stored best
            // is passed, and each new best is written into the level.
            if (CurrentScore > HighScore)
            {
                HighScore = CurrentScore;
                SetCurrentScore(HighScore);

                // The celebration needs a score above gold and no earlier celebration. With gold
                // at 30 and a stored best of 25, point 26 raises the best quietly and point 31
                // celebrates.
                if (CurrentScore > currentLevel.GoldScore && !NewHighScore)
                {
                    NewHighScore = true;

                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle2(Sounds.Applause);
                    }

                    GenericSingletonClass<IngameMessages>.Instance.ShowMessage(IngameMessages.MessageType.NewHighscore);

                    PlayController.ShowConfettiEffect(ConfettiController.Mode.NewHighscore);
                }
            }

            // The player speeds up every IncreaseSpeed points; with 10 that happens at 10, 20 and
            // 30. IncreaseSpeed must not be 0, because modulo by 0 throws. At VeryVeryFast, no
            // message or sound plays.
            if (CurrentScore % currentLevel.IncreaseSpeed == 0)
            {
                if (currentLevel.Speed != LevelController.SpeedLevel.VeryVeryFast)
                {
                    GenericSingletonClass<IngameMessages>.Instance.ShowMessage(IngameMessages.MessageType.SpeedUp);

                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle2(Sounds.SpeedUp);
                    }

                    Player.IncreasePlayerSpeed();
                }
            }

            ScoreController.Instance.RefreshDisplay();
        }

        /// <summary>
        /// Shows the target of the first medal that is not owned and whose score is still ahead.
        /// With bronze at 10 not owned and a score of 4, it shows 4 / 10 with the bronze image and
        /// sets HasNewMedal. Once no such medal remains, it shows the score against the high score.
        /// </summary>
        private void RefreshDisplay()
        {
            LevelController.LevelInfo currentLevel = GameController.CurrentLevel;

            if (!currentLevel.HasBronze && CurrentScore < currentLevel.BronzeScore)
            {
                ScoreText.text = CurrentScore + " / " + currentLevel.BronzeScore;
                ScoreImage.sprite = _BronzeImage;
                currentLevel.HasNewMedal = true;
            }
            else if (!currentLevel.HasSilver && CurrentScore < currentLevel.SilverScore)
            {
                ScoreText.text = (CurrentScore + " / " + currentLevel.SilverScore);
                ScoreImage.sprite = _SilverImage;
                currentLevel.HasNewMedal = true;
            }
            else if (!currentLevel.HasGold && CurrentScore < currentLevel.GoldScore)
            {
                ScoreText.text = (CurrentScore + " / " + currentLevel.GoldScore);
                ScoreImage.sprite = _GoldImage;
                currentLevel.HasNewMedal = true;
            }
            else
            {
                ScoreText.text = (CurrentScore + " / " + HighScore);
                ScoreImage.sprite = _HighScoreImage;
            }
        }

        public static int GetCurrentHighScore()
        {
            return GameController.CurrentLevel.Score;
        }

        public static void SetCurrentScore(int score)
        {
            GameController.CurrentLevel.Score = score;
        }

        private void Awake()
        {
            // Loads the stored best and clears the session statics before any point is counted.
            HighScore = GetCurrentHighScore();
            CurrentScore = 0;
            NewHighScore = false;

            ScoreText.color = LevelController.TextColor(GameController.CurrentLevel.World);

            _BronzeImage = Resources.Load<Sprite>(_ImagePath + "MEDAL_Bronze");
            _SilverImage = Resources.Load<Sprite>(_ImagePath + "MEDAL_Silver");
            _GoldImage = Resources.Load<Sprite>(_ImagePath + "MEDAL_Gold");
            _HighScoreImage = Resources.Load<Sprite>(_ImagePath + "flag");
        }

        private void Start()
        {
            ScoreController.Instance.RefreshDisplay();
        }

        private void OnDestroy()
        {
            // Runs when the scene unloads: the high score goes back into the level before the
            // level is saved, then the user data is saved.
            SetCurrentScore(HighScore);
            SaveGameController.Instance.SaveLevel(new Model.Level(GameController.CurrentLevel));
            UserController.Save();
        }

        private void Update()
        {
        }
    }
}
