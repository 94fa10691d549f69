/*
 * Runs one play session. Awake loads the current world's level prefab, resets the per-session
 * statics for score and math tasks, prepares the pipes and pre-generates tasks for every pairing
 * of the level's task types and task modes. The session then waits with GameStarted false until
 * StartGame sets the speed to Slow, starts pipe generation and opens the in-game menu. SaveMe
 * revives the player after a death: lives are reset, the bird and pipes are put back, and play
 * resumes only when the countdown callback sets GameStarted again. The static methods reach the
 * instance that Awake stores and OnDestroy clears.
 */
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Highscore.Menus;
using Assets.Scripts.Main;
using Assets.Scripts.Model;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Highscore
{
    /// <summary>
    /// Scene-level controller for one play session; most members are static and reach the live
    /// instance through playController, so they only work while this object exists.
    /// </summary>
    public class PlayController : MonoBehaviour
    {
        /// <summary>
        /// Captured in Awake from the main camera; Restart moves the camera back to it.
        /// </summary>
        public static Vector3 InitCamPos = Vector3.zero;
        public static bool GeneratePipes = true;
        public static bool CanDie = true;
        /// <summary>
        /// False while waiting to start and during the revive countdown; while it is false, Player
        /// ignores touch input and holds the bird still.
        /// </summary>
        public static bool GameStarted;

        /// <summary>
        /// Set in Awake and nulled in OnDestroy; static calls made outside that window reach null.
        /// </summary>
        private static PlayController playController;

        public CountDown CountDown;

        public CloseInGameMenu CloseInGameMenu;

        public ConfettiController Confetti;

        private AudioClip _BackgroundSound;

        public static void SaveMe()
        {
            Live.ResetLives();
            Respawn();
            GameStarted = false;

            // GameStarted stays false until the countdown finishes, so the bird hovers instead of
            // falling while the player gets ready.
            playController.CountDown.Activate(() =>
            {
                GameUIController.IngameMenuInstance.Open(true);
                GameStarted = true;
            });

            SoundController.instance.PauseMusic(false);
        }

        private static void Respawn()
        {
            Player.Respawn();

            // Pipe speed is 30 plus 5 per tier above Slow: Slow 30, Medium 35, Fast 40, VeryFast
            // 45, VeryVeryFast 50; Slow takes the default branch.
            float speed = 30;
            switch (GameController.CurrentLevel.Speed)
            {
                case LevelController.SpeedLevel.Medium:
                    speed += 5;
                    break;
                case LevelController.SpeedLevel.Fast:
                    speed += 10;
                    break;
                case LevelController.SpeedLevel.VeryFast:
                    speed += 15;
                    break;
                case LevelController.SpeedLevel.VeryVeryFast:
                    speed += 20;
                    break;
                default:
                    break;
            }
            PipeController.Instance.ResetPositions(speed);
        }

        public static void Restart()
        {
            Camera.main.transform.position = InitCamPos;
        }

        public static void Done()
        {
            MainController.SwitchScene("Complete");
        }

        public static void ShowConfettiEffect(ConfettiController.Mode mode)
        {
            playController.Confetti.ShowConfetti(mode, 4f);
        }

        protected void Awake()
        {
            if (SoundController.instance != null)
            {
                SoundController.instance.StopAll();
            }

            // The world is instantiated before the static instance is set and before the camera
            // position is read.
            LoadWorld();
            playController = this;

            GameController.UnPauseGame();

            InitCamPos = Camera.main.transform.position;
            GameStarted = false;
            ScoreController.CurrentScore = 0;
            ScoreController.NewLevelUnlocked = false;
            MathTaskTypeRun.Denomminator = null;
            // These statics outlive the scene, so they are reset here at the start of each
            // session.
            MathTaskType.LastCorrectTasksQueue = new FixedSizedQueue<string>(10);
            MathTaskType.OperatorRandomizer = new OperatorRandomizer(LevelController.GetPossibleOperators(GameController.CurrentLevel.World));

            GameController.UnPauseGame();

            _BackgroundSound = (AudioClip)Resources.Load("Sound/Background/" + GameController.CurrentLevel.GetWorldName());

            PipeController.Instance.Init();

            // GenerateTasks runs once per pairing; for example, 2 task types and 3 task modes give
            // 6 calls.
            foreach (MathTask.TaskType taskType in GameController.CurrentLevel.TaskTypes)
            {
                foreach (var taskMode in GameController.CurrentLevel.TaskModes)
                {
                    MathTasksController.Instance.GenerateTasks(taskType, taskMode, 1, 3);
                }
            }

            MathTaskTypeLastResult.CurrentResult = 1;
            MathTaskTypeLastResult.First = true;
        }

        protected void OnDestroy()
        {
            if (playController != null)
            {
                playController = null;
            }
        }

        protected void OnDisable()
        {
        }

        protected void OnEnable()
        {
        }

        public static void StartGame()
        {
            playController.OnStartGame();
        }

        void OnStartGame()
        {
            GameStarted = true;

            GameController.CurrentLevel.Speed = LevelController.SpeedLevel.Slow;
            // The bird takes the Slow values too: at Slow, DecreasePlayerSpeed keeps the speed and
            // recomputes them.
            Player.DecreasePlayerSpeed();
            GameController.CurrentLevel.DiamondAmount = 1;
            GeneratePipes = true;

            // The coroutine runs on this controller, so it stops when the controller is destroyed
            // with the scene.
            StartCoroutine(PipeController.Instance.GeneratePipesAsync(5));

            GameUIController.IngameMenuInstance.Open();
            GameUIController.IngameMenuInstance.UpdateResultButtons();
        }

        protected void Start()
        {
            if (SoundController.instance != null)
            {
                // Plays the music loaded in Awake, after that Awake has stopped all earlier sound.
                SoundController.instance.PlayMusic(_BackgroundSound);
            }
        }

        protected void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseInGameMenu.Open();
            }
        }

        private void LoadWorld()
        {
            // Loaded by world name from Resources and passed to Instantiate without a null check,
            // so a prefab must exist at this path.
            var level = Resources.Load("Prefab/Game/Levels/" + GameController.CurrentLevel.GetWorldName() + "/Level") as GameObject;

            switch (GameController.CurrentLevel.GraphicEffect)
            {
                case LevelController.Effect.Rain:
                    break;
                case LevelController.Effect.Snow:
                    break;
                default:
                    break;
            }

            Instantiate(level);
        }
    }
}
