/*
 * Moves a pooled projectile to the right at a speed chosen from the current level and retires it
 * by deactivating its GameObject, either after two seconds or when Collision is called. Each
 * activation runs OnEnable, which (from the second activation on) plays the fire sound, resets
 * Speed and starts a fresh two-second timer. Deactivation stops that timer, since Unity halts a
 * GameObject's coroutines when it becomes inactive. The clips are loaded once in Awake, which runs
 * before the first OnEnable.
 */
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
    /// <inheritdoc />
    public class Shot : MonoBehaviour
    {
        private Rigidbody2D rb2D;
        public bool isEnemyShot;

        public float Speed;

        public MathTask task;
        AudioClip _AudioPoint;
        AudioClip _AudioHit;
        AudioClip _AudioFire;

        /// <summary>
        /// False until the first OnEnable ends, so the fire sound is skipped on the first
        /// activation and played on every later one.
        /// </summary>
        bool _Loaded;

        void Start()
        {

        }

        void Awake()
        {
            _AudioPoint = Resources.Load<AudioClip>("Sound/131660__sounds-a__game-sound-correct");
            _AudioHit = Resources.Load<AudioClip>("Sound/49965__sounds-b__studs-moln-v3");
            _AudioFire = Resources.Load<AudioClip>("Sound/257234__sounds-c__fire-shot");
        }
        private void OnEnable()
        {
            if (_Loaded && SoundController.instance != null)
            {
                SoundController.instance.PlaySingle(_AudioFire, 0);
            }
            SetShotSpeed();
            StartCoroutine(DisalbeObject());
            _Loaded = true;
        }

        System.Collections.IEnumerator DisalbeObject()
        {
            // Scaled time, so the two seconds stretch while Time.timeScale is zero.
            yield return new WaitForSeconds(2);
            ResetRb2d();
            transform.rotation = Quaternion.Euler(0, 0, 0);
            gameObject.SetActive(false);
        }

        public void SetShotSpeed()
        {
            // A level speed outside these five cases leaves Speed at its previous value. At
            // Medium, 12 units a second over the two-second life carries a shot 24 units.
            switch (GameController.CurrentLevel.Speed)
            {
                case LevelController.SpeedLevel.Slow:
                    Speed = 10;
                    break;
                case LevelController.SpeedLevel.Medium:
                    Speed = 12;
                    break;
                case LevelController.SpeedLevel.Fast:
                    Speed = 14;
                    break;
                case LevelController.SpeedLevel.VeryFast:
                    Speed = 16;
                    break;
                case LevelController.SpeedLevel.VeryVeryFast:
                    Speed = 18;
                    break;
            }
        }

        void Update()
        {
            // Moves along x only; with Time.timeScale at zero, deltaTime is zero and the shot
            // stays put.
            transform.position = new Vector2(transform.position.x + Speed * Time.deltaTime, transform.position.y);
        }

        void ResetRb2d()
        {
            if (rb2D == null)
            {
                return;
            }

            rb2D.gravityScale = 0;
            rb2D.freezeRotation = true;
            rb2D.velocity = Vector3.zero;
            rb2D.angularVelocity = 0;
            rb2D.rotation = 0;
        }

        public void Collision(string type)
        {
            Speed = 0;
            // Any other type string plays no sound, but the shot is still stopped and deactivated.
            switch (type)
            {
                case "hit":
                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle(_AudioHit, 0);
                    }
                    break;
                case "point":
                    if (SoundController.instance != null)
                    {
                        SoundController.instance.PlaySingle(_AudioPoint, 0);
                    }
                    break;
            }

            gameObject.SetActive(false);
        }
    }
}
