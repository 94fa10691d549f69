/*
 * Moves and animates the player's character with a 2D rigidbody and keeps its state in statics, so
 * other classes can respawn it, fire a shot, kill it or change its speed. Update reads touch input
 * into _DidRise, and FixedUpdate applies it: it sets gravity, pushes upward or glides, tilts the
 * body and clamps the velocity to _DownSpeed. Before the game starts, FixedUpdate holds the bird
 * still. After Die sets _Death, the bird stops moving, shooting and losing lives until Respawn
 * clears the flag. The current level's speed tier scales the force, the gravity and the velocity
 * cap through SetPlayerSpeed, and one bullet created in Awake is reused for every shot.
 */
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Highscore
{
    /// <summary>
    /// The flying character. State lives in statics so other classes can call Respawn, Shot, Die and
    /// so on without a reference; only one Player may exist per scene.
    /// </summary>
    public class Player : MonoBehaviour
    {
        private enum PlayerState
        {
            Fly,
            Idle,
            Shot,
            Die
        }

        /// <summary>
        /// Values written to the animator's State parameter; the shot animation uses a trigger
        /// instead.
        /// </summary>
        private const int ANIMATION_IDLE = 0;
        private const int ANIMATION_FLY = 1;
        private const int ANIMATION_DIE = 2;
        private const int ANIMATION_SHOT = 3;

        /// <summary>
        /// Hashed once, so the animator calls don't look the names up as strings each time.
        /// </summary>
        private static readonly int _AnimState = Animator.StringToHash("State");
        private static readonly int _AnimShot = Animator.StringToHash("Shot");

        /// <summary>
        /// Set in Awake; every static method goes through it, so these calls reach null when no
        /// Player is alive.
        /// </summary>
        private static Player _Player;
        public static Rigidbody2D RB2D;
        public static Animator Animator;
        public static Renderer Renderer;

        public SpriteSheetAnimator SpriteSheet;

        /// <summary>
        /// SetPlayerSpeed replaces these starting values during Awake.
        /// </summary>
        private float _DownSpeed = 2f;
        private float _UpSpeed = 50f;
        private float _Gravity = 0.5f;

        /// <summary>
        /// Written in Update from touch input and read in FixedUpdate, because input and physics
        /// run on different loops.
        /// </summary>
        private static bool _DidRise;
        /// <summary>
        /// While true, it blocks shots, the loss of lives on collision, physics steps and repeated
        /// Die calls, until Respawn clears it.
        /// </summary>
        private static bool _Death;

        public Shot BulletPrefab;

        private PlayerState _CurrentPlayerState;

        /// <summary>
        /// The one reused bullet; Shot fires only while it is inactive, so at most one bullet is in
        /// flight.
        /// </summary>
        private static Shot _Bullet;
        private static Vector2 _StartPosition;
        /// <summary>
        /// True during the OnHit blink; collisions during that time cost no life.
        /// </summary>
        private static bool _IsHit;

        /// <summary>
        /// Returns early when the state is unchanged, so the Flap and Glide calls made on every
        /// physics step don't reset the animator each time.
        /// </summary>
        private void ChangePlayerState(PlayerState state)
        {
            if (_CurrentPlayerState == state)
            {
                return;
            }

            switch (state)
            {
                case PlayerState.Fly:
                    Animator.SetInteger(_AnimState, ANIMATION_FLY);
                    _CurrentPlayerState = PlayerState.Fly;
                    break;
                case PlayerState.Idle:
                    Animator.SetInteger(_AnimState, ANIMATION_IDLE);
                    _CurrentPlayerState = PlayerState.Idle;
                    break;
                case PlayerState.Shot:
                    Animator.SetTrigger(_AnimShot);
                    _CurrentPlayerState = PlayerState.Shot;
                    break;
                case PlayerState.Die:
                    Animator.SetInteger(_AnimState, ANIMATION_DIE);
                    _CurrentPlayerState = PlayerState.Shot;
                    break;
            }
        }

        public static Vector3 GetPosition(bool startPosition)
        {
            if (startPosition)
            {
                return new Vector3(-14.18f, 0);
            }

            return _Player.transform.position;
        }

        public static void Respawn()
        {
            // Clearing _Death first lets FixedUpdate and collisions act on the bird again.
            _Death = false;

            _Player.ResetRb2d();
            _Player.transform.position = _StartPosition;
            _Player.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _Player.ChangePlayerState(PlayerState.Idle);

            // The OnRespawn blink only changes colour; it does not set _IsHit.
            _Player.StartCoroutine(OnRespawn());
        }

        public static void Shot(MathTask task)
        {
            if (_Death)
            {
                return;
            }

            // A shot requested while the bullet is still active is dropped, not queued.
            if (!_Bullet.isActiveAndEnabled)
            {
                _Player.ChangePlayerState(PlayerState.Shot);

                // The bullet spawns 0.7 units ahead of the player, at the same height.
                Vector3 bulletStartPosition = new Vector3(_Player.transform.position.x + 0.7f, _Player.transform.position.y);
                _Bullet.gameObject.SetActive(true);
                _Bullet.gameObject.transform.position = bulletStartPosition;
                _Bullet.task = task;
            }
        }

        public static void Die()
        {
            // The flap loop sound stops before the death check, so even a repeated call silences
            // it.
            if (SoundController.instance != null)
            {
                SoundController.instance.StopRepeat();
            }

            // Only the first call after a respawn gets past here: it saves the pipe positions,
            // switches to the death animation and opens the pause menu 2 seconds later.
            if (_Death)
            {
                return;
            }

            PipeController.Instance.SavePositions();
            _Player.ChangePlayerState(PlayerState.Die);
            _Death = true;

            if (SoundController.instance != null)
            {
                SoundController.instance.PlaySingle2(Sounds.Die);
            }

            _Player.StartCoroutine(ShowMenu());
        }

        private static IEnumerator ShowMenu()
        {
            yield return new WaitForSeconds(2f);
            GameUIController.ShowPauseMenu();
        }

        /// <summary>
        /// Starts the 0.6 second blink (four waits of 0.15 s), during which collisions are ignored.
        /// </summary>
        public static void Hit()
        {
            _Player.StartCoroutine(OnHit());

            if (SoundController.instance != null)
            {
                SoundController.instance.PlaySingle2(Sounds.Hit);
            }
        }

        public static void Flap()
        {
            // The loop sound plays only once the game has started, but the Fly animation is set
            // either way, which FixedUpdate relies on while waiting.
            if (PlayController.GameStarted)
            {
                if (SoundController.instance != null)
                {
                    SoundController.instance.PlayRepeat(Sounds.Flap);
                }
            }

            _Player.ChangePlayerState(PlayerState.Fly);
        }

        public static void Glide()
        {
            if (SoundController.instance != null)
            {
                SoundController.instance.StopRepeat();
            }

            _Player.ChangePlayerState(PlayerState.Idle);
        }

        protected void Awake()
        {
            _Player = this;
            _Death = false;

            // Reads GameController.CurrentLevel.Speed, so the current level must be set before
            // this object wakes.
            SetPlayerSpeed();

            SpriteSheet.SetSkin(UserController.Avatar); // Take skin from user instead of game

            RB2D = GetComponent<Rigidbody2D>();
            Animator = transform.GetComponentInChildren<Animator>();
            Renderer = GetComponent<Renderer>();

            // Created once per scene and kept inactive until Shot enables it.
            _Bullet = Instantiate(_Player.BulletPrefab, Vector3.zero, new Quaternion(0, 0, 0, 0));
            _Bullet.gameObject.SetActive(false);

            // Taken from the scene placement; Respawn returns here, not to GetPosition(true).
            _StartPosition = transform.position;
        }

        protected void OnDestroy()
        {
            if (_Player != null)
            {
                _Player = null;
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

        }

        public static bool IsDeath()
        {
            return _Death;
        }

        /// <summary>
        /// Moves up one tier; at VeryVeryFast the tier stays the same and the values are only
        /// recomputed.
        /// </summary>
        public static void IncreasePlayerSpeed()
        {
            if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.Slow)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.Medium;
            }
            else if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.Medium)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.Fast;
            }
            else if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.Fast)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.VeryFast;
            }
            else if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.VeryFast)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.VeryVeryFast;
            }

            _Player.SetPlayerSpeed();
        }

        /// <summary>
        /// Moves down one tier; at Slow the tier stays the same and the values are only recomputed.
        /// </summary>
        public static void DecreasePlayerSpeed()
        {
            if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.VeryVeryFast)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.VeryFast;
            }
            else if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.VeryFast)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.Fast;
            }
            else if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.Fast)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.Medium;
            }
            else if (GameController.CurrentLevel.Speed == LevelController.SpeedLevel.Medium)
            {
                GameController.CurrentLevel.Speed = LevelController.SpeedLevel.Slow;
            }

            _Player.SetPlayerSpeed();
        }

        /// <summary>
        /// Starts from the Slow base values and scales all three by the tier's factor of 1, 1.2,
        /// 1.4, 1.6 or 1.8. For Fast, the down speed is 2.25 × 1.4 = 3.15, the up force 37.5 × 1.4
        /// = 52.5 and the gravity 0.5 × 1.4 = 0.7.
        /// </summary>
        void SetPlayerSpeed()
        {
            _DownSpeed = 2.25f;
            _UpSpeed = 37.5f;
            _Gravity = 0.5f;

            switch (GameController.CurrentLevel.Speed)
            {
                case LevelController.SpeedLevel.Slow:
                    _DownSpeed = _DownSpeed * 1;
                    _UpSpeed = _UpSpeed * 1;
                    _Gravity = _Gravity * 1;
                    break;
                case LevelController.SpeedLevel.Medium:
                    _DownSpeed = _DownSpeed * 1.2f;
                    _UpSpeed = _UpSpeed * 1.2f;
                    _Gravity = _Gravity * 1.2f;
                    break;
                case LevelController.SpeedLevel.Fast:
                    _DownSpeed = _DownSpeed * 1.4f;
                    _UpSpeed = _UpSpeed * 1.4f;
                    _Gravity = _Gravity * 1.4f;
                    break;
                case LevelController.SpeedLevel.VeryFast:
                    _DownSpeed = _DownSpeed * 1.6f;
                    _UpSpeed = _UpSpeed * 1.6f;
                    _Gravity = _Gravity * 1.6f;
                    break;
                case LevelController.SpeedLevel.VeryVeryFast:
                    _DownSpeed = _DownSpeed * 1.8f;
                    _UpSpeed = _UpSpeed * 1.8f;
                    _Gravity = _Gravity * 1.8f;
                    break;
            }
        }

        protected void Update()
        {
            HandleInputs();
        }

        protected void LateUpdate()
        {
            SpriteSheet.SetSpriteAuto();
        }

        /// <summary>
        /// Raycasts all UI under the pointer and returns true when at least one hit is not tagged
        /// Text. For example, 3 hits that are all tagged Text give false, and 2 hits with 1 tagged
        /// Text give true, so plain labels don't block flying.
        /// </summary>
        private bool IsPointerOverUIObject()
        {
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

            int textCounter = 0;
            if (results.Count > 0)
            {
                foreach (RaycastResult rayCastResult in results)
                {
                    if (rayCastResult.gameObject.tag == "Text")
                    {
                        textCounter++;
                    }
                }
            }

            return (results.Count > 0 && results.Count != textCounter);
        }

        private void HandleInputs()
        {
            // Over a UI element the rise flag is cleared, even before the game starts, so tapping
            // a button never lifts the bird.
            if (IsPointerOverUIObject())
            {
                _DidRise = false;
                return;
            }

            if (!PlayController.GameStarted)
            {
                return;
            }

            // The bird rises for as long as any finger is down and glides once all fingers are
            // released.
            if (HasToched())
            {
                _DidRise = true;
            }
            else
            {
                _DidRise = false;
            }
        }

        /// <summary>
        /// Gravity is set to 0 as well, so the body stays in place until FixedUpdate or
        /// OnCollisionExit2D sets it again.
        /// </summary>
        private void ResetRb2d()
        {
            RB2D.gravityScale = 0f;
            RB2D.velocity = new Vector3(0, 0, 0);
            RB2D.angularVelocity = 0;
            RB2D.rotation = 0.0f;
        }

        private bool HasToched()
        {
            return Input.touchCount > 0;
        }

        /// <summary>
        /// Maps the A, S and D keys to the first three math buttons, so MathButtons needs at least
        /// three entries.
        /// </summary>
        private void HandleKeybordButtons()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                GameUIController.IngameMenuInstance.MathButtons[0].Button.onClick.Invoke();
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                GameUIController.IngameMenuInstance.MathButtons[1].Button.onClick.Invoke();
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                GameUIController.IngameMenuInstance.MathButtons[2].Button.onClick.Invoke();
            }
        }

        private void FixedUpdate()
        {
            if (_Death)
            {
                return;
            }

            // Before the start, the bird keeps the fly animation and its physics is zeroed on
            // every step, so it hovers in place.
            if (!PlayController.GameStarted)
            {
                Flap();
                ResetRb2d();
                return;
            }

            // Gravity is set on every step, so a change of tier takes effect at once.
            RB2D.gravityScale = _Gravity;

            if (_DidRise)
            {
                Flap();

                // The force is added again on every physics step for as long as the finger is
                // held.
                RB2D.AddForce(new Vector2(0, _UpSpeed), ForceMode2D.Force);

                // The nose tilts up at 200 degrees per second until it reaches 25; with a fixed
                // step of 0.02 s, that is 4 degrees per step.
                if (RB2D.rotation < 25)
                {
                    RB2D.MoveRotation(RB2D.rotation + 200 * Time.fixedDeltaTime);
                }
            }
            else
            {
                Glide();

                // The nose tilts back down toward 0 at 80 degrees per second.
                if (RB2D.rotation > 0)
                {
                    RB2D.MoveRotation(RB2D.rotation - 80 * Time.fixedDeltaTime);
                }
            }

            // Caps the speed in every direction, rising and falling alike, at _DownSpeed; at
            // Medium the cap is 2.25 × 1.2 = 2.7.
            RB2D.velocity = Vector2.ClampMagnitude(RB2D.velocity, _DownSpeed);
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            // Zeroes velocity and rotation when a contact ends, then restores the gravity that
            // ResetRb2d set to 0.
            _Player.ResetRb2d();
            RB2D.gravityScale = _Gravity;
        }

        /// <summary>
        /// Stay costs a life just as Enter does, so a lasting contact calls Collision on every
        /// physics step while _IsHit is false.
        /// </summary>
        private void OnCollisionStay2D(Collision2D collision)
        {
            if (_IsHit)
            {
                return;
            }

            Collision();
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (_IsHit)
            {
                return;
            }

            Collision();
        }

        public void Collision()
        {
            if (_Death)
            {
                return;
            }

            Live.RemoveLive();
        }

        /// <summary>
        /// Switches between half-transparent and opaque twice, 0.15 s each, and _IsHit stays true
        /// for the whole 0.6 s.
        /// </summary>
        public static IEnumerator OnHit()
        {
            _IsHit = true;

            Color colorAlpha = Color.white;
            colorAlpha.a = 0.5f;
            Renderer.material.color = colorAlpha;
            yield return new WaitForSeconds(0.15f);

            Renderer.material.color = Color.white;
            yield return new WaitForSeconds(0.15f);

            Renderer.material.color = colorAlpha;
            yield return new WaitForSeconds(0.15f);

            Renderer.material.color = Color.white;
            yield return new WaitForSeconds(0.15f);

            _IsHit = false;
        }

        /// <summary>
        /// Blinks over 3.5 seconds (seven waits of 0.5 s) and ends opaque.
        /// </summary>
        public static IEnumerator OnRespawn()
        {
            Color colorAlpha = Color.white;
            colorAlpha.a = 0.5f;
            Renderer.material.color = colorAlpha;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = Color.white;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = colorAlpha;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = Color.white;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = colorAlpha;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = Color.white;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = colorAlpha;
            yield return new WaitForSeconds(0.5f);

            Renderer.material.color = Color.white;
        }

        /// <summary>
        /// Compares squared distances to avoid square roots. An empty array returns null, and on a
        /// tie the earlier entry wins.
        /// </summary>
        public static Transform GetClosestPipe(Transform[] enemies)
        {
            Transform bestTarget = null;
            float closestDistanceSqr = Mathf.Infinity;
            Vector3 currentPosition = _Player.transform.position;
            foreach (Transform potentialTarget in enemies)
            {
                Vector3 directionToTarget = potentialTarget.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                if (dSqrToTarget < closestDistanceSqr)
                {
                    closestDistanceSqr = dSqrToTarget;
                    bestTarget = potentialTarget;
                }
            }

            return bestTarget;
        }
    }
}
