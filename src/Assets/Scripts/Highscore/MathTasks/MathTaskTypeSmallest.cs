/*
 * Builds "smallest" rounds. A batch of generated tasks gets operator-and-number text with "<" as
 * the result text, and the task with the lowest Result is marked correct. The button step later
 * returns just that correct task.
 */
namespace Assets.Scripts.Highscore.MathTasks {
    using System.Collections.Generic;
    using Assets.Scripts.World;
    using System.Linq;

    /// <summary>
    /// Generates all mathtasks for the smallest. 
    /// </summary>
    public class MathTaskTypeSmallest : MathTaskType {

        public MathTaskTypeSmallest(MathTask.TaskMode mode, LevelController.TypeOfWorld world, LevelController.DifficultLevel difficult) : base(mode, world, difficult) {
            TaskType = MathTask.TaskType.Smallest;
        }

        #region Generate Tasks

        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength) {
            var mathTasks = new List<MathTask>();
            for (var i = 0; i < mathTaskAmount; i++) {
                var task = GenerateTask(maxTaskLength, mathTasks);
                task = GenerateResult(task);
                mathTasks.Add(task);
            }

            // OrderBy is stable, so on a tie the earliest task in the list becomes the correct
            // one.
            var correctTask = mathTasks.OrderBy(t => t.Result).FirstOrDefault();
            correctTask.IsCorrectTask = true;
            return mathTasks;
        }

        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength, List<MathTask> ignoreMathTasks) {
            var mathTasks = new List<MathTask>();

            // Returns the pipe's own correct task object, so the button list has a single entry.
            var correctTask = ignoreMathTasks.First(t => t.IsCorrectTask);
            mathTasks.Add(correctTask);

            return mathTasks;
        }

        /// <summary>
        /// Uses the same text build as the other task types: operators and numbers alternate with
        /// newlines, and a leading "+\n" is cut off.
        /// </summary>
        private MathTask GenerateResult(MathTask task) {
            var withPlus = false;
            for (var i = 0; i < task.Numbers.Count; i++) {
                if (task.Operators.Count > i)
                    task.TaskString += task.Operators[i] + "\n";
                if (task.Numbers.Count > i)
                    task.TaskString += task.Numbers[i] + "\n";
            }
            task.ResultString = "<";
            if (task.TaskString[0] == '+' && !withPlus)
                task.TaskString = task.TaskString.Remove(0, 2);
            return task;
        }

        #endregion
    }
}
