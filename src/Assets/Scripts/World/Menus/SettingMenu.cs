/*
 * Settings panel that flips the GameController music and sound flags and swaps each button's
 * sprite to match. It opens the language or about menu after closing itself. Sprites are loaded
 * from Resources by path each time a flag is shown.
 */
using Assets.Scripts.Main.UI;
using Assets.Scripts.Main;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World.Menus
{
    class SettingMenu : Menu
    {
        public Image SoundImage;
        public Image MusicImage;
        public AboutMenu AboutMenu;
        public LanguageMenu LanguageMenu;


        /// <summary>
        /// The empty override means the base Start is not called.
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Sets both button sprites from the current flags before base Awake runs.
        /// </summary>
        protected override void Awake()
        {
            SetMusicImage();
            SetSoundImage();

            base.Awake();
        }

        public void Language()
        {
            Close();
            LanguageMenu.Open();
        }

        public void Info()
        {
            Close();
            AboutMenu.Open(null);
        }

        public void SetMusicImage()
        {
            // Starts with the off sprite, which is replaced only when Music is true.
            string spriteName = "World/UI/Buttons/btn_music_off";

            if (GameController.Music)
            {
                spriteName = "World/UI/Buttons/btn_music_on";
            }

            MusicImage.sprite = Resources.Load<Sprite>(spriteName);
        }

        public void SetSoundImage()
        {
            string spriteName = "World/UI/Buttons/btn_sound_off";

            if (GameController.Sound)
            {
                spriteName = "World/UI/Buttons/btn_sound_on";
            }

            SoundImage.sprite = Resources.Load<Sprite>(spriteName);
        }

        public void MusicSwitch()
        {
            GameController.Music = !GameController.Music;
            SetMusicImage();
            // Music is restarted only when switched on; switching it off makes no SoundController
            // call here.
            if(GameController.Music)
            {
                SoundController.instance.PlayMusic(Sounds.BackgroundMusic);
            }
        }

        public void SoundSwitch()
        {
            GameController.Sound = !GameController.Sound;
            // Sound only changes the flag and the sprite, with no playback call.
            SetSoundImage();
        }

        public override void Open(System.Action<bool> closeAction = null)
        {
            gameObject.SetActive(true);
        }

        public override void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
