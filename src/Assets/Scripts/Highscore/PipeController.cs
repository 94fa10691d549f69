/*
 * Spawns pipes for the current level and sets their gap, height and difficulty. Awake sets
 * starting values and clears Pipe.Randomizers; Init then loads the world's Pipes prefab and calls
 * Pipe.Init on each allowed pipe, which fills its pool. Each GeneratePipe call (often through
 * GeneratePipesAsync) counts the pipe, may shift the level's difficulty by one step and works out
 * the gap. It then takes a pooled clone of a random prefab and shows it after _LastPipe.
 * SavePositions and ResetPositions rewind the active pipes and replace solved ones.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using static Assets.Scripts.World.LevelController;
using Assets.Scripts.Main;
using Assets.Scripts.Highscore.MathTasks;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
    public class PipeController : GenericSingletonClass<PipeController>
    {
        private static bool _Next;

        /// <summary>
        /// The configured prefab-side pipes; each one owns the pool its clones come from.
        /// </summary>
        private List<Pipe> _PipePrefabs;
        private LevelInfo _CurrentLevel;

        /// <summary>
        /// Pipes generated since Awake; CalculateSpace checks it against IncreaseSpeed.
        /// </summary>
        private int _LoadedPipeCount;
        /// <summary>
        /// X of the first pipe, and also the gap CalculateSpace restarts from at each IncreaseSpeed
        /// step.
        /// </summary>
        private float _StartPipeXPos;
        private float _MultipleSpace;
        private float _Space;
        /// <summary>
        /// Running gap that shrinks with each pipe down to GetMinSpace; the 2-unit shortcut leaves
        /// it unchanged.
        /// </summary>
        private float _CurrentSpace;

        /// <summary>
        /// Percent chance that difficulty is raised; starts at 50, drops to 25 at each
        /// IncreaseSpeed step, then climbs by 5 up to 90.
        /// </summary>
        private int _ProbabilityDifficultChange;
        /// <summary>
        /// Pipes since the last IncreaseSpeed step; difficulty changes wait until it reaches 6.
        /// </summary>
        private int _LastSpeedIncreaseCounter;

        /// <summary>
        /// The pipe shown most recently; each new pipe is placed relative to it.
        /// </summary>
        private Pipe _LastPipe;

        public PipeController()
        {

        }

        /// <summary>
        /// Spreads the work over frames, one pipe per frame.
        /// </summary>
        public IEnumerator GeneratePipesAsync(int amount = 1)
        {
            for (var i = 0; i < amount; i++)
            {
                GeneratePipe();
                yield return null;
            }
        }

        public void GeneratePipe()
        {
            // When PlayController.GeneratePipes is false, nothing changes, not even the counters.
            if (!PlayController.GeneratePipes) return;
            _LoadedPipeCount++;
            _LastSpeedIncreaseCounter++;

            var selector = UnityEngine.Random.Range(0, _PipePrefabs.Count);
            var pipe = _PipePrefabs[selector];

            // Difficulty is decided first, so the gap and the height copy below both see this
            // pipe's difficulty.
            CalculateDifficultLevel(_LoadedPipeCount);
            _Space = CalculateSpace(_LoadedPipeCount);
            // Random.Range with floats can return either end.
            var yPos = UnityEngine.Random.Range(pipe.MinYPos, pipe.MaxYPos);

            var nexXPos = _Space;
            if (_LastPipe != null)
            {
                nexXPos = nexXPos + _LastPipe.transform.position.x;

                // With difficulty below the level's original, the new pipe keeps the last pipe's
                // height.
                if (GameController.CurrentLevel.Difficult < GameController.CurrentLevel.OriginalDifficultLevel)
                {
                    yPos = _LastPipe.transform.position.y;
                }
            }
            else
            {
                // The first pipe goes to the fixed start x, ignoring the gap.
                nexXPos = _StartPipeXPos;
            }

            var newPos = new Vector3(nexXPos, yPos, pipe.transform.position.z);
            // A new clone if every clone of this prefab is in use.
            var freePipe = pipe.GetPooledObject();

            // ShowPipe may still push it right to keep the angle to the last pipe's answer within
            // its limits.
            freePipe.ShowPipe(_LastPipe, newPos);

            _LastPipe = freePipe;
        }

        /// <summary>
        /// Must run after Awake, which creates _PipePrefabs and reads CurrentLevel.
        /// </summary>
        public void Init()
        {
            var loadedPipePrefab = Resources.Load("Prefab/Game/Levels/" + GameController.CurrentLevel.GetWorldName() + "/Pipes") as GameObject;

            var pipes = loadedPipePrefab.GetComponentsInChildren<Pipe>();

            // Adding initial pipes (look for all pipe objects in childs)
            foreach (var pipe in pipes)
            {
                // PipeType is read before pipe.Init sets it from the tag, so this filter uses the
                // value stored on the prefab.
                if (_CurrentLevel.PossiblePipes.Contains(pipe.PipeType))
                {
                    // Clones are parented under this controller, which is where SavePositions and
                    // ResetPositions look for pipes.
                    pipe.Init(transform);
                    _PipePrefabs.Add(pipe);
                }
            }
        }



        /// <summary>
        /// A fresh Randomizers dictionary keeps randomizers built from an earlier level's task
        /// lists from being reused.
        /// </summary>
        public void Awake()
        {
            _StartPipeXPos = 20;
            _CurrentSpace = 20f;
            _ProbabilityDifficultChange = 50;
            _LastSpeedIncreaseCounter = 0;

            _LoadedPipeCount = 0;

            _MultipleSpace = 3;
            _Space = 0;

            _PipePrefabs = new List<Pipe>();
            _CurrentLevel = GameController.CurrentLevel;
            Pipe.Randomizers = new Dictionary<(Pipe.TypeOfPipe, MathTask.TaskMode), TaskTypeRandomizer>();
        }

        /// <summary>
        /// Example at Medium speed: from 20 the gap drops 0.5 per pipe and stays at 6 after 28
        /// pipes. A pipeCount that is a multiple of IncreaseSpeed, unless speed is VeryVeryFast,
        /// resets the gap to 20, the chance to 25 and the step counter.
        /// </summary>
        public float CalculateSpace(int pipeCount)
        {
            var minSpace = GetMinSpace();

            if (pipeCount % GameController.CurrentLevel.IncreaseSpeed == 0 && GameController.CurrentLevel.Speed != SpeedLevel.VeryVeryFast)
            {
                _ProbabilityDifficultChange = 25;
                _CurrentSpace = _StartPipeXPos;
                _LastSpeedIncreaseCounter = 0;
            }

            // With difficulty lowered, about 15% of pipes get a gap of just 2 and leave the
            // running gap as it is.
            if (GameController.CurrentLevel.Difficult != GameController.CurrentLevel.OriginalDifficultLevel && UnityEngine.Random.value > 0.85f && GameController.CurrentLevel.Difficult < GameController.CurrentLevel.OriginalDifficultLevel)
            {
                return 2;
            }

            _CurrentSpace = _CurrentSpace - GetIncreaseSpeed(pipeCount);
            if (_CurrentSpace < minSpace)
            {
                _CurrentSpace = minSpace;
            }

            return _CurrentSpace;
        }

        /// <summary>
        /// Each counted call first restores the original difficulty, so the level is never more
        /// than one step off it. It then raises it with the current chance, or else lowers it one
        /// time in five. Example: a chance of 55 raises it when the roll beats 0.45, about 55% of
        /// the time, and lowers it about 9% of the time.
        /// </summary>
        public void CalculateDifficultLevel(int pipeCount)
        {
            if(_LastSpeedIncreaseCounter < 6) return;

            // From 25 the first counted pipe makes 30.
            if (_ProbabilityDifficultChange < 90)
                _ProbabilityDifficultChange += 5;

            GameController.CurrentLevel.Difficult = GameController.CurrentLevel.OriginalDifficultLevel;
            if (UnityEngine.Random.value > 1f - (_ProbabilityDifficultChange * 0.01f))
            {
                IncreaseDifficult();
            }
            else if (UnityEngine.Random.value > 0.8f)
            {
                DecreaseDifficult();
            }
        }

        /// <summary>
        /// Easy jumps straight to Medium; VeryHard stays as it is.
        /// </summary>
        public static void IncreaseDifficult()
        {
            if (GameController.CurrentLevel.Difficult == DifficultLevel.Easy)
            {
                GameController.CurrentLevel.Difficult = DifficultLevel.Medium;
            }
            else if (GameController.CurrentLevel.Difficult == DifficultLevel.Medium)
            {
                GameController.CurrentLevel.Difficult = DifficultLevel.Hard;
            }
            else if (GameController.CurrentLevel.Difficult == DifficultLevel.Hard)
            {
                GameController.CurrentLevel.Difficult = DifficultLevel.VeryHard;
            }
        }

        /// <summary>
        /// Easy stays as it is.
        /// </summary>
        public static void DecreaseDifficult()
        {
            if (GameController.CurrentLevel.Difficult == DifficultLevel.Medium)
            {
                GameController.CurrentLevel.Difficult = DifficultLevel.Easy;
            }
            else if (GameController.CurrentLevel.Difficult == DifficultLevel.Hard)
            {
                GameController.CurrentLevel.Difficult = DifficultLevel.Medium;
            }
            else if (GameController.CurrentLevel.Difficult == DifficultLevel.VeryHard)
            {
                GameController.CurrentLevel.Difficult = DifficultLevel.Hard;
            }
        }

        /// <summary>
        /// Floor for the running gap: slower speeds keep larger gaps, from 7 at Slow to 3 at
        /// VeryVeryFast, and any other speed gets 5.
        /// </summary>
        protected int GetMinSpace()
        {
            int minSpace = 5;
            switch (GameController.CurrentLevel.Speed)
            {
                case SpeedLevel.Slow:
                    minSpace = 7;
                    break;
                case SpeedLevel.Medium:
                    minSpace = 6;
                    break;
                case SpeedLevel.Fast:
                    minSpace = 5;
                    break;
				case SpeedLevel.VeryFast:
                    minSpace = 4;
                    break;
                case SpeedLevel.VeryVeryFast:
                    minSpace = 3;
                    break;

            }

            return minSpace;
        }

        /// <summary>
        /// How much the gap shrinks per pipe: 0.55 at Slow down to 0.35 at VeryVeryFast, 0.5 for
        /// any other speed.
        /// </summary>
        protected float GetIncreaseSpeed(int pipeCount)
        {
            var speed = 0.5f;
            switch (GameController.CurrentLevel.Speed)
            {
                case SpeedLevel.Slow:
                    speed = 0.55f;
                    break;
                case SpeedLevel.Medium:
                    speed = 0.5f;
                    break;
                case SpeedLevel.Fast:
                    speed = 0.45f;
                    break;
                case SpeedLevel.VeryFast:
                    speed = 0.4f;
                    break;
                case SpeedLevel.VeryVeryFast:
                    speed = 0.35f;
                    break;
            }

            return speed;
        }

        protected void OnDestroy()
        {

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

        protected void Update()
        {

        }

        public void SavePositions()
        {
            // GetComponentsInChildren skips inactive objects by default, so only pipes in play are
            // saved.
            var pipes = this.gameObject.GetComponentsInChildren<Pipe>();
            foreach (var pipe in pipes)
            {
                pipe.SavePos();
            }
        }

        /// <summary>
        /// Moves every active pipe back to its saved x plus tolerance, less the x gap to the
        /// nearest unsolved pipe if that pipe is ahead of the player. Example: tolerance 5, player
        /// at x 0 and the nearest unsolved pipe at x 3 give 2, so a pipe saved at 10 returns to 12.
        /// </summary>
        public void ResetPositions(float tolerance)
        {

            var pipes = this.gameObject.GetComponentsInChildren<Pipe>();
            var pipeTransforms = new List<Transform>();
            for (int i = 0; i < pipes.Length; i++)
            {
                if (!pipes[i].Sloved)
                {
                    pipeTransforms.Add(pipes[i].transform);
                }
            }

            var closestPipe = Player.GetClosestPipe(pipeTransforms.ToArray());
            var playerPos = (Vector2)Player.GetPosition(true);
            // Zeroing both y values makes Distance the horizontal gap alone.
            playerPos.y = 0;
            var closestPos = new Vector2(closestPipe.position.x, 0);
            if (closestPos.x > playerPos.x)
            {
                tolerance -= Vector2.Distance(playerPos, closestPos);
            }

            var pipesToReset = new List<Pipe>();
            foreach (var pipe in pipes)
            {

                pipe.ResetToSavedPos(tolerance);

                if (pipe.Sloved)
                {
                    pipesToReset.Add(pipe);
                }
            }

            // Solved pipes go back to the pool only after every pipe has moved, and each one is
            // replaced by one newly generated pipe.
            foreach (var pipe in pipesToReset)
            {
                pipe.ResetAndPreparePipe();
                StartCoroutine(GenericSingletonClass<PipeController>.Instance.GeneratePipesAsync(1));
            }
        }
    }
}
