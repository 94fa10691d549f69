/*
 * Generates ordinary exercises whose answer is the computed result. For the pipe, the first task
 * comes from GenerateCorrectTask and the rest from GenerateTask, each given the list built so far;
 * every task then gets its display and result strings. For the buttons, the correct task is joined
 * by two others. In PipeIsTask mode these are bare wrong numbers near the correct result; in other
 * modes they are further generated exercises. _Results records the wrong numbers of the current
 * button call so the second one can be placed relative to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.World.LevelController;
using static Assets.Scripts.Highscore.MathTasks.MathTask;

namespace Assets.Scripts.Highscore.MathTasks
{
    public class MathTaskTypeNormal : MathTaskType
    {
        /// <summary>
        /// GenerateMathTasksForButton resets this, and only its PipeIsTask branch fills it.
        /// GenerateWrongResultString reads it, so it must be set before that method runs.
        /// </summary>
        List<int> _Results;
        public MathTaskTypeNormal(TaskMode mode, TypeOfWorld world, DifficultLevel difficult) : base(mode, world, difficult)
        {
            TaskType = TaskType.Normal;
        }

        /// <summary>
        /// These are the correct task plus two alternatives.
        /// </summary>
        public int CalculateNeededButtons()
        {
            return 3;
        }

        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength)
        {
            var result = new List<MathTask>();

            for (var i = 0; i < mathTaskAmount; i++)
            {
                MathTask task = null;

                // Only the first entry is built as the correct task; later ones receive the
                // growing list.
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
            _Results = new List<int>();
            var result = new List<MathTask>();
            var neededButtons = CalculateNeededButtons();

            // LINQ First throws if no task in the list is flagged as correct.
            var correctTask = mathTaks.First(t => t.IsCorrectTask);
            result.Add(correctTask);
            
            for (var i = 0; i < neededButtons - 1; i++)
            {
                MathTask curTask = null;
                // PipeIsTask gets bare numeric wrong answers; other modes get complete alternative
                // exercises.
                if (Mode == TaskMode.PipeIsTask)
                {
                    curTask = GenerateDummyResult(correctTask.Result, mathTaks);
                    _Results.Add(curTask.Result);
                }
                else
                {
                    curTask = GenerateTask(maxTaskLength, mathTaks);

                    curTask = GenerateResult(curTask);
                }
                
                result.Add(curTask);
                // The new task is appended to the caller's list, so later iterations avoid its
                // result and the caller sees the list grow.
                mathTaks.Add(curTask);
            }

            return result;
        }

        protected MathTask GenerateDummyResult(int correctResult, List<MathTask> ignoreMathTasks)
        {
            var result = new MathTask(TaskType, Mode);
            result.ResultString = GenerateWrongResultString(correctResult, ignoreMathTasks);
            result.Result = int.Parse(result.ResultString);
            return result;
        }

        /// <summary>
        /// Operator and number lines alternate, and the result is stored as text.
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

            // withPlus is always false, so a leading "+\n" is always removed.
            if (task.TaskString[0] == '+' && !withPlus)
            {
                task.TaskString = task.TaskString.Remove(0, 2);
            }
            return task;
        }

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

            // Unity's integer Range excludes the upper bound, so this is a coin flip of 0 or 1: 0
            // means +10 and 1 means -10.
            int resultTempAdd = UnityEngine.Random.Range(0, 2);
            var resultMode = ResultType;
            
            do
            {
                // Under ResultMode.Ten the first distractor is exactly 10 away from the correct
                // result; for example, correct 23 gives 33 or 13.
                if (_Results.Count== 0 && resultMode == ResultMode.Ten)
                {
                    if (resultTempAdd == 0)
                    {
                        wrongResult = correctResult + 10;
                    }
                    else
                    {
                        wrongResult = correctResult - 10;
                    }
                }
                else if (_Results.Count == 1 && resultMode== ResultMode.WrongTen)
                {

                    var firstWrongResult = _Results[0];
                    if (resultTempAdd == 0)
                    {
                        wrongResult = firstWrongResult + 10;
                    }
                    else
                    {
                        wrongResult = firstWrongResult - 10;
                    }
                }
                else
                {
                    wrongResult = UnityEngine.Random.Range(lowerBorder, higherBorder);
                }
                // A negative patterned value is replaced by a random draw from the clamped range.
                if (wrongResult< 0)
                {
                    wrongResult = UnityEngine.Random.Range(lowerBorder, higherBorder);
                }
                // After one pass the mode falls back to Random, so every retry is a plain draw
                // from the range.
                resultMode = ResultMode.Random;
            }
            while (ignoreResults.Contains(wrongResult));

            return wrongResult.ToString();
        }
               
    }
}
