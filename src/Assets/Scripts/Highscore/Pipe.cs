/*
 * Drives one pipe and the pool of clones that stand in for it on screen. PipeController calls Init
 * on each prefab-side pipe, which reads its settings from the object's tag, collects its Math
 * children and builds a pool of inactive clones. GetPooledObject hands out a free clone. ShowPipe
 * fills that clone's Math slots with generated tasks (one correct, the rest wrong) and queues them
 * with MathTasksController. It then shifts the pipe right until the line from the last pipe's
 * correct answer is shallow enough, and activates it. While active, Update slides it left each
 * frame unless the game is paused; ResetAndPreparePipe deactivates it again, which returns it to
 * the pool.
 */
using System.Collections.Generic;
using System.Linq;
using static Assets.Scripts.World.LevelController;
using Assets.Scripts.Main;
using Assets.Scripts.Highscore.MathTasks;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
    public class Pipe : MonoBehaviour
    {
        /// <summary>
        /// Identifies the pipe kind; Init sets it from the tag, and it is half of the key into
        /// Randomizers.
        /// </summary>
        public enum TypeOfPipe
        {
            PipeOne,
            PipeTwo,
            PipeThree,
            PipeOneX,
            PipeOneXL
        }

        /// <summary>
        /// Base scroll speed in units per second; Update adds the level's GetSpeed to it.
        /// </summary>
        private float _Speed = 2.0f;
        /// <summary>
        /// The x that the leftward motion accumulates on; apart from Update, only OnEnable and
        /// ResetToSavedPos set it.
        /// </summary>
        private float _StartPosition;
        /// <summary>
        /// Size of the clone pool built in Init; GetPooledObject adds a clone once all of them are
        /// active.
        /// </summary>
        private int _PooledObjectSize = 7;

        /// <summary>
        /// Task types allowed in PipeIsTask mode; GetRandomTaskType keeps only the level's types
        /// that also appear here.
        /// </summary>
        public List<MathTask.TaskType> PossibleTaskTypes;
        /// <summary>
        /// Task types allowed in ButtonIsTask mode, filtered the same way.
        /// </summary>
        public List<MathTask.TaskType> PossibleResultTaskTypes;
        public TypeOfPipe PipeType;
        /// <summary>
        /// Passed to MathTasksController.GenerateTasks together with TasksAmount.
        /// </summary>
        public int MaxTaskLength;
        public bool MultiplePipesPossible;
        public int DifficultLevel;
        /// <summary>
        /// Number of tasks a showing needs, one correct and the rest wrong; also the exclusive
        /// upper bound for the slot that gets the correct task.
        /// </summary>
        public int TasksAmount;
        /// <summary>
        /// Range for the random y that PipeController.GeneratePipe picks; for PipeThree both ends
        /// are equal, so its height is fixed.
        /// </summary>
        public float MinYPos;
        public float MaxYPos;
        /// <summary>
        /// Math components of the children tagged Math, in child order; these are the slots
        /// GenerateMathTasksForPipe fills.
        /// </summary>
        public List<Math> Maths;
        /// <summary>
        /// Cleared here; PipeController.ResetPositions treats pipes with it set as done and
        /// recycles them.
        /// </summary>
        public bool Sloved;

        /// <summary>
        /// Shared across every pipe so each pipe type keeps one randomizer for each task mode;
        /// PipeController.Awake replaces it for each level.
        /// </summary>
        public static Dictionary<(TypeOfPipe, MathTask.TaskMode), TaskTypeRandomizer> Randomizers;

        /// <summary>
        /// Only Init and GetPooledObject assign it, so GetPooledObject must be called on a pipe
        /// that ran Init.
        /// </summary>
        private Pipe[] _PooledObjects;
        /// <summary>
        /// Position captured by SavePos; only its x is used when rewinding.
        /// </summary>
        private Vector2 _SavedPosition;

        private static MathTask.TaskType _lastType;

        /// <summary>
        /// Runs once before the class is first used and seeds the shared static state.
        /// </summary>
        static Pipe()
        {
            Randomizers = new Dictionary<(TypeOfPipe, MathTask.TaskMode), TaskTypeRandomizer>();
            _lastType = MathTask.TaskType.Operator;
        }

        /// <summary>
        /// Re-enables each slot's BoxCollider2D and every direct child of each slot, then
        /// deactivates the pipe, which is what makes GetPooledObject treat it as free again.
        /// </summary>
        public void ResetAndPreparePipe()
        {
            foreach (var item in Maths)
            {
                var boxCollider = item.GetComponent<BoxCollider2D>();
                boxCollider.enabled = true;

                foreach (Transform child in item.transform)
                {
                    child.gameObject.SetActive(true);
                }
            }
            // An inactive object gets no Update calls, so a pooled clone stays where it was left
            // until ShowPipe moves it.
            gameObject.SetActive(false);
            Sloved = false;
        }

        /// <summary>
        /// A clone counts as free only while inactive; when all clones are in use the pool grows by
        /// one clone, made as Init makes them.
        /// </summary>
        public Pipe GetPooledObject()
        {
            // Linear scan; the first inactive clone wins, so lower indices are reused first.
            for (var i = 0; i < _PooledObjectSize; i++)
            {
                if (!_PooledObjects[i].isActiveAndEnabled)
                    return _PooledObjects[i];
            }

            // Placed at the origin and then made inactive by ResetAndPreparePipe; ShowPipe gives
            // it its real position.
            var clone = Instantiate(this, Vector3.zero, transform.rotation);
            // Parented like the first clone, so the pool must already hold at least one clone.
            clone.transform.parent = _PooledObjects[0].transform.parent;
            clone.ResetAndPreparePipe();
            // Append yields a new sequence, so the array is rebuilt and the size counter kept in
            // step with its length.
            _PooledObjects = _PooledObjects.Append(clone).ToArray();
            _PooledObjectSize++;
            return clone;
        }

        public void Awake()
        {

        }

        /// <summary>
        /// Must run once before GetPooledObject; parent becomes the parent of every clone.
        /// </summary>
        public void Init(Transform parent)
        {
            // Any tag other than the five listed gets the PipeOne settings.
            switch (tag)
            {
                case "PipeOne":
                    TasksAmount = 1;
                    MinYPos = -4.80f;
                    MaxYPos = 3.29f;
                    PipeType = TypeOfPipe.PipeOne;
                    PossibleTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.SameResult };
                    PossibleResultTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.SameResult, MathTask.TaskType.Greatest, MathTask.TaskType.Smallest, MathTask.TaskType.Operator, MathTask.TaskType.Questionmark };
                    MaxTaskLength = 2;
                    MultiplePipesPossible = true;
                    DifficultLevel = 1;
                    break;
                case "PipeTwo":
                    TasksAmount = 2;
                    MinYPos = -0.57f;
                    MaxYPos = +1.60f;
                    PipeType = TypeOfPipe.PipeTwo;
                    PossibleTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Greatest, MathTask.TaskType.Smallest, MathTask.TaskType.SameResult };
                    PossibleResultTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Operator, MathTask.TaskType.Questionmark, MathTask.TaskType.SameResult, MathTask.TaskType.LastResult, MathTask.TaskType.Run };
                    MaxTaskLength = 2;
                    MultiplePipesPossible = false;
                    DifficultLevel = 2;
                    break;
                case "PipeThree":
                    TasksAmount = 3;
                    MinYPos = -0.76f;
                    MaxYPos = -0.76f;
                    PipeType = TypeOfPipe.PipeThree;
                    PossibleTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Greatest, MathTask.TaskType.Smallest, MathTask.TaskType.SameResult };
                    PossibleResultTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Operator, MathTask.TaskType.Questionmark, MathTask.TaskType.SameResult, MathTask.TaskType.LastResult, MathTask.TaskType.Run };
                    MaxTaskLength = 2;
                    MultiplePipesPossible = false;
                    DifficultLevel = 3;
                    break;
                case "PipeOneX":
                    TasksAmount = 1;
                    MinYPos = -5.61f;
                    MaxYPos = 1.49f;
                    PipeType = TypeOfPipe.PipeOneX;
                    PossibleTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Operator, MathTask.TaskType.Questionmark, MathTask.TaskType.SameResult, MathTask.TaskType.CorrectOrWrong };
                    PossibleResultTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Operator, MathTask.TaskType.Greatest, MathTask.TaskType.Smallest, MathTask.TaskType.Questionmark, MathTask.TaskType.SameResult };
                    MaxTaskLength = 3;
                    MultiplePipesPossible = true;
                    DifficultLevel = 2;
                    break;
                case "PipeOneXL":
                    TasksAmount = 1;
                    MinYPos = -3.19f;
                    MaxYPos = 1.79f;
                    PipeType = TypeOfPipe.PipeOneXL;
                    PossibleTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Operator, MathTask.TaskType.Questionmark, MathTask.TaskType.SameResult, MathTask.TaskType.CorrectOrWrong };
                    PossibleResultTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.Operator, MathTask.TaskType.Greatest, MathTask.TaskType.Smallest, MathTask.TaskType.Questionmark, MathTask.TaskType.SameResult };
                    MaxTaskLength = 4;
                    MultiplePipesPossible = true;
                    DifficultLevel = 3;
                    break;
                default:
                    TasksAmount = 1;
                    MinYPos = -4.80f;
                    MaxYPos = 3.29f;
                    PipeType = TypeOfPipe.PipeOne;
                    PossibleTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.SameResult };
                    PossibleResultTaskTypes = new List<MathTask.TaskType> { MathTask.TaskType.Normal, MathTask.TaskType.SameResult, MathTask.TaskType.Greatest, MathTask.TaskType.Smallest, MathTask.TaskType.Operator, MathTask.TaskType.Questionmark };
                    MaxTaskLength = 2;
                    MultiplePipesPossible = true;
                    DifficultLevel = 1;
                    break;
            }

            // Rebuilt on each call; iterating a Transform yields only its direct children, so
            // deeper Math objects are not collected.
            Maths = new List<Math>();
            foreach (Transform child in transform)
            {
                if (child.gameObject.tag == "Math")
                {
                    var mathItem = child.gameObject.GetComponent<Math>();
                    Maths.Add(mathItem);
                }
            }

            // The fields above are set before cloning, so every clone is copied from an already
            // configured pipe.
            _PooledObjects = new Pipe[_PooledObjectSize];
            for (var i = 0; i < _PooledObjectSize; i++)
            {
                // Clones start at the origin and stay inactive until ShowPipe places and activates
                // them.
                var clone = Instantiate(this, Vector3.zero, transform.rotation);
                clone.transform.parent = parent;
                clone.ResetAndPreparePipe();
                _PooledObjects[i] = clone;
            }
        }

        /// <summary>
        /// Collects the task of every slot in slot order and hands the whole list to
        /// MathTasksController in one call.
        /// </summary>
        public void EnqueueTasks()
        {
            var tasks = new List<MathTask>();
            foreach (var item in Maths)
            {
                tasks.Add(item.Task);
            }

            GenericSingletonClass<MathTasksController>.Instance.Enqueue(tasks);
        }

        public void ShowPipe(Pipe lastPipe, Vector2 pos)
        {
            // Tasks must be set first, because GetCorrectMathPosition looks for the slot holding
            // the correct task.
            GenerateMathTasksForPipe(this, false);
            EnqueueTasks();
            transform.position = pos;
            // Read after the move, so it reflects pos; it is (0,0) if no slot holds a correct
            // task.
            var nextCurrentMathPosition = GetCorrectMathPosition();

            // Without a last pipe, pos is used unchanged.
            if (lastPipe != null)
            {
                var lastCorrectMathPosition = lastPipe.GetCorrectMathPosition();
                bool inSpace = false;

                // Steps one unit right per pass until the line from the last pipe's answer rises
                // at most 35 degrees or falls at most 25. The angle shrinks toward zero as the x
                // gap grows, so the loop ends. Example: last answer at (0,0), this one at (1,2):
                // passes give 63.4, 45 and 33.7 degrees, and the third accepts.
                do
                {
                    var angle = GetAngle(lastCorrectMathPosition, nextCurrentMathPosition);

                    //going up
                    if (lastCorrectMathPosition.y <= nextCurrentMathPosition.y && Mathf.Abs(angle) <= 35)
                    {
                        inSpace = true;
                    }
                    //going down
                    else if (lastCorrectMathPosition.y > nextCurrentMathPosition.y && Mathf.Abs(angle) <= 25)
                    {
                        inSpace = true;
                    }

                    // This step also runs on the pass that accepts, so in the example above the
                    // pipe ends 3 units right with its answer at x 4.
                    pos.x++;
                    // The answer steps with the pipe; its y stays as measured at the first position.
                    nextCurrentMathPosition = new Vector2(nextCurrentMathPosition.x + 1, nextCurrentMathPosition.y);
                } while (!inSpace);
                
                transform.position = new Vector2(pos.x, pos.y);
            }

            // Activating last lets OnEnable capture the final x as the start for Update.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Angle in degrees of the line from v1 to v2, between -180 and 180; 0 means v2 is level
        /// and to the right, positive means higher.
        /// </summary>
        private static float GetAngle(Vector2 v1, Vector2 v2)
        {
            return Mathf.Atan2(v2.y - v1.y, v2.x - v1.x) * 180.0f / Mathf.PI;
        }

        /// <summary>
        /// Settings come from pipe but the slots walked are this pipe's Maths; ShowPipe passes
        /// this, so both are the same pipe.
        /// </summary>
        public void GenerateMathTasksForPipe(Pipe pipe, bool prepare = true)
        {
            // One of the level's task modes, picked uniformly.
            var taskMode = GameController.CurrentLevel.TaskModes[Random.Range(0, GameController.CurrentLevel.TaskModes.Count)];
            var taskType = pipe.GetRandomTaskType(taskMode);

            var tasks = GenericSingletonClass<MathTasksController>.Instance.GenerateTasks(taskType, taskMode, pipe.TasksAmount, pipe.MaxTaskLength);
            // First throws if no generated task is marked correct.
            var correctTask = tasks.First(t => t.IsCorrectTask);
            var wrongTasks = tasks.Where(t => !t.IsCorrectTask).ToList();

            // Exclusive upper bound: with TasksAmount 3 the slot is 0, 1 or 2.
            var randomPos = UnityEngine.Random.Range(0, pipe.TasksAmount);

            int wrongTaskCounter = 0;
            int posCounter = 0;
            // Example: three slots and randomPos 1 give wrong task 0, the correct task, then wrong
            // task 1. Every other slot takes the next wrong task, so at least Maths.Count - 1
            // wrong tasks are needed or the index goes out of range.
            foreach (var item in Maths)
            {
                if (randomPos == posCounter)
                {
                    item.SetTask(correctTask);
                }
                else
                {
                    item.SetTask(wrongTasks[wrongTaskCounter]);
                    wrongTaskCounter++;
                }

                posCounter++;
            }
        }

        /// <summary>
        /// Returns the world position of the first slot whose task is correct; every slot's Task is
        /// read, so tasks must already be set.
        /// </summary>
        public Vector2 GetCorrectMathPosition()
        {
            var pos = new Vector2();
            foreach (var item in Maths)
            {
                if (item.Task.IsCorrectTask)
                {
                    return item.transform.position;
                }
            }

            return pos;
        }

        /// <summary>
        /// Narrows the level's task types to those this pipe allows for the mode, keeping the
        /// level's order; any other mode uses the level's list as it is.
        /// </summary>
        public MathTask.TaskType GetRandomTaskType(MathTask.TaskMode taskMode)
        {
            var possibleTaskTypes = GameController.CurrentLevel.TaskTypes;
            if (taskMode == MathTask.TaskMode.PipeIsTask)
            {
                possibleTaskTypes = GameController.CurrentLevel.TaskTypes.Where(t => PossibleTaskTypes.Any(t2 => t2 == t)).ToList();
            }
            else if (taskMode == MathTask.TaskMode.ButtonIsTask)
            {
                possibleTaskTypes = GameController.CurrentLevel.TaskTypes.Where(t => PossibleResultTaskTypes.Any(t2 => t2 == t)).ToList();
            }


            TaskTypeRandomizer randomizer;
            // The randomizer is built from the filtered list of this pipe type and mode, and then
            // reused for them.
            Randomizers.TryGetValue((PipeType, taskMode), out randomizer);
            if (randomizer == null)
            {
                randomizer = new TaskTypeRandomizer(possibleTaskTypes);
                Randomizers.Add((PipeType, taskMode), randomizer);
            }

            var result = (MathTask.TaskType)randomizer.GetRandom();
            _lastType = result;
            return result;
        }

        /// <summary>
        /// Runs on each activation, so the scroll restarts from wherever the pipe was placed.
        /// </summary>
        void OnEnable()
        {
            _StartPosition = transform.position.x;
        }

        /// <summary>
        /// Example: base 2 plus a level speed of 1 over 0.02 s moves the pipe 0.06 units left; y is
        /// left as it is.
        /// </summary>
        void Update()
        {
            // While paused _StartPosition is untouched, so the pipe resumes where it stopped.
            if (GameController.IsGamePaused()) return;

            _StartPosition -= Time.smoothDeltaTime * (_Speed + GameController.CurrentLevel.GetSpeed());
            transform.position = new Vector2(_StartPosition, transform.position.y);
        }

        /// <summary>
        /// Called by PipeController.SavePositions for each active pipe.
        /// </summary>
        public void SavePos()
        {
            _SavedPosition = transform.position;
        }

        /// <summary>
        /// Sets both the tracked x and the transform, since Update would overwrite a change made to
        /// the transform alone on the next frame; y keeps its current value.
        /// </summary>
        public void ResetToSavedPos(float tolerance)
        {
            _StartPosition = _SavedPosition.x + tolerance;
            transform.position = new Vector2(_StartPosition, transform.position.y);
        }
    }
}
