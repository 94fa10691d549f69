/*
 * Loads the game's audio clips from Resources/Sound into static fields, so any script can hand a
 * clip to SoundController without holding a reference. The fields stay null until an instance of
 * this component has run Awake. ButtonClick, MenuOpen and MenuClose all load the same clip.
 */
using UnityEngine;

namespace Assets.Scripts.World
{
    public class Sounds : MonoBehaviour
    {
        public static AudioClip ButtonClick;
        public static AudioClip MenuOpen;
        public static AudioClip MenuClose;
        public static AudioClip NewMedal;
        public static AudioClip BackgroundMusic;
        public static AudioClip CountDown;
        public static AudioClip Applause;
        public static AudioClip Hit;
        public static AudioClip Flap;
        public static AudioClip Die;
        public static AudioClip SpeedUp;




        void Awake()
        {
            // Resources.Load gives null for a missing path, and the cast then yields null; a
            // resource that is not an AudioClip makes the cast throw.
            ButtonClick = (AudioClip)Resources.Load("Sound/ui_click");
            MenuOpen = (AudioClip)Resources.Load("Sound/ui_click");
            MenuClose = (AudioClip)Resources.Load("Sound/ui_click");
            NewMedal = (AudioClip)Resources.Load("Sound/131660__jdoe__game-sound-correct");
            CountDown = (AudioClip)Resources.Load("Sound/4321");
            BackgroundMusic = (AudioClip)Resources.Load("Sound/All Fall Down");
            Applause = (AudioClip)Resources.Load("Sound/cheer2");
            Hit = (AudioClip)Resources.Load("Sound/167328__asmith-example__droplet-bad");
            Flap = (AudioClip)Resources.Load("Sound/246225_bjones_birdflap1");
            Die = (AudioClip)Resources.Load("Sound/sfx_die");
            SpeedUp = (AudioClip)Resources.Load("Sound/368651__clee__game-powerup");


        }

    }
}
