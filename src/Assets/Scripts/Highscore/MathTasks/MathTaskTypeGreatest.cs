/*
 * Builds pipe tasks with pairwise different results and marks the one with the highest result as
 * correct. The button side returns only that task, which matches the single button that
 * CalculateNeededButtons reports.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.World;

namespace Assets.Scripts.Highscore.MathTasks {
    public class MathTaskTypeGreatest : MathTaskType {
        public MathTaskTypeGreatest(MathTask.TaskMode mode, LevelController.TypeOfWorld world,
            LevelController.DifficultLevel difficult) : base(mode, world, difficult) {
            TaskType = MathTask.TaskType.Greatest;
        }

        public int CalculateNeededButtons() {
            return 1;
        }

        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength) {
            List<MathTask> tasks = new List<MathTask>();
            // Passing the growing list as the ignore list makes each result new, so the maximum is
            // unique. mathTaskAmount must be at least 1, or firstCorrect is null.
            for (int i = 0; i < mathTaskAmount; i++) {
                MathTask task = GenerateTask(maxTaskLength, tasks);
                task = GenerateResult(task);
                tasks.Add(task);
            }

            MathTask firstCorrect = tasks.OrderByDescending(t => t.Result).FirstOrDefault();

            firstCorrect.IsCorrectTask = true;

            return tasks;
        }

        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength,
            List<MathTask> ignoreMathTasks) {
            List<MathTask> tasks = new List<MathTask>();

            MathTask firstCorrect = ignoreMathTasks.First(t => t.IsCorrectTask);
            tasks.Add(firstCorrect);
            return tasks;
        }

        /// <summary>
        /// Uses the same one-token-per-line layout as the correct-or-wrong type, with "&gt;" as the
        /// label and no result line.
        /// </summary>
        private MathTask GenerateResult(MathTask task) {
            bool withPlus = false;
            for (int i = 0; i < task.Numbers.Count; i++) {
                if (task.Operators.Count > i) {
                    task.TaskString += task.Operators[i] + "\n";
                }

                if (task.Numbers.Count > i) {
                    task.TaskString += task.Numbers[i] + "\n";
                }
            }

            task.ResultString = ">";

            if (task.TaskString[0] == '+' && !withPlus) {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            return task;
        }
    }
}
