/*
 * Builds chained exercises in which each new correct task continues from the previous correct
 * result, which is kept in the static CurrentResult. GenerateMathTasksForPipe asks the base
 * GenerateTask for one task seeded with CurrentResult and turns it into display strings with
 * GenerateResult. It then stores the new result and fills the rest of the pipe with random wrong
 * numbers near it. GenMathTask builds the numbers one operator group at a time, carrying each
 * group's value into the next. The static First flag lets only the first task of the process show
 * its leading number; later tasks show a localized label there instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.World.LevelController;
using static Assets.Scripts.Highscore.MathTasks.MathTask;

namespace Assets.Scripts.Highscore.MathTasks
{
    public class MathTaskTypeLastResult : MathTaskType
    {
        /// <summary>
        /// Static, so every instance shares it; it holds the correct result of the last pipe and is
        /// the starting value for the next one, beginning at 1.
        /// </summary>
        public static int CurrentResult = 1;
        /// <summary>
        /// Static and shared; it stays true until GenerateResult writes a real leading number for
        /// the first time.
        /// </summary>
        public static bool First = true;
        public MathTaskTypeLastResult(TaskMode mode, TypeOfWorld world, DifficultLevel difficult) : base(mode, world, difficult)
        {
            TaskType = TaskType.LastResult;
        }

        /// <summary>
        /// Only the correct task is offered as a button.
        /// </summary>
        public int CalculateNeededButtons()
        {
            return 1;
        }
        /// <summary>
        /// Only the first operator of each group decides how that group is built; startResult
        /// carries the running value from one group to the next.
        /// </summary>
        protected override MathTask GenMathTask(List<List<string>> preparedOperators, int? startResult)
        {
            var result = new MathTask(TaskType, Mode);
            var first = true;
            foreach (var operatorGroup in preparedOperators)
            {
                var op = operatorGroup.FirstOrDefault();
                var curNumbers = new List<int>();
                // When startResult is null, the lifted comparisons are false, so no operator is
                // swapped. When the running value is 1 or less, subtraction becomes addition and
                // division becomes multiplication.
                if (startResult != null && startResult <= 1 && op == "-")
                {
                    op = "+";
                }
                if (startResult != null && startResult <= 1 && op == "/")
                {
                    op = "*";
                }
                else if (op=="*")
                {
                    int min = 0;
                    int max = 0;
                    GetMinAndMaxForMultiplication(out min, out max, 0);
                    if (startResult > max)
                    {
                        op = "/";
                    }

                }

                switch (op)
                {
                    case "+":
                        curNumbers = GenAddition(operatorGroup.Count, startResult);
                        if (first)
                        {
                            // In the first group the first addend is overwritten with the start
                            // value, so the task visibly continues from it; the cast requires
                            // startResult to have a value here.
                            curNumbers[0] = (int)startResult;
                        }

                        // This is a left fold over the group's numbers: [12, 5, 3] gives 20, and
                        // that becomes the start value of the next group.
                        startResult = curNumbers.Aggregate((a, b) => a + b);
                        break;

                    case "-":
                        curNumbers = GenSubtraction(operatorGroup.Count, startResult);
                        if (first)
                        {
                            // The first entry equal to 0 is taken as the slot for the start value.
                            // The same lookup is used for "*" and "/".
                            curNumbers[curNumbers.FindIndex(ind => ind.Equals(0))] = (int)startResult;
                        }

                        // This is a left fold, so [20, 5, 3] gives 20 - 5 - 3 = 12.
                        startResult = curNumbers.Aggregate((a, b) => a - b);
                        break;

                    case "*":
                        curNumbers = GenMultiplication(operatorGroup.Count, startResult);

                        if (first)
                        {
                            curNumbers[curNumbers.FindIndex(ind => ind.Equals(0))] = (int)startResult;
                        }

                        startResult = curNumbers.Aggregate((a, b) => a * b);

                        break;
                    case "/":
                        curNumbers = GenDivision(operatorGroup.Count, startResult);
                        if (first)
                        {
                            curNumbers[curNumbers.FindIndex(ind => ind.Equals(0))] = (int)startResult;
                        }

                        // This is integer division folded from the left: [24, 3, 2] gives 24 / 3 /
                        // 2 = 4, and any remainder is dropped.
                        startResult = curNumbers.Aggregate((a, b) => a / b);
                        break;
                    default:
                        break;
                }
                result.Numbers.AddRange(curNumbers);

                // One copy of the operator is added per number, so Operators and Numbers stay the
                // same length.
                result.Operators.AddRange(Enumerable.Range(1, curNumbers.Count).Select(i => op));

                first = false;
            }

            return result;
        }
        /// <summary>
        /// ignoreList serves both as the returned pipe and as the set of results that dummies must
        /// avoid, so each new dummy differs from the correct result and from every earlier dummy.
        /// </summary>
        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength)
        {
            var ignoreList = new List<MathTask>();
            var task = GenerateTask(maxTaskLength, ignoreList, CurrentResult);
            task.IsCorrectTask = true;
            task = GenerateResult(task);
            // The stored result becomes the start of the next call, which chains the pipes
            // together.
            CurrentResult = task.Result;
            ignoreList.Add(task);

            // This adds mathTaskAmount - 1 dummies; with an amount of 0 or 1 the pipe holds only
            // the correct task.
            for (var i = 0; i < mathTaskAmount - 1; i++)
            {
                var dummyTask = GenerateDummyResult(task.Result, ignoreList);
                ignoreList.Add(dummyTask);
            }

            return ignoreList;
        }

        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength, List<MathTask> mathTaks)
        {
            var resultList = new List<MathTask>();
            var neededButtons = CalculateNeededButtons();

            var correctTask = mathTaks.First(t => t.IsCorrectTask);
            resultList.Add(correctTask);
            return resultList;
        }
        protected MathTask GenerateDummyResult(int correctResult, List<MathTask> ignoreMathTasks)
        {
            var result = new MathTask(TaskType, Mode);
            result.ResultString = GenerateWrongResultString(correctResult, ignoreMathTasks);
            result.Result = int.Parse(result.ResultString);
            return result;
        }

        /// <summary>
        /// Operator and number lines alternate, each ended by "\n". TaskString is what the player
        /// sees, while TaskStringOriginal always keeps every number.
        /// </summary>
        private MathTask GenerateResult(MathTask task)
        {
            var withPlus = false;
            for (var i = 0; i < task.Numbers.Count; i++)
            {
                if (task.Operators.Count > i)
                {
                    task.TaskString += task.Operators[i] + "\n";
                    task.TaskStringOriginal += task.Operators[i] + "\n";
                }
                if (task.Numbers.Count > i)
                {
                    // This is an assignment, not an append, so any operator line already written
                    // is discarded and the localized label becomes the whole start of TaskString.
                    if (i == 0 && !First)
                    {
                        task.TaskString = GenericSingletonClass<Main.LanguageController>.Instance.GetLocalizedValue("t_last_result_short") +"\n";
                    }
                    else
                    {
                        First = false;
                        task.TaskString += task.Numbers[i] + "\n";
                    }
                    task.TaskStringOriginal += task.Numbers[i] + "\n";
                }
            }
            task.ResultString = task.Result.ToString();

            // withPlus is always false, so a leading "+\n" (two characters) is removed whenever
            // the string starts with '+'. A string that starts with the label is left alone.
            if (task.TaskString[0] == '+' && !withPlus)
            {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            if (task.TaskStringOriginal[0] == '+' && !withPlus)
            {
                task.TaskStringOriginal = task.TaskStringOriginal.Remove(0, 2);
            }
            return task;
        }

        /// <summary>
        /// The wrong number is drawn from [correct - 5*(level+1), correct + 5*(level+1)), with the
        /// lower end clamped to 0 and the upper end exclusive. For example, level value 1 with
        /// correct 12 gives 2..21. The draw repeats until the value is not already a result in the
        /// list.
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
