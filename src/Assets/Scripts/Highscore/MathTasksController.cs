/*
 * Keeps a queue of generated task batches and turns each batch into button tasks. GenerateTasks
 * builds a pipe batch with a generator chosen by task type and given the current level's world and
 * difficulty; the caller hands that batch to Enqueue. Dequeue takes batches in queue order and
 * reads type, mode and operator count from each batch's first task. It then asks a new generator
 * of the same type for the button tasks and keeps the batch for GetCurrentTasks. Awake must run
 * before Enqueue or Dequeue, since it creates the queue.
 */
namespace Assets.Scripts.Highscore {
    using System.Collections.Generic;
    using Assets.Scripts.Highscore.MathTasks;
    using Main;
    using UnityEngine;
    using System.Linq;

    public class MathTasksController : GenericSingletonClass<MathTasksController> {

        /// <summary>
        /// Each entry is one pipe batch, in the order Enqueue received them; the queue is null
        /// until Awake runs.
        /// </summary>
        public Queue<List<MathTask>> TaskQueue;

        /// <summary>
        /// The batch taken by the last Dequeue. It is null until the first Dequeue finds a batch
        /// and stays unchanged when the queue is empty.
        /// </summary>
        private List<MathTask> _CurrentTasks;
        #region Generate Tasks For Pipe

        /// <summary>
        /// Each call builds a new generator for the given type, and a type not listed returns an
        /// empty list. The amount and length go straight to the generator, with the two exceptions
        /// below.
        /// </summary>
        public List<MathTask> GenerateTasks(MathTask.TaskType type, MathTask.TaskMode mode, int mathTaskAmount, int mathTaskLength) {
            var mathTasks = new List<MathTask>();
            switch (type) {
                case MathTask.TaskType.Normal:
                    var mathTaskNormal = new MathTaskTypeNormal(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskNormal.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                case MathTask.TaskType.SameResult:
                    var mathTaskSameResult = new MathTaskTypeSameResult(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskSameResult.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                case MathTask.TaskType.Greatest:
                    var mathTaskGreatest = new MathTaskTypeGreatest(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskGreatest.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                case MathTask.TaskType.Smallest:
                    var mathTaskSmallest = new MathTaskTypeSmallest(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskSmallest.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                case MathTask.TaskType.Operator:
                    var mathTaskOperator = new MathTaskTypeOperator(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskOperator.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                case MathTask.TaskType.Questionmark:
                    var mathTaskQuestionmark = new MathTaskTypeQuestionmark(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskQuestionmark.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                // CorrectOrWrong always asks for one task, whatever mathTaskAmount says.
                case MathTask.TaskType.CorrectOrWrong:
                    var mathTaskCorrectOrWrong = new MathTaskTypeCorrectOrWrong(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskCorrectOrWrong.GenerateMathTasksForPipe(1, mathTaskLength);
                    break;
                case MathTask.TaskType.LastResult:
                    var mathTaskLastResult = new MathTaskTypeLastResult(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = mathTaskLastResult.GenerateMathTasksForPipe(mathTaskAmount, mathTaskLength);
                    break;
                // The Run generator takes only the amount; mathTaskLength is not passed.
                case MathTask.TaskType.Run:
                    var taskTypeRun = new MathTaskTypeRun(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                    mathTasks = taskTypeRun.GenerateMathTasksForPipe(mathTaskAmount);
                    break;
            }
            return mathTasks;
        }
        #endregion

        #region Genereate Tasks For Buttons

        /// <summary>
        /// This methods get a math task from the queue and generates mathtasks for the buttons.
        /// </summary>
        /// <returns></returns>
        public List<MathTask> Dequeue() {
            var buttonTasks = new List<MathTask>();

            // With an empty queue nothing changes and an empty list is returned.
            if (TaskQueue.Count > 0) {
                _CurrentTasks = TaskQueue.Dequeue();

                // The batch's first task stands for the whole batch: its type picks the generator,
                // and its operator count becomes the length passed to it.
                var task = _CurrentTasks.FirstOrDefault();
                var type = task.MathTaskType;
                var mode = task.MathTaskMode;
                var operatorsAmount = task.Operators.Count;

                switch (type) {
                    case MathTask.TaskType.Normal:
                        var mathTaskNormal = new MathTaskTypeNormal(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        // Each generator also gets the whole batch, from which it can take the
                        // correct task and the tasks to avoid, as the same-result and smallest
                        // types do.
                        buttonTasks = mathTaskNormal.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.SameResult:
                        var mathTaskSameResult = new MathTaskTypeSameResult(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskSameResult.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.Greatest:
                        var mathTaskGreatest = new MathTaskTypeGreatest(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskGreatest.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.Smallest:
                        var mathTaskSmallest = new MathTaskTypeSmallest(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskSmallest.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.Operator:
                        var mathTaskOperator = new MathTaskTypeOperator(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskOperator.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.Questionmark:
                        var mathTaskQuestionmark = new MathTaskTypeQuestionmark(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskQuestionmark.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.CorrectOrWrong:
                        var mathTaskCorrectOrWrong = new MathTaskTypeCorrectOrWrong(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskCorrectOrWrong.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.LastResult:
                        var mathTaskLastResult = new MathTaskTypeLastResult(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = mathTaskLastResult.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                    case MathTask.TaskType.Run:
                        var taskTypeRun = new MathTaskTypeRun(mode, GameController.CurrentLevel.World, GameController.CurrentLevel.Difficult);
                        buttonTasks = taskTypeRun.GenerateMathTasksForButton(operatorsAmount, _CurrentTasks);
                        break;
                }
            }

            // Holds what the chosen generator returned, for example three tasks with the correct
            // one first for the same-result type, or one task for smallest.
            return buttonTasks;
        }

        /// <summary>
        /// Adds a pipe batch at the back; Dequeue takes batches from the front.
        /// </summary>
        public void Enqueue(List<MathTask> tasks) {
            TaskQueue.Enqueue(tasks);
        }

        /// <summary>
        /// The list returned is the stored batch itself, so changes made through it show in later
        /// calls.
        /// </summary>
        public List<MathTask> GetCurrentTasks() {
            return _CurrentTasks;
        }
        #endregion

        /// <summary>
        /// Creates the empty queue that Enqueue and Dequeue depend on.
        /// </summary>
        public void Awake() {
            TaskQueue = new Queue<List<MathTask>>();
        }

    }
}
