/*
 * Generates exercises with one number hidden, where the player must supply the missing number.
 * GenerateResult picks a random position among the numbers, shows "?" there, and appends "=" and
 * the full result. It then overwrites Result with the hidden number, so all answer checks and
 * distractors work with that number. The pipe and button flow is the same as for operators: the
 * first pipe task is the correct one, and the buttons add either bare wrong numbers or further
 * generated exercises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.World.LevelController;
using static Assets.Scripts.Highscore.MathTasks.MathTask;

namespace Assets.Scripts.Highscore.MathTasks
{
    public class MathTaskTypeQuestionmark : MathTaskType
    {
        public MathTaskTypeQuestionmark(TaskMode mode, TypeOfWorld world, DifficultLevel difficult) : base(mode, world, difficult)
        {
            TaskType = TaskType.Questionmark;
        }

        public int CalculateNeededButtons()
        {
            return 3;
        }

        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength)
        {
            var result = new List<MathTask>();
            // The task length is reduced by one before any task is built.
            maxTaskLength--;
            for (var i = 0; i < mathTaskAmount; i++)
            {
                MathTask task = null;

                if (i == 0)
                {
                    task = GenerateCorrectTask(maxTaskLength, result);
                }
                else
                {
                    task = GenerateTask(maxTaskLength, result);
                }
                task = GenerateResult(task);

                result.Add(task);
            }
            return result;
        }

        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength, List<MathTask> mathTaks)
        {
            var result = new List<MathTask>();
            var neededButtons = CalculateNeededButtons();
            var correctTask = mathTaks.First(t => t.IsCorrectTask);
            result.Add(correctTask);
            for (var i = 0; i < neededButtons - 1; i++)
            {
                MathTask curTask = null;
                if (Mode == TaskMode.PipeIsTask)
                {
                    // At this point correctTask.Result already holds the hidden number, so the
                    // wrong answers cluster around the missing number, not the sum.
                    curTask = this.GenerateDummyResult(correctTask.Result, result);
                }
                else
                {
                    curTask = this.GenerateTask(maxTaskLength, result);
                    // GenerateResult changes the task in place, so its return value is not needed.
                    this.GenerateResult(curTask);
                }
                result.Add(curTask);
            }

            return result;
        }
        protected MathTask GenerateDummyResult(int correctResult, List<MathTask> ignoreMathTasks)
        {
            var result = new MathTask(TaskType, Mode);
            result.MathTaskType = TaskType.Questionmark;
            result.ResultString = GenerateWrongResultString(correctResult, ignoreMathTasks);
            result.Result = int.Parse(result.ResultString);
            return result;
        }

        private MathTask GenerateResult(MathTask task)
        {
            var withPlus = false;
            string numbersBeginning = string.Empty;
            // Any position, including the first, can be hidden; the upper bound is exclusive.
            var hiddenIndex = UnityEngine.Random.Range(0, task.Numbers.Count);
            var questionMarkResult = 0;
            for (var i = 0; i < task.Numbers.Count; i++)
            {
                if (task.Operators.Count > i)
                {
                    numbersBeginning += task.Operators[i] + "\n";
                }
                if (task.Numbers.Count > i)
                {
                    if (hiddenIndex == i)
                    {
                        numbersBeginning += "?" + "\n";
                        questionMarkResult = task.Numbers[i];
                        task.ResultString = task.Numbers[i].ToString();
                    }
                    else
                    {
                        numbersBeginning += task.Numbers[i] + "\n";
                    }
                }
            }
            // The full result is written into the string before the next line replaces Result, so
            // this order matters. For example, with numbers [4, 7] and operators ["+", "+"],
            // hiding index 1 gives "4\n+\n?\n=\n11\n" after stripping, and Result becomes 7.
            task.TaskString = numbersBeginning + "=\n" + task.Result + "\n";
            task.Result = questionMarkResult;
 

            // withPlus is always false, so a leading "+\n" is removed.
            if (task.TaskString[0] == '+' && !withPlus)
            {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            return task;
        }

        /// <summary>
        /// The wrong number is drawn from [correct - 5*(level+1), correct + 5*(level+1)), with the
        /// lower end clamped to 0. For example, level value 0 with a hidden 3 gives 0..7. The draw
        /// repeats until the value is not already in the list.
        /// </summary>
        private string GenerateWrongResultString(int correctResult, List<MathTask> ignoreMathTasks)
        {
            var ignoreResults = ignoreMathTasks.Select(ignoreTask => ignoreTask.Result).ToList();
            var wrongResult = 0;

            var maxDifferntFromCorrected = 5 * ((int)DifficultLevel + 1);

            var lowerBorder = 0;
            var higherBorder = 0;

            higherBorder = correctResult + maxDifferntFromCorrected;
            lowerBorder = correctResult - maxDifferntFromCorrected;
            if (lowerBorder < 0)
            {
                lowerBorder = 0;
            }
            do
            {
                wrongResult = UnityEngine.Random.Range(lowerBorder, higherBorder);
            }
            while (ignoreResults.Contains(wrongResult));

            return wrongResult.ToString();
        }
    }
}
