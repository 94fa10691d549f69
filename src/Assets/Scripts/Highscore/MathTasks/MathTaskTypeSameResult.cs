/*
 * Builds "same result" rounds. The pipe batch starts with its correct task. The button step gives
 * that task a second, differently built expression with the same Result, plus two more generated
 * tasks that show their own text. Expressions are newline-separated operators and numbers, with a
 * leading "+\n" cut off. The world type picks the builder, and the sum builders grow a running
 * total until it equals Result.
 */
namespace Assets.Scripts.Highscore.MathTasks {
    using System.Collections.Generic;
    using Assets.Scripts.World;
    using System;
    using UnityEngine;
    using System.Linq;

    public class MathTaskTypeSameResult : MathTaskType {

        public MathTaskTypeSameResult(MathTask.TaskMode mode, LevelController.TypeOfWorld world, LevelController.DifficultLevel difficult) : base(mode, world, difficult) {
            TaskType = MathTask.TaskType.SameResult;
        }

        #region Generate Tasks

        /// <summary>
        /// Only index 0 comes from GenerateCorrectTask, so the correct task is always first. Each
        /// later task gets the list built so far passed to GenerateTask.
        /// </summary>
        public override List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength) {
            var mathTasks = new List<MathTask>();
            for (var i = 0; i < mathTaskAmount; i++) {
                MathTask task = null;
                if (i == 0) {
                    task = GenerateCorrectTask(maxTaskLength, mathTasks);
                }
                else {
                    task = GenerateTask(maxTaskLength, mathTasks);
                }
                // TaskString must be built before the mode check, since wrong tasks reuse it as
                // their pipe text.
                task = GenerateResult(task);
                // The pipe shows ResultString when the buttons carry the tasks.
                if (Mode == MathTask.TaskMode.ButtonIsTask)
                    task.ResultString = (task.IsCorrectTask ? SameResultGeneration(task) : task.TaskString).TrimEnd('\n').Replace('*', 'x').Replace('/', '÷');
                mathTasks.Add(task);
            }

            return mathTasks;
        }

        /// <summary>
        /// Returns three tasks, with the correct one first. The correct task is the same object
        /// found in ignoreMathTasks, so its new ResultString also shows in the pipe batch. The two
        /// others use its operator count as their length, get every task already present passed to
        /// GenerateTask, and show their own expression.
        /// </summary>
        public override List<MathTask> GenerateMathTasksForButton(int maxTaskLength, List<MathTask> ignoreMathTasks) {
            var mathTasks = new List<MathTask>();
            var tasksAmount = CalculateNeededButtons();

            // generate correct result
            var correctTask = ignoreMathTasks.First(t => t.IsCorrectTask);
            correctTask.ResultString = SameResultGeneration(correctTask);
            mathTasks.Add(correctTask);

            for (var i = 0; i < tasksAmount - 1; i++) {
                var task = GenerateTask(correctTask.Operators.Count, mathTasks.Concat(ignoreMathTasks).ToList());
                task = GenerateResult(task);
                task.ResultString = task.TaskString;
                mathTasks.Add(task);
            }
            return mathTasks;
        }

        /// <summary>
        /// Appends Operators[i] and Numbers[i] in turn to TaskString, each followed by a newline,
        /// then cuts a leading "+\n". For example, operators + and - with numbers 5 and 3 give
        /// "5\n-\n3\n". withPlus stays false, so any leading '+' is cut.
        /// </summary>
        private MathTask GenerateResult(MathTask task) {
            var withPlus = false;
            for (var i = 0; i < task.Numbers.Count; i++) {
                if (task.Operators.Count > i)
                    task.TaskString += task.Operators[i] + "\n";
                if (task.Numbers.Count > i)
                    task.TaskString += task.Numbers[i] + "\n";
            }
            
            if (task.TaskString[0] == '+' && !withPlus)
                task.TaskString = task.TaskString.Remove(0, 2);
            return task;
        }

        #endregion

        #region Same Result Logic

        /// <summary>
        /// Returns two mathtasks which have the same result
        /// </summary>
        private string SameResultGeneration(MathTask task) {
            var toReturn = string.Empty;
            if (task.IsCorrectTask) {
                switch (World) {
                    case LevelController.TypeOfWorld.Addition:
                        toReturn = SameResultGenerationAddition(task);
                        break;
                    case LevelController.TypeOfWorld.Subtraction:
                        toReturn = SameResultGenerationSubtraction(task);
                        break;
                    case LevelController.TypeOfWorld.AdditionSubtraction:
                        toReturn = SameResultGenerationAdditionSubtraction(task);
                        break;
                    case LevelController.TypeOfWorld.Division:
                        toReturn = SameResultGenerationDivision(task);
                        break;
                    case LevelController.TypeOfWorld.Multiplication:
                        toReturn = SameResultGenerationMultiplication(task);
                        break;
                    case LevelController.TypeOfWorld.MultiplicationDivision:
                        // Random.Range on ints excludes the top, so division and multiplication
                        // are equally likely. A Result above the multiplication maximum forces
                        // multiplication.
                        var rangeNumber = UnityEngine.Random.Range(0, 2);
                        var isMultidivisionDivision = rangeNumber == 0;

                        int minMulti, maxMulti;
                        GetMinAndMaxForMultiplication(out minMulti, out maxMulti, 0);
                        if(task.Result > maxMulti) {
                            isMultidivisionDivision = false;
                        }

                        if (isMultidivisionDivision) 
                            toReturn = SameResultGenerationDivision(task);
                        else
                            toReturn = SameResultGenerationMultiplication(task);
                        
                        break;
                    case LevelController.TypeOfWorld.AdditionSubtractionMultiplicationDivision:
                        var result = UnityEngine.Random.Range(1, 4);
                        switch (result) {
                            case 1:
                                toReturn = SameResultGenerationDivision(task);
                                break;
                            case 2:
                                toReturn = SameResultGenerationMultiplication(task);
                                break;
                            case 3:
                                toReturn = SameResultGenerationAdditionSubtraction(task);
                                break;
                        }
                        break;
                }
            }
            // Only the sum builders start with an operator line; division and multiplication text
            // starts with a number.
            if (toReturn[0] == '+')
                toReturn = toReturn.Remove(0, 2);
            return toReturn;
        }


        /// <summary>
        /// A term that would overshoot Result, or the term in the last slot, becomes exactly the
        /// rest, so at most Numbers.Count terms appear. With Result 10 and three slots: 4 comes
        /// first, then a drawn 8 would reach 12, so it becomes 6 and the loop stops at two terms.
        /// </summary>
        private string SameResultGenerationAddition(MathTask task) {
            var toReturn = string.Empty;

            var numbersAmount = task.Numbers.Count;
            var lastResult = 0;
            var index = 0;
            var number = 0;
            var randomOperator = string.Empty;
            do {
                randomOperator = GenerateRandomOperator(index == 0);
                number = GenerateRandomNumber(0, task.Result, task.Result);

                if ((lastResult + number) > task.Result || index == numbersAmount - 1)
                    number = (lastResult - task.Result) * -1;

                lastResult += number;

                toReturn += randomOperator + "\n";
                toReturn += number + "\n";

                index++;
            } while (lastResult != task.Result);

            return toReturn;
        }

        /// <summary>
        /// A positive Result opens with "+", "-" terms are negated, and a term that leaves the
        /// total at or above Result is kept as drawn. With Result 5: +12 comes first, then a drawn
        /// -9 would give 3, so it becomes -7, printed "-\n7\n", and the total is 5.
        /// </summary>
        private string SameResultGenerationSubtraction(MathTask task) {
            var toReturn = string.Empty;

            var numbersAmount = task.Numbers.Count;
            var lastResult = 0;
            var index = 0;
            var number = 0;
            var randomOperator = string.Empty;
            var isCorrectResultPositiv = task.Result > 0;
            do {
                randomOperator = GenerateRandomOperator(index == 0);
                if(index == 0 && isCorrectResultPositiv) {
                    randomOperator = "+";
                    number = GenerateRandomNumber(task.Result, null, task.Result);
                } else {
                    number = GenerateRandomNumber(null, null, task.Result);
                }
                if (randomOperator == "-")
                    number *= -1;

                // The closing term makes lastResult equal task.Result. Both branches give the same
                // value, task.Result - lastResult, and its sign picks the printed operator.
                if ((index != 0 && (lastResult + number) < task.Result) || index == numbersAmount - 1) {
                    if (isCorrectResultPositiv)
                        number = task.Result - lastResult;
                    else
                        number = task.Result + (lastResult * -1);
                    randomOperator = number < 0 ? "-" : "+";
                }

                lastResult += number;

                toReturn += randomOperator + "\n";
                toReturn += Math.Abs(number) + "\n";

                index++;
            } while (lastResult != task.Result);

            return toReturn;
        }

        /// <summary>
        /// The first term is "+", middle terms get a random sign, and the last slot adds the gap to
        /// Result with the matching sign. Each number is printed before it is negated. With Result
        /// 7 and three slots: +4, then -6 gives -2, so the last slot prints "+" and 9.
        /// </summary>
        private string SameResultGenerationAdditionSubtraction(MathTask task) {
            var toReturn = string.Empty;

            var numbersAmount = task.Numbers.Count;
            var lastResult = 0;
            var index = 0;
            var number = 0;
            var operators = new List<string> { "+", "-" };
            var randomOperator = string.Empty;
            do {
                if(index == numbersAmount - 1) {
                    if (lastResult > task.Result) {
                        randomOperator = "-";
                        number = lastResult - task.Result;
                    } else if(lastResult < task.Result) {
                        randomOperator = "+";
                        number = task.Result - lastResult;
                    }
                } else {
                    if(index == 0) {
                        randomOperator = "+";
                    } else {
                        var operatorIndex = UnityEngine.Random.Range(0, operators.Count);
                        randomOperator = operators[operatorIndex];
                    }

                    number = GenerateRandomNumber();
                }

                toReturn += randomOperator + "\n";
                toReturn += number + "\n";
                
                if (randomOperator == "-")
                    number *= -1;

                lastResult += number;
                index++;
            } while (lastResult != task.Result);

            return toReturn;
        }

        /// <summary>
        /// Prints a factor pair of Result as "a\n*\nb\n", with both factors capped by difficulty:
        /// 10 for Easy, Medium or any other level, 15 for Hard, and 20 for VeryHard.
        /// </summary>
        private string SameResultGenerationMultiplication(MathTask task) {
            string toReturn = string.Empty;
            int maxFactor = 10;
            switch (LevelDifficultLevel) {
                case LevelController.DifficultLevel.Easy:
                case LevelController.DifficultLevel.Medium:
                    maxFactor = 10;
                    break;
                case LevelController.DifficultLevel.Hard:
                    maxFactor = 15;
                    break;
                case LevelController.DifficultLevel.VeryHard:
                    maxFactor = 20;
                    break;
            }

            int key;
            // Keyed by the co-factor Result / divisor, which differs for each divisor, so Add
            // meets no duplicate. Result 12 with cap 10 gives {2:6, 3:4, 4:3, 6:2}. A Result of 0
            // or below has no divisors and ends as Result times 1.
            var multiplicators = new Dictionary<int, int>();
            var divisors = GetAllDivisiors(task.Result);
            foreach (var divisor in divisors) {
                key = task.Result / divisor;

                if (divisor > maxFactor || key > maxFactor) continue;
                multiplicators.Add(key, divisor);
            }
            // The pair equal to the task's first two numbers is removed in both orders, so 3 × 4
            // leaves {2:6, 6:2}. With no match the default pair has key 0, which removes nothing.
            if(multiplicators.Count > 2) {
                var pair = multiplicators.FirstOrDefault(f => {
                    return (f.Key == task.Numbers[0] && f.Value == task.Numbers[1]) || (f.Key == task.Numbers[1] && f.Value == task.Numbers[0]);
                });
                multiplicators.Remove(pair.Key);
                multiplicators.Remove(pair.Value);
            }

            // If no pair fits under the cap, for example a prime result larger than the cap, the
            // result is shown times 1.
            if (multiplicators.Count == 0) multiplicators.Add(task.Result, 1);
            var ramdomIndex = UnityEngine.Random.Range(0, multiplicators.Count);
            var isOkayOrder = false;

            // A factor equal to one of the task's numbers is printed on the other side from where
            // the task has it; otherwise the order is random.
            if (multiplicators.ElementAt(ramdomIndex).Key == task.Numbers[0] || multiplicators.ElementAt(ramdomIndex).Value == task.Numbers[1]) {
                isOkayOrder = true;
            }
            else if (multiplicators.ElementAt(ramdomIndex).Key == task.Numbers[0] || multiplicators.ElementAt(ramdomIndex).Key == task.Numbers[1]) {
                isOkayOrder = false;
            }
            else {
                isOkayOrder = UnityEngine.Random.Range(0, 2) == 1;
            }

            if (isOkayOrder == false) {
                toReturn =  multiplicators.ElementAt(ramdomIndex).Key + "\n" +
                    "*\n" +
                    multiplicators.ElementAt(ramdomIndex).Value + "\n";
            } else {
                toReturn = multiplicators.ElementAt(ramdomIndex).Value + "\n" +
                        "*\n" +
                        multiplicators.ElementAt(ramdomIndex).Key + "\n";
            }
            return toReturn;
        }

        /// <summary>
        /// Returns the largest divisor strictly between 1 and counter, for example 6 for 12, or 1
        /// for primes and for values up to 2.
        /// </summary>
        private int GetFirstDivisior(int counter) {
            for(int i = counter - 1; i > 1; i--) {
                if(counter % i == 0) {
                    return i;
                }
            }

            return 1;
        }

        /// <summary>
        /// Lists the divisors from counter down to 1, for example 12, 6, 4, 3, 2, 1; the list is
        /// empty for counter 0 or below.
        /// </summary>
        private List<int> GetAllDivisiors(int counter) {
            var divisors = new List<int>();
            for (int i = counter; 1 <= i; i--) {
                if (counter % i == 0) {
                    divisors.Add(i);
                }
            }

            return divisors;
        }

        /// <summary>
        /// Prints Result × multiplicator, "/", multiplicator, so the quotient is exactly Result:
        /// Result 4 with multiplicator 3 gives "12\n/\n3\n".
        /// </summary>
        private string SameResultGenerationDivision(MathTask task) {
            string toReturn = string.Empty;
            GenerateMultiplicatorByResult(task.Result, out int multiplicator);

            var divident = task.Result * multiplicator;
            toReturn += divident + "\n";
            toReturn += "/\n";
            toReturn += multiplicator + "\n";
            
            return toReturn;
        }

        /// <summary>
        /// Scans factors from the multiplication maximum down to 2 for the first one whose product
        /// with lastResult is below the division maximum. It then draws from the multiplication
        /// minimum up to one less than that factor. With bounds 2, 10 and 50, a value of 7 stops at
        /// 7 (49) and draws 2 to 6. If the factor found is not above the minimum, the multiplicator
        /// is 1.
        /// </summary>
        private void GenerateMultiplicatorByResult(int lastResult, out int multiplicator) {
            int minDiv, maxDiv, minMultOperator, maxMultOperator;
            GetMinAndMaxForDivision(out minDiv, out maxDiv);

            var maxMultiplicator = 1;
            GetMinAndMaxForMultiplication(out minMultOperator, out maxMultOperator, 0);
            for(int i = maxMultOperator; i > 1; i--) {
                if(lastResult * i < maxDiv) {
                    maxMultiplicator = i;
                    break;
                }
            }
            if(maxMultiplicator > minMultOperator)
                multiplicator = UnityEngine.Random.Range(minMultOperator, maxMultiplicator);
            else
                multiplicator = 1;
        }

        #endregion

        #region Information

        /// <summary>
        /// One correct button plus the two built in GenerateMathTasksForButton.
        /// </summary>
        public int CalculateNeededButtons() {
            return 3;
        }

        #endregion
    }
}
