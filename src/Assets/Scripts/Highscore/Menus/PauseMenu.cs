/*
 * Shows the results screen after a run, with the current score, the animated best score, medals
 * and paid or free continue ("Respan") options. Open saves the user, sets up the buttons and
 * records the previous best in the static _LastScore. Depending on score and level state, it may
 * first show a bird message and only reveal the menu from that message's callback. Show counts the
 * best score up, lights the medals it passes and adds an ad banner. A continue either spends
 * diamonds, doubling the next cost, or is free. The free route through a reward video is finished
 * in Update from flags that the ad callback sets.
 */
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;
using Assets.Scripts.World;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore.Menus
{
    public class PauseMenu : Menu
    {
        public GameObject Bronze;
        public GameObject Silver;
        public GameObject Gold;
        public GameObject HighScoreContent;
        public GameObject BestScore;
        public GameObject CurrentScore;
        public GameObject Respan;
        public GameObject RespanFree;
        public Text DiamondAmount;
        public ConnectionFailMenu ConnectionFailMenu;
		public ShopMenu ShopMenu;

        /// <summary>
        /// Previous best score, static and so shared by every instance. It is reset in Awake,
        /// captured in Open while zero and set to the high score when the count-up ends.
        /// </summary>
        private static int _LastScore;
        private Text _scoreText;
        private Text _bestScoreText;
        private Image _bronzeImage;
        private Image _silverImage;
        private Image _goldImage;
        private GameObject _advertising;
        private GameObject _activeAdvertising;
        /// <summary>
        /// Free continues used so far; the free button is shown only while this is zero.
        /// </summary>
        private static int _FreeRepeatedAmount = 0;
        /// <summary>
        /// Set by the reward-video callback and acted on in the next Update, together with
        /// _SaveMeFailed.
        /// </summary>
        private bool _SaveMe = false;
        private bool _SaveMeFailed = false;
		private static bool _LevelInfoShown = false;

        // Use this for initialization
        protected override void Awake()
        {
            // Static values are reset whenever a PauseMenu wakes, so values from an earlier scene
            // do not carry over.
            _LastScore = 0;
            _FreeRepeatedAmount = 0;
            _advertising = Resources.Load("Prefab/Game/Advertising") as GameObject;
            // Child components are looked up once; the score and medal objects must be assigned
            // for these lookups to succeed.
            _scoreText = CurrentScore.GetComponentInChildren<Text>();
            _bestScoreText = BestScore.GetComponentInChildren<Text>();
            _bronzeImage = Bronze.GetComponentInChildren<Image>();
            _silverImage = Silver.GetComponentInChildren<Image>();
            _goldImage = Gold.GetComponentInChildren<Image>();
            base.Awake();
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }

        public override void Open(Action<bool> closeAction = null)
        {
            // User data is saved before any branch, whether or not a message comes first.
            UserController.Save();
			
			InitRespanButtons();

            // Zero means not yet captured, so the level's stored score becomes the previous best;
            // for example a LastScore of 12 gives 12.
            if (_LastScore == 0)
            {
                _LastScore = GameController.CurrentLevel.LastScore;
            }
			
			ShowHighScoreContent();

			bool isFristLevel = 
				GameController.CurrentLevel.LevelNumber == 1
					&& GameController.CurrentLevel.World == LevelController.TypeOfWorld.Addition;
			
			// Below bronze with no info shown yet (ShowInfo 0) and at least one point. With bronze
			// at 10 and a score of 4, the sad message appears.
			if (!GameController.CurrentLevel.HasBronze 
					&& GameController.CurrentLevel.ShowInfo < 1
					&& (ScoreController.CurrentScore >= 1 && ScoreController.CurrentScore < GameController.CurrentLevel.BronzeScore))
			{
                string appendText = string.Empty;

                string pauseInfo = LanguageController.Instance.GetLocalizedValue("t_pause_info");

                if (!GameController.TutorialsSeen.Contains("t_tutorial_info"))
				{
                    appendText = LanguageController.Instance.GetLocalizedValue("t_tutorial_info");
				}

                // The game is soft-paused while the message shows; the menu appears only after the
                // player answers it.
                GameController.SoftPauseGame();

                GameUIController.ShowBirdInfoMessages(BirdMessageInfoMenu.BirdMessageType.Sad, pauseInfo + appendText, ok =>
				{
					this.Show(closeAction);

					// On the first level, ShowInfo stays unset and the tutorial is not marked, so
					// this message can come back there.
					if (!isFristLevel)
					{
						GameController.CurrentLevel.ShowInfo = 1;

						if (!GameController.TutorialsSeen.Contains("t_tutorial_info"))
						{
							GameController.TutorialsSeen.Add("t_tutorial_info");
						}
					}
				});
			}
			else if (GameController.CurrentLevel.ShowInfo < 2 &&
				(ScoreController.CurrentScore >= GameController.CurrentLevel.BronzeScore && _LastScore < GameController.CurrentLevel.BronzeScore))
			{
				string appendText = string.Empty;

				string wonInfo = LanguageController.Instance.GetLocalizedValue("t_congrats") + "\n" + LanguageController.Instance.GetLocalizedValue("t_pause_info_won");

				if (!GameController.TutorialsSeen.Contains("t_tutorial_info_won"))
				{
                    appendText += LanguageController.Instance.GetLocalizedValue("t_tutorial_info_won");
				}

                GameController.SoftPauseGame();

                GameUIController.ShowBirdInfoMessages(BirdMessageInfoMenu.BirdMessageType.Happy, wonInfo + appendText, ok =>
				{
					if (!GameController.TutorialsSeen.Contains("t_tutorial_info_won"))
					{
						GameController.TutorialsSeen.Add("t_tutorial_info_won");
					}
					
					this.Show(closeAction);
					GameController.CurrentLevel.ShowInfo = 2;
				});
			}
            else if (GameController.CurrentLevel.HasBronze && isFristLevel)
            {
                string wonInfo = LanguageController.Instance.GetLocalizedValue("t_tutorial_info_won");

                GameController.SoftPauseGame();

                GameUIController.ShowBirdInfoMessages(BirdMessageInfoMenu.BirdMessageType.Happy, wonInfo, ok =>
                {
                    this.Show(closeAction);
                    GameController.CurrentLevel.ShowInfo = 2;
                });
            }
			else
			{
				this.Show(closeAction);
			}
        }

		/// <summary>
		/// Opens the base menu and starts the count-up from the previous best to the high score;
		/// the ad banner is added unless ads are off.
		/// </summary>
		private void Show(Action<bool> closeAction = null) 
		{
			base.Open(closeAction);

			StartCoroutine(ChangeScore(_LastScore, ScoreController.HighScore));
			if (!GameController.NoAds)
			{
				ShowAdvertisingBanner();
			}
		}

        /// <summary>
        /// The banner is parented to the menu so it hides with it; Close destroys it.
        /// </summary>
        private void ShowAdvertisingBanner()
        {
            _activeAdvertising = Instantiate(_advertising);
            _activeAdvertising.transform.SetParent(gameObject.transform);
        }

        private void DestroyAdvertisingBanner()
        {
            if (_activeAdvertising != null)
            {
                Destroy(_activeAdvertising);
            }
        }

        /// <summary>
        /// Continue buttons appear only after scoring. The free one appears only if no free
        /// continue was used, and the label shows the current diamond cost.
        /// </summary>
        private void InitRespanButtons()
        {
            if (ScoreController.CurrentScore > 0)
            {
                Respan.SetActive(true);
                RespanFree.SetActive(_FreeRepeatedAmount == 0);
                DiamondAmount.text = GameController.CurrentLevel.DiamondAmount.ToString();
            }
            else
            {
                Respan.SetActive(false);
                RespanFree.SetActive(false);
            }
        }

        private void ShowHighScoreContent()
        {
            HighScoreContent.gameObject.SetActive(true);
            _scoreText.text = ScoreController.CurrentScore.ToString();
            // The best-score label starts at the previous best, and ChangeScore counts it upward.
            _bestScoreText.text = _LastScore.ToString();
        }

        /// <summary>
        /// Counts i from 0 to the larger score, lighting a medal when i hits its threshold. Above
        /// oldScore it updates the label every 0.1 s. With old 5 and new 8, values 6, 7 and 8 each
        /// take 0.1 s, about 0.3 s in total. Because of the else-if, equal thresholds light only
        /// the first medal.
        /// </summary>
        private IEnumerator ChangeScore(int oldScore, int newScore)
        {
            int score = newScore;
            if (newScore < oldScore)
            {
                score = oldScore;
            }

            for (int i = 0; i <= score; i++)
            {
                bool isNew = false;
                if (i == GameController.CurrentLevel.BronzeScore)
                {
                    isNew = _LastScore < GameController.CurrentLevel.BronzeScore;
                    StartCoroutine(SetMedal(_bronzeImage, isNew));
                }
                else if (i == GameController.CurrentLevel.SilverScore)
                {
                    isNew = _LastScore < GameController.CurrentLevel.SilverScore;
                    StartCoroutine(SetMedal(_silverImage, isNew));
                }
                else if (i == GameController.CurrentLevel.GoldScore)
                {
                    isNew = _LastScore < GameController.CurrentLevel.GoldScore;
                    StartCoroutine(SetMedal(_goldImage, isNew));
                }

                if (i > oldScore)
                {
                    _bestScoreText.text = i.ToString();
                    if (isNew)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }

            // The next open compares against this run's high score.
            _LastScore = ScoreController.HighScore;
        }

        /// <summary>
        /// Makes the medal fully opaque, waiting 0.1 s first for a newly earned one.
        /// </summary>
        private IEnumerator SetMedal(Image image, bool isNew = true)
        {
            if (isNew)
            {
                yield return new WaitForSeconds(0.1f);
            }

            Color c = image.color;
            c.a = 1;
            image.color = c;
        }

        /// <summary>
        /// Close unpauses, so the game is soft-paused again before the HighscoreGame scene loads.
        /// </summary>
        public void OkButtonPressed()
        {
            Close();

            GameController.SoftPauseGame();
            MainController.SwitchScene("HighscoreGame");
        }

        public void BackToWorldPressed()
        {
            PlayController.Done();
        }

        /// <summary>
        /// Example: with 30 diamonds and cost 10, the player keeps 20 and the next continue costs
        /// 20. With 5 diamonds, a sad message appears whose callback opens the shop.
        /// </summary>
        public void SaveMe(bool free = false)
        {
            if (!free)
            {
                if (GameController.Diamonds < GameController.CurrentLevel.DiamondAmount)
                {
                    Debug.Log("Not enougth Diamounds!!!");

					GameUIController.ShowBirdInfoMessages(BirdMessageInfoMenu.BirdMessageType.Sad, 
						LanguageController.Instance.GetLocalizedValue("t_not_enougth_diamonds"), this.ShowStore);
                }
                else if (GameController.Diamonds >= GameController.CurrentLevel.DiamondAmount)
                {
                    GameController.Diamonds -= GameController.CurrentLevel.DiamondAmount;
                    UserController.Save();
                    GameController.CurrentLevel.DiamondAmount *= 2;
                    PlayController.SaveMe();
                    this.Close();
                }
            }
            else
            {
                PlayController.SaveMe();
                this.Close();
            }
        }

        /// <summary>
        /// Hides the menu without unpausing or removing the banner, but still runs the close
        /// callback.
        /// </summary>
        public virtual void CloseWithPause()
        {
            this.gameObject.SetActive(false);

            if (CloseAction != null)
            {
                CloseAction(true);
            }
        }

        /// <summary>
        /// Order: remove the banner, hide the menu, unpause, then notify the caller.
        /// </summary>
        public override void Close()
        {
            DestroyAdvertisingBanner();

            this.gameObject.SetActive(false);

            GameController.UnPauseGame();

            if (CloseAction != null)
            {
                CloseAction(true);
            }
        }

		private void ShowStore(bool obj)
		{
			this.ShopMenu.Open();
		}

        /// <summary>
        /// Players without ads get the free continue at once. Otherwise a reward video plays with
        /// the music paused, and nothing happens if none is loaded.
        /// </summary>
        public void SaveMeFree()
        {
            if (GameController.NoAds)
            {
                this.SaveMe(true);
                _FreeRepeatedAmount++;
                return;
            }

            if (Ads.AdsManager.instance.RewardVideo != null)
            {
                SoundController.instance.PauseMusic(true);
                Ads.AdsManager.instance.RewardVideo.Show(RewardedAction);
            }
        }

        /// <summary>
        /// Only sets flags; the continue itself runs in Update.
        /// </summary>
        private void RewardedAction(bool shown)
        {
            Debug.Log("_rewardedAction" + shown);
            if (shown)
            {
                Debug.Log("The ad was successfully shown.");
                _SaveMe = true;
            }
            else
            {
                _SaveMeFailed = true;
            }
        }

        private void Update()
        {
            // Waits until the video reports Closed, so play resumes after the ad is dismissed. The
            // counter increment hides the free button next time.
            if (_SaveMe && Ads.AdsManager.instance.RewardVideo.Closed)
            {
                _SaveMe = false;
                SaveMe(true);
                _FreeRepeatedAmount++;
                SoundController.instance.PauseMusic(false);
            }
            else if (_SaveMeFailed)
            {
                SoundController.instance.PauseMusic(false);
                ConnectionFailMenu.Open();
                _SaveMeFailed = false;
            }
        }
    }
}
