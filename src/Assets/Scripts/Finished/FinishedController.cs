/*
 * Runs the end-of-level screen. Awake unpauses the game and stops sounds. Start shows the sad
 * player and starts ChangeScore, which counts the displayed score up from the level's LastScore to
 * Score. Reaching the bronze, silver or gold threshold along the way swaps in that medal's sprite,
 * and a newly reached medal also shows a diamond message. Won switches to the happy player,
 * confetti, applause and the sun, at most once per instance, and BackToWorld marks the level
 * finished and loads the World scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.Ads;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Finished
{
    public class FinishedController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy.
        /// </summary>
        private static FinishedController finishedController;
        public GameObject[] Medals;
        public GameObject Sun;
        public ConfettiController Confetti;
        public Text Score;
        public PlayerFinish Player;
        public ProductMessage Message;
        /// <summary>
        /// Guards Won so its effects run only once per instance.
        /// </summary>
        private bool _Won;

        public void BackToWorld()
        {
            GameController.CurrentLevel.HasFinished = true;
            MainController.SwitchScene("World");
        }

        protected void Awake()
        {
            GameController.UnPauseGame();
            finishedController = this;
            // SoundController.instance may be absent, so each use of it checks for null first.
            if (SoundController.instance != null)
            {
                SoundController.instance.StopAll();
            }
        }

        protected void OnDestroy()
        {
            if (finishedController != null)
            {
                finishedController = null;
            }
        }

        protected void OnDisable()
        {
        }

        protected void OnEnable()
        {
        }

        protected void Start()
        {
            // The sun stays hidden and the player stays sad until Won runs.
            Sun.SetActive(false);
            Player.Sad();
            StartCoroutine(ChangeScore(GameController.CurrentLevel.LastScore,
                GameController.CurrentLevel.Score));
        }

        /// <summary>
        /// Counts i from 0 to the larger of the two scores. Steps up to oldScore just show oldScore
        /// with no wait. Later steps show i and wait 0.1 s, or 1.2 s on a newly reached medal.
        /// Example with old 3, new 8 and bronze 5: steps 0 to 3 show 3 at once, 4 waits 0.1 s, 5
        /// unlocks bronze, calls Won and waits 1.2 s, and 6 to 8 wait 0.1 s each.
        /// </summary>
        private IEnumerator ChangeScore(int oldScore, int newScore)
        {
            var score = newScore;
            if (newScore < oldScore)
            {
                score = oldScore;
            }

            var won = false;
            for (var i = 0; i <= score; i++)
            {
                var isNew = false;
                if (i == GameController.CurrentLevel.BronzeScore)
                {
                    isNew = GameController.CurrentLevel.LastScore < GameController.CurrentLevel.BronzeScore;
                    if (isNew)
                    {
                        StartCoroutine(UnlockDiamond(1));
                    }

                    // A medal already reached before this round still gets its sprite, but with no
                    // delay and no sound.
                    StartCoroutine(SwitchMedal(Medals[0], isNew));
                }
                else if (i == GameController.CurrentLevel.SilverScore)
                {
                    isNew = GameController.CurrentLevel.LastScore < GameController.CurrentLevel.SilverScore;
                    if (isNew)
                    {
                        StartCoroutine(UnlockDiamond(1));
                    }

                    StartCoroutine(SwitchMedal(Medals[1], isNew));
                }
                else if (i == GameController.CurrentLevel.GoldScore)
                {
                    isNew = GameController.CurrentLevel.LastScore < GameController.CurrentLevel.GoldScore;
                    if (isNew)
                    {
                        StartCoroutine(UnlockDiamond(1));
                    }

                    StartCoroutine(SwitchMedal(Medals[2], isNew));
                }

                // Only steps beyond the old score animate. Passing gold or reaching a new medal
                // calls Won, which ignores repeat calls.
                if (i > oldScore)
                {
                    if (i > GameController.CurrentLevel.GoldScore || isNew)
                    {
                        won = true;
                        Won();
                    }

                    Score.text = i.ToString();
                    if (isNew)
                    {
                        yield return new WaitForSeconds(1.2f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                else
                {
                    Score.text = oldScore.ToString();
                }
            }
        }

        public void Won()
        {
            if (_Won)
            {
                return;
            }

            _Won = true;
            Player.Happy();
            Confetti.ShowConfetti(ConfettiController.Mode.NewHighscore, 4f);
            if (SoundController.instance != null)
            {
                SoundController.instance.PlaySingle2(Sounds.Applause, 0);
            }

            Sun.SetActive(true);
        }

        /// <summary>
        /// For a new medal this waits 0.4 s and plays the medal sound first. The sprite is loaded
        /// from Resources at Finish/CoinSprite_ plus the medal object's name, so each medal
        /// object's name must match its sprite file.
        /// </summary>
        private IEnumerator SwitchMedal(GameObject medal, bool isNew = true)
        {
            if (isNew)
            {
                yield return new WaitForSeconds(0.4f);
                if (SoundController.instance != null)
                {
                    SoundController.instance.PlaySingle(Sounds.NewMedal, 0);
                }
            }

            var fileName = "Finish/CoinSprite_" + medal.name;
            var sr = medal.GetComponent<Image>();
            sr.sprite = Resources.Load<Sprite>(fileName);
        }

        protected void Update()
        {
            // Spins the sun 10 degrees per second about z. This runs even while Sun is hidden, so
            // the angle keeps changing.
            Sun.transform.Rotate(new Vector3(0f, 0f, Time.deltaTime * 10f));
        }

        /// <summary>
        /// Shows the diamond message for 2 seconds. ChangeScore always passes 1 as the amount.
        /// </summary>
        private IEnumerator UnlockDiamond(int amount)
        {
            Message.Open(amount, ProductMessage.ProductType.Diamond, null);
            yield return new WaitForSeconds(2f);
            Message.Close();
        }
    }
}
