/*
 * Generates exercises in which the player supplies a hidden operator, or sometimes the hidden "=".
 * GenerateResult replaces one operator with "?" and stores the hidden symbol in ResultString. The
 * pipe keeps only tasks that no other symbol solves, and Solves checks this by evaluating both
 * sides with NCalc. The buttons hold the correct task plus up to two more, either bare wrong
 * symbols or further generated exercises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.World.LevelController;
using static Assets.Scripts.Highscore.MathTasks.MathTask;

namespace Assets.Scripts.Highscore.MathTasks
{
    public class MathTaskTypeOperator : MathTaskType
    {
        public MathTaskTypeOperator(TaskMode mode, TypeOfWorld world, DifficultLevel difficult) : base(mode, world, difficult)
        {
            TaskType = TaskType.Operator;
        }

        public int CalculateNeededButtons()
        {
            // There is one button per possible operator plus one for "=", capped at 3; for
            // example, four operators give 3 buttons and one operator gives 2.
            var neededButtons = PossibleOperators.Count + 1;
            if (neededButtons > 3)
            {
                neededButtons = 3;
            }
            return neededButtons;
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
                // The type is set before GenerateResult builds the strings.
                task.MathTaskType = TaskType.Operator;
                task = GenerateResult(task);
                // A task that another operator also makes true is drawn again.
                if (PossibleOperators.Concat(new[] { "=" }).Any(op => op != task.ResultString && Solves(task, op)))
                {
                    i--;
                    continue;
                }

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
                    // Passing result means each wrong symbol avoids the correct one and every
                    // earlier distractor.
                    curTask = this.GenerateDummyResult(correctTask.Result, result);
                }
                else
                {
                    curTask = this.GenerateTask(maxTaskLength, result);
                    // GenerateResult changes the task in place and returns the same object, so its
                    // return value is not needed.
                    this.GenerateResult(curTask);
                }
                result.Add(curTask);
            }

            return result;
        }
        /// <summary>
        /// Only ResultString carries the answer here; Result is left unset, because the answer is a
        /// symbol.
        /// </summary>
        protected MathTask GenerateDummyResult(int correctResult, List<MathTask> ignoreMathTasks)
        {
            var resultTask = new MathTask(TaskType, Mode)
            {
                ResultString = GenerateWrongResultString(ignoreMathTasks),
                MathTaskType = TaskType.Operator
            };
            return resultTask;
        }

        private MathTask GenerateResult(MathTask task)
        {
            var withPlus = false;
            string numbersBeginning = string.Empty;
            var rnd = UnityEngine.Random.Range(1, 10);

            // rnd runs from 1 to 9. For 2..9 a random operator at index 1 or above is hidden, and
            // index 0 is never hidden. For 1 the index equals Operators.Count, which matches no
            // operator, so the "=" is hidden instead. For example, Operators ["+", "*", "-"] gives
            // 1 or 2, or 3 for "=".
            var hiddenIndex = rnd > 1 ? UnityEngine.Random.Range(1, task.Operators.Count) : task.Operators.Count;

            for (var i = 0; i < task.Numbers.Count; i++)
            {
                if (task.Operators.Count > i)
                {
                    if (hiddenIndex == i)
                    {
                        numbersBeginning += "?" + "\n";
                        task.ResultString = task.Operators[i];
                    }
                    else
                    {
                        numbersBeginning += task.Operators[i] + "\n";
                    }
                }
                if (task.Numbers.Count > i)
                {
                    numbersBeginning += task.Numbers[i] + "\n";
                }
            }
            if (hiddenIndex == task.Operators.Count)
            {
                // The "?" takes the place of "=", giving for example "3\n*\n4\n?\n12\n" once the
                // leading "+\n" is removed.
                task.TaskString = numbersBeginning + "?\n" + task.Result + "\n";
                task.ResultString = "=";
            }
            else
            {
                task.TaskString = numbersBeginning + "=\n" + task.Result + "\n";
            }

            // withPlus is always false, so a leading "+\n" is removed.
            if (task.TaskString[0] == '+' && !withPlus)
            {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            return task;
        }

        /// <summary>
        /// Newlines become spaces, the "?" becomes the candidate symbol, and the text is split on
        /// "=". Solves is true only when there are exactly two sides and NCalc evaluates them to
        /// equal doubles. For example, "3 * 4 = 12" holds, while "3 - 4 = 12" does not.
        /// </summary>
        private static bool Solves(MathTask task, string op)
        {
            var sides = task.TaskString.Replace("\n", " ").Replace("?", op).Split('=');
            return sides.Length == 2 && Convert.ToDouble(new NCalc.Expression(sides[0]).Evaluate()) == Convert.ToDouble(new NCalc.Expression(sides[1]).Evaluate());
        }

        /// <summary>
        /// The candidates are the possible operators plus "=", minus every ResultString already
        /// used; "=" is dropped while another candidate remains. For example, with possible ["+",
        /// "-"] and "+" already used, the candidates are ["-", "="], and "-" is returned.
        /// </summary>
        private string GenerateWrongResultString(List<MathTask> ignoreMathTasks)
        {
            var ignoreResults = new List<string>();
            foreach (var ignoreTask in ignoreMathTasks)
            {
                ignoreResults.Add(ignoreTask.ResultString);
            }
            ignoreResults = ignoreResults.Distinct().ToList();
            var possibleOperators = new List<string>(PossibleOperators);
            possibleOperators.Add("=");
 
            foreach (var curIgnore in ignoreResults)
            {
                possibleOperators.Remove(curIgnore);
            }
            if (possibleOperators.Count > 1 && possibleOperators.Contains("="))
            {
                possibleOperators.Remove("=");
            }
            var rndOp = UnityEngine.Random.Range(0, possibleOperators.Count);
            return possibleOperators[rndOp];
        }
    }
}
