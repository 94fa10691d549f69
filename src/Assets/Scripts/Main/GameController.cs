/*
 * Holds game settings and progress in static members and persists them through SaveGameController.
 * One GameController instance survives scene loads as Controller; it loads saved values in Start
 * and saves on destruction and application quit. The setters of CurrentLevel, NoAds, Sound and
 * Music also save on each change. Save does nothing while no Controller is alive, so changes made
 * before the first Awake stay in memory only. Pausing is a static flag, and PauseGame also stops
 * scaled time.
 */
using Assets.Scripts.Model;
using Assets.Scripts.World;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Main
{
    public class GameController : MonoBehaviour
    {
        public static readonly string ShopURL = "https://play.google.com/store/apps/details?id=de.welriro.MathyBird";
        public static readonly string MathyUrl = "https://www.numbergame.example/";

        public static int Counter = 0;
        public static bool HasRated = false;
              
        public static GameController Controller;
        
        private static bool _Sound = true;
        private static bool _Music = true;
        
        public static bool FirstStart = true;

        private static bool _IsPaused;
        private static LevelController.LevelInfo _CurrentLevel;

        public static string LastPlayedLevel;

        public static List<string> TutorialsSeen = new List<string>();
		public static string DeeplinkFriend;

        public static int Medals;
        private static int _Diamonds;
        public static bool _NoAds;
        public static bool GameStart = true;

        public static LevelController.LevelInfo CurrentLevel
        {
            get
            {
                return _CurrentLevel;
            }
            set
            {
                _CurrentLevel = value;

                if (_CurrentLevel != null)
                {
                    // Records the level as its World value followed by the level number, so level
                    // 3 gives a key ending in 3; setting null leaves LastPlayedLevel and the save
                    // untouched.
                    LastPlayedLevel = _CurrentLevel.World + _CurrentLevel.LevelNumber.ToString();
                    Save();
                }
            }
        }

        public static int Diamonds
        {
            get
            {
                return _Diamonds;
            }
            // Unlike the other setters, this one does not save.
            set
            {
                _Diamonds = value;
            }
        }

        public static bool NoAds
        {
            get
            {
                return _NoAds;
            }
            set
            {
                _NoAds = value;

                Save();
            }
        }

        public static bool Sound
        {
            get
            {
                return _Sound;
            }
            set
            {
                _Sound = value;

                Save();
            }
        }

        public static bool Music
        {
            get
            {
                return _Music;
            }
            set
            {
                // Music is paused when the setting turns off; the call is skipped when no
                // SoundController exists, but the setting still changes and saves.
                if (SoundController.instance != null)
                {
                    SoundController.instance.PauseMusic(!value);
                }
                _Music = value;
                Save();
            }
        }

        public static void SoftPauseGame()
        {
            // Only sets the flag; Time.timeScale is untouched, so scaled time keeps running.
            _IsPaused = true;
        }

        public static void PauseGame()
        {
            _IsPaused = true;
            // Stops scaled time, freezing deltaTime-based movement and WaitForSeconds timers until
            // UnPauseGame.
            Time.timeScale = 0;
        }
        
        public static void UnPauseGame()
        {
            _IsPaused = false;
            Time.timeScale = 1;
        }

        public static bool IsGamePaused()
        {
            return _IsPaused;
        }

        #region Unity

        protected void Awake()
        {
            // The first instance survives scene loads and becomes the shared Controller; a later
            // one is destroyed.
            if (!Controller)
            {
                DontDestroyOnLoad(gameObject);
                Controller = this;
            }
            else if (Controller != this)
            {
                Destroy(gameObject);
            }
        }

        protected void OnDestroy()
        {
            // Runs before Controller is cleared, because Save does nothing without a live
            // Controller; a destroyed duplicate leaves the shared Controller in place.
            Save();

            if (Controller == this)
            {
                Controller = null;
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
            // For the surviving instance, Awake has already set Controller, so the Music and Sound
            // setters inside Load do save.
            Load();
        }

        protected void OnApplicationQuit()
        {
            Save();
        }


        #endregion

        #region Save/Load

        static void Load()
        {
            var save = SaveGameController.Instance.LoadGameInfo();

            // With no saved data, every static keeps its current value.
            if (save == null)
            {
                return;
            }
            FirstStart = save.FirstStart;

            LastPlayedLevel = save.LastPlayedLevel;

            Counter = save.Counter;
            HasRated = save.HasRated;

            TutorialsSeen = save.TutorialsSeen;
            // Guards against saved data without a tutorial list, so TutorialsSeen is a usable list
            // after loading.
            if(TutorialsSeen == null)
            {
                TutorialsSeen = new List<string>();
            }

            // Music and Sound go through their setters, so music playback follows the saved
            // setting and each assignment also calls Save; they come last, so that Save writes
            // the loaded values.
            Music = save.PlayMusic;
            Sound = save.PlaySound;
        }

        public static void Save()
        {
            if (!Controller)
            {
                return;
            }
            // A new GameInfo is passed each time; what it holds is decided by its constructor.
            SaveGameController.Instance.SaveGameInfo(new GameInfo());
        }

        #endregion
    }
}
