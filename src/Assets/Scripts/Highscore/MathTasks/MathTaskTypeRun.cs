/*
 * Generates a times-table drill that works through one denominator at a time, using static state
 * shared by every instance. Each pipe call builds one task, either "d * m" or "(m*d) / d", from
 * the current denominator and multiplier, then advances the multiplier. Once the multiplier passes
 * MaxMultiplicator, a new denominator is drawn from the remaining pool, and the pool is refilled
 * when empty. The rest of the pipe holds random wrong numbers near the correct result, and the
 * buttons show only the correct task. The constructor sets up this state only while Denomminator
 * is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.World.LevelController;
using static Assets.Scripts.Highscore.MathTasks.MathTask;

namespace Assets.Scripts.Highscore.MathTasks
{
    public class MathTaskTypeRun : MathTaskType
    {
        /// <summary>
        /// This stays null until the first instance is built; afterwards it holds the denominator
        /// in use.
        /// </summary>
        public static int? Denomminator = null;
        /// <summary>
        /// This is the pool of denominators not yet used; each draw removes one.
        /// </summary>
        public static List<int> Denomminators = null;
        public static int MaxMultiplicator;
        public static int MinMultiplicator;
        public static int CurrentMultiplicator;


        public MathTaskTypeRun(TaskMode mode, TypeOfWorld world, DifficultLevel difficult) : base(mode, world, difficult)
        {
            TaskType = TaskType.Run;

            if (Denomminator == null)
            {
                GenerateDenomminators();
                GetNextDenomminator();
            }
        }
        /// <summary>
        /// The loop starts at 0, skips 0 and 1, and stops before max, so a maximum of 10 gives
        /// denominators 2..9. MinMultiplicator is forced to 0 whatever the base reports.
        /// </summary>
        private void GenerateDenomminators()
        {         
            int min = 0;
            int max = 0;
            GetMinAndMaxForMultiplication(out min, out max, 0);
            MaxMultiplicator = max;
            MinMultiplicator = 0;

            Denomminators = new List<int>();
            for (int i = MinMultiplicator; i < MaxMultiplicator; i++)
            {
                if (i <= 1)
                {
                    continue;
                }
                Denomminators.Add(i);
            }
            CurrentMultiplicator = min;
        }

        /// <summary>
        /// The pool is refilled when empty, a random denominator is drawn and removed, and the
        /// multiplier is reset to MinMultiplicator, which is 0.
        /// </summary>
        private void GetNextDenomminator()
        {
            if (Denomminators.Count == 0)
            {
                GenerateDenomminators();
            }
            Denomminator = Denomminators[UnityEngine.Random.Range(0, Denomminators.Count)];
            Denomminators.Remove((int)Denomminator);
            CurrentMultiplicator = MinMultiplicator;
        }

        public int CalculateNeededButtons()
        {
            return 1;
        }

        /// <summary>
        /// The leading "+" is later removed by GenerateResult. For division the dividend is built
        /// as multiplier times denominator, so the quotient is whole. For example, d = 7 and m = 3
        /// give "7 * 3" = 21 or "21 / 7" = 3. Any other operator leaves Numbers empty, and Result
        /// is set only when CalculateResult returns a value.
        /// </summary>
        protected MathTask GenerateTask()
        {
            string Op = GenerateRandomOperator(false);

            MathTask task = new MathTask(TaskType, Mode);
            task.Operators.Add("+");
            task.Operators.Add(Op);

            switch (Op)
            {
                case "*":
                    task.Numbers.Add((int)Denomminator);
                    task.Numbers.Add(CurrentMultiplicator);
                    break;
                case "/":
                    task.Numbers.Add(CurrentMultiplicator * ((int)Denomminator));
                    task.Numbers.Add(((int)Denomminator));
                    break;
                default:
                    break;
            }

            string taskString = GenerateTaskString(task);
            int? result = CalculateResult(taskString);
            if (result != null)
            {
                task.Result = (int)result;
            }
            return task;
        }
        public List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount)
        {
            var result = new List<MathTask>();

            MathTask task = GenerateTask();
            task.IsCorrectTask = true;
            task = GenerateResult(task);
            // The multiplier advances after each task. After passing the maximum, the new
            // denominator resets it to 0 and the following increment makes it 1. So only the very
            // first denominator starts at multiplier 0; later ones start at 1.
            CurrentMultiplicator++;
            if (CurrentMultiplicator > MaxMultiplicator)
            {
                GetNextDenomminator();
                CurrentMultiplicator++;
            }



            result.Add(task);

            // These are mathTaskAmount - 1 dummies, each avoiding the correct result and every
            // earlier dummy.
            for (var i = 0; i < mathTaskAmount - 1; i++)
            {
               MathTask dummyTask = GenerateDummyResult(task.Result, result);
               result.Add(dummyTask);
            }

            return result;
        }

        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength, List<MathTask> mathTaks)
        {
            var resultList = new List<MathTask>();
            // neededButtons is 1, and only the correct task is returned.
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
        /// Operator and number lines alternate. withPlus is always false, so the leading "+\n" is
        /// removed.
        /// </summary>
        private MathTask GenerateResult(MathTask task)
        {
            var withPlus = false;
            for (var i = 0; i < task.Numbers.Count; i++)
            {
                if (task.Operators.Count > i)
                {
                    task.TaskString += task.Operators[i] + "\n";
                }
                if (task.Numbers.Count > i)
                {
                    task.TaskString += task.Numbers[i] + "\n";
                }
            }
            task.ResultString = task.Result.ToString();

            if (task.TaskString[0] == '+' && !withPlus)
            {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            return task;
        }

        /// <summary>
        /// The wrong number is drawn from [correct - 5*(level+1), correct + 5*(level+1)), with the
        /// lower end clamped to 0. The draw repeats until the value is not already in the list.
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

        /// <summary>
        /// maxTaskLength is ignored; the task shape is fixed by the current denominator and
        /// multiplier.
        /// </summary>
        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength)
        {
            return GenerateMathTasksForPipe(mathTaskAmount);
        }
    }
}
