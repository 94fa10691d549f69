using System.Collections;
using Assets.Scripts.Main;
using UnityEngine;

namespace Assets.Scripts.World
{
    /// <summary>
    /// Plays the game's audio on its own sources: two effect channels, a repeating effect and the
    /// music. Effects stay silent while GameController.Sound is off, music while
    /// GameController.Music is off. The first instance survives scene loads.
    /// </summary>
    public class SoundController : MonoBehaviour
    {
        public static SoundController instance;

        private AudioSource _Effect;
        private AudioSource _Effect2;
        private AudioSource _Repeat;
        private AudioSource _Music;

        void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);

            _Effect = gameObject.AddComponent<AudioSource>();
            _Effect2 = gameObject.AddComponent<AudioSource>();
            _Repeat = gameObject.AddComponent<AudioSource>();
            _Repeat.loop = true;
            _Music = gameObject.AddComponent<AudioSource>();
            _Music.loop = true;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Plays the clip on the first effect channel after delay seconds.
        /// </summary>
        public void PlaySingle(AudioClip clip, float delay = 0)
        {
            Play(_Effect, clip, delay);
        }

        /// <summary>
        /// Second effect channel, so it does not cut off a clip of the first.
        /// </summary>
        public void PlaySingle2(AudioClip clip, float delay = 0)
        {
            Play(_Effect2, clip, delay);
        }

        /// <summary>
        /// Loops the clip until StopRepeat; calling again with the playing clip keeps it running.
        /// </summary>
        public void PlayRepeat(AudioClip clip)
        {
            if (!GameController.Sound || (_Repeat.isPlaying && _Repeat.clip == clip))
            {
                return;
            }

            _Repeat.clip = clip;
            _Repeat.Play();
        }

        public void StopRepeat()
        {
            _Repeat.Stop();
        }

        /// <summary>
        /// The clip is kept while music is off, so it is the one playing once music is on.
        /// </summary>
        public void PlayMusic(AudioClip clip)
        {
            _Music.clip = clip;
            if (GameController.Music)
            {
                _Music.Play();
            }
        }

        public void PauseMusic(bool pause)
        {
            if (pause)
            {
                _Music.Pause();
            }
            else if (GameController.Music)
            {
                _Music.UnPause();
            }
        }

        public void StopAll()
        {
            _Effect.Stop();
            _Effect2.Stop();
            _Repeat.Stop();
            _Music.Stop();
        }

        private void Play(AudioSource source, AudioClip clip, float delay)
        {
            if (!GameController.Sound)
            {
                return;
            }

            if (delay > 0)
            {
                StartCoroutine(PlayDelayed(source, clip, delay));
                return;
            }

            source.clip = clip;
            source.Play();
        }

        private IEnumerator PlayDelayed(AudioSource source, AudioClip clip, float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            Play(source, clip, 0);
        }
    }
}
