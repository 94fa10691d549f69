/*
 * Produces a single "correct or wrong" task. The pipe gets one task shown vertically, whose
 * displayed result is, at even odds, either its true result or a nearby false one, labelled with
 * the matching localized text. The buttons then offer both labels: the real task sits under the
 * label it carries and a dummy holding only a label sits under the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.World;
using Assets.Scripts.Main;

namespace Assets.Scripts.Highscore.MathTasks {
    public class MathTaskTypeCorrectOrWrong : MathTaskType {
        private string _correctText;
        private string _wrongText;

        public MathTaskTypeCorrectOrWrong(MathTask.TaskMode mode, LevelController.TypeOfWorld world,
            LevelController.DifficultLevel difficult) : base(mode, world, difficult) {
            TaskType = MathTask.TaskType.CorrectOrWrong;
            _correctText = LanguageController.Instance.GetLocalizedValue("t_correct");
            _wrongText = LanguageController.Instance.GetLocalizedValue("t_wrong");
        }

        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength) {
            List<MathTask> tasks = new List<MathTask>();
            // Builds the task with one operator fewer than requested. Passing the still-empty list
            // excludes no result.
            maxTaskLength--;
            MathTask task = GenerateTask(maxTaskLength, tasks);
            task.IsCorrectTask = true;
            task = GenerateResult(task);

            tasks.Add(task);
            return tasks;
        }

        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength,
            List<MathTask> mathTaks) {
            List<MathTask> tasks = new List<MathTask>();

            // mathTaks must contain a task marked IsCorrectTask; otherwise FirstOrDefault returns
            // null and reading ResultString throws. Both branches put the "correct" label first.
            MathTask correctTask = mathTaks.FirstOrDefault(task => task.IsCorrectTask);
            if (correctTask.ResultString == _correctText) {
                tasks.Add(correctTask);
                tasks.Add(GenerateDummyResult(_wrongText));
            } else {
                tasks.Add(GenerateDummyResult(_correctText));
                tasks.Add(correctTask);
            }

            return tasks;
        }

        protected MathTask GenerateDummyResult(string type) {
            return new MathTask(TaskType, Mode) {
                MathTaskType = MathTask.TaskType.CorrectOrWrong,
                MathTaskMode = Mode,
                ResultString = type
            };
        }

        /// <summary>
        /// Builds one token per line. For example, "+\n7\n-\n3\n" plus "=\n4\n" has its first two
        /// characters removed, giving "7\n-\n3\n=\n4\n". On the wrong branch task.Result itself is
        /// overwritten, so Result always matches what is displayed.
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

            int rand = UnityEngine.Random.Range(0, 2);

            if (rand == 1) {
                task.ResultString = _correctText;
            } else {
                task.ResultString = _wrongText;

                task.Result = GenerateWrongResult(task.Result,
                    new List<MathTask>() { task });
            }

            task.TaskString += "=\n" + task.Result + "\n";

            if (task.TaskString[0] == '+' && !withPlus) {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            return task;
        }

        /// <summary>
        /// The window is ±5 × (difficulty index + 1), clamped at 0, and its upper end is exclusive.
        /// Example: index 1 and correct result 4 give draws from 0..13, excluding 4.
        /// </summary>
        private int GenerateWrongResult(int correctResult, List<MathTask> ignoreMathTasks) {
            List<int> ignoreList = ignoreMathTasks.Select(ignoreTask => ignoreTask.Result).ToList();

            int wrongResult = 0;
            int multiplier = 5 * ((int)DifficultLevel + 1);
            int minResult = 0;
            int maxResult = 0;

            maxResult = correctResult + multiplier;
            minResult = correctResult - multiplier;

            if (minResult < 0)
                minResult = 0;

            do {
                wrongResult = UnityEngine.Random.Range(minResult, maxResult);
            } while (wrongResult == correctResult || ignoreList.Contains(wrongResult));
            return wrongResult;
        }
    }
}
