/*
 * Generates arithmetic tasks for the game. First a list of operators is drawn: the first is always
 * "+" and the rest come from the static OperatorRandomizer. These are grouped into runs of equal
 * operators, and GenMathTask turns the groups into a MathTask with numbers. The numbers and
 * operators are then joined into a string that NCalc evaluates to set the task's Result. Operand
 * helpers take their ranges from the task's own difficulty (multiplication, division) or from the
 * current level's original difficulty (addition, subtraction). Correct tasks also pass through a
 * static queue of recent task strings that every subclass shares, so that queue and the randomizer
 * must be assigned before generation.
 */
using Assets.Scripts.Main;
using Assets.Scripts.World;
using NCalc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.World.LevelController;

namespace Assets.Scripts.Highscore.MathTasks {
    public abstract partial class MathTaskType {
        /// <summary>
        /// Static, so it is shared by every instance and subclass. GenerateCorrectTask both reads
        /// and fills it, and throws if it was never assigned.
        /// </summary>
        public static FixedSizedQueue<string> LastCorrectTasksQueue;
        /// <summary>
        /// Supplies every operator after the first. GetRandom's value is cast with "as string", so
        /// a value that is not a string becomes a null operator.
        /// </summary>
        public static OperatorRandomizer OperatorRandomizer;
        protected List<string> PossibleOperators;
        protected List<string> PossibleFirstOperators;
        /// <summary>
        /// This is the per-task level passed to the constructor. It drives the multiplication and
        /// division ranges and the width of the wrong-result window in subclasses.
        /// </summary>
        protected DifficultLevel DifficultLevel;
        /// <summary>
        /// This is the current level's original difficulty, and it alone picks the addition and
        /// subtraction ranges.
        /// </summary>
        protected DifficultLevel LevelDifficultLevel;
        protected TypeOfWorld World;
        protected MathTask.TaskMode Mode;
        protected MathTask.TaskType TaskType;
        protected ResultMode ResultType;

        /// <summary>
        /// Reads GameController.CurrentLevel, so a level must be current before any task type is
        /// built. Only Factory worlds whose difficulty casts above zero get a random ResultMode;
        /// all others use Random.
        /// </summary>
        protected MathTaskType(MathTask.TaskMode mode, TypeOfWorld world, DifficultLevel difficult) {
            Mode = mode;
            World = world;
            DifficultLevel = difficult;
            LevelDifficultLevel = GameController.CurrentLevel.OriginalDifficultLevel;
            PossibleOperators = LevelController.GetPossibleOperators(World);
            PossibleFirstOperators = LevelController.GetPossibleOperatorsForFirstNumber(World);
            if (world == TypeOfWorld.Factory && (int)DifficultLevel > 0) {
                ResultType = GetResultMode();
            } else {
                ResultType = ResultMode.Random;
            }
        }

        public abstract List<MathTask> GenerateMathTasksForPipe(int mathTaskAmount, int maxTaskLength);

        public abstract List<MathTask> GenerateMathTasksForButton(int maxTaskLength,
            List<MathTask> ignoreMathTasks);

        /// <summary>
        /// Regenerates until the result differs from every result in ignoreMathTasks, which is how
        /// callers get tasks with distinct results; with null or an empty list, only one pass is
        /// made. The operator groups are prepared once, outside the loop, so every retry keeps the
        /// same operator layout and only the numbers change.
        /// </summary>
        protected virtual MathTask GenerateTask(int maxTaskLength, List<MathTask> ignoreMathTasks = null, 
            int? startResult = null) {

            List<int> ignoreList = new List<int>();
            if (ignoreMathTasks != null) {
                ignoreList = ignoreMathTasks.Select(ignoreTask => ignoreTask.Result).ToList();
            }

            List<List<string>> operators = PrepareOperators(maxTaskLength);
            MathTask task;
            string taskString = string.Empty;
            do {
                task = GenMathTask(operators, startResult);

                taskString = GenerateTaskString(task);
                int? result = CalculateResult(taskString);
                if (result != null)
                    task.Result = result.Value;
            } while (ignoreList.Contains(task.Result));
            task.MathTaskMode = Mode;
            return task;
        }

        /// <summary>
        /// Retries until the task string is not among the recent correct strings, then records it.
        /// Because the queue is bounded, a string can come back once it has been pushed out.
        /// </summary>
        protected virtual MathTask GenerateCorrectTask(int maxTaskLength, List<MathTask> ignoreMathTasks = null, int? startResult = null) {

            MathTask task = null;
            string taskString = string.Empty;

            do {
                task = GenerateTask(maxTaskLength, ignoreMathTasks, startResult);
                taskString = GenerateTaskString(task);
            } while (LastCorrectTasksQueue.Contains(taskString));

            LastCorrectTasksQueue.Enqueue(taskString);
            task.IsCorrectTask = true;
            return task;
        }

        /// <summary>
        /// An operator that matches the previous one joins the current group; any other starts a
        /// new group. For example, drawing "+", "+", "-", "+" gives [[+,+],[-],[+]], so a returning
        /// operator opens a fresh group.
        /// </summary>
        protected List<List<string>> PrepareOperators(int maxTaskLength) {

            List<List<string>> operators = new List<List<string>>();
            string lastOp = string.Empty;
            List<string> opList = new List<string>();

            for (int i = 0; i < maxTaskLength; i++) {
                string op = GenerateRandomOperator(i == 0);
                if (op != lastOp) {
                    opList = new List<string>();
                    operators.Add(opList);
                }
                opList.Add(op);
                lastOp = op;
            }
            return operators;
        }

        /// <summary>
        /// Each addend is drawn independently and inclusively from the LevelDifficultLevel range
        /// (Easy 1..10); the range depends on nothing else.
        /// </summary>
        protected List<int> GenAddition(int amount = 1, int? startResult = 0) {
            List<int> result = new List<int>();
            for (int i = 0; i < amount; i++) {
                result.Add(GenerateRandomNumber(result: startResult));
            }
            return result;
        }

        /// <summary>
        /// Starts from startResult or a random minuend and keeps only the subtrahends. Example:
        /// start 12, draw 5 (value 7), then draw 7 (value 0). Every later pass adds nothing, so the
        /// list [5, 7] can be shorter than amount.
        /// </summary>
        protected List<int> GenSubtraction(int amount, int? startResult) {
            List<int> numbers = new List<int>();
            int value = startResult ?? GenerateRandomNumberForSubtraction();
            numbers.Add(value);

            for (int i = 0; i < amount; i++) {
                
                if (value != 0) {
                    // While value is positive, Range(1, value + 1) caps each subtrahend at the
                    // remaining value, so the running difference never drops below zero.
                    int subtrahend = GenerateRandomNumber(1, value, value);
                    // Stops a subtrahend from equalling the start value: with start 12, a drawn 12
                    // becomes 11, leaving 1.
                    if (subtrahend == startResult) {
                        subtrahend--;
                    }
                    numbers.Add(subtrahend);
                    // Recomputes the running value as the first number minus all subtrahends drawn
                    // so far.
                    value = numbers.Aggregate((a, b) => a - b);
                } 
            }
            // Removes the minuend, so only the subtrahends are returned.
            numbers.RemoveAt(0);
            return numbers;
        }

        /// <summary>
        /// value begins at startResult or 0 and holds the running product, and its size chooses the
        /// range for the next factor. Example (Easy, startResult 2, amount 2): the first factor is
        /// 10/2 = 5, so the product is 10, which puts the second factor in 1..5.
        /// </summary>
        protected List<int> GenMultiplication(int amount, int? startResult) {
            int value = startResult ?? 0;
            List<int> numbers = new List<int>();
            int multiplier = 10;

            switch (DifficultLevel) {
                case DifficultLevel.Hard:
                    multiplier = 15;
                    break;
            }

            int tempMultiplier = 10;

            for (int i = 0; i < amount; i++) {
                int factor = 0;
                if (amount > 1 && i == 0) {
                    if (startResult != null) {
                        tempMultiplier = startResult.Value;
                    }
                    // Integer division: Hard with no startResult gives 15/10 = 1, and Medium with
                    // startResult 3 gives 10/3 = 3.
                    factor = multiplier / tempMultiplier;
                } else {
                    factor = GenerateRandomNumberForMultiplication(value);
                }
                numbers.Add(factor);
                value = factor * value;
            }
            return numbers;
        }

        /// <summary>
        /// Example (Easy, startResult 24, amount 2): the candidates are [8,6,4,3], so the first
        /// divisor is 4 and value becomes 6. The second divisor comes from [6,3,2,1] and is 3 or 2.
        /// </summary>
        protected List<int> GenDivision(int amount, int? startResult) {
            int value = startResult ?? 0;
            List<int> numbers = new List<int>();

            for (int i = 0; i < amount; i++) {
                int divisor = 1;

                if (amount > 1 && i == 0) {
                    if (i == 0) {
                        PreferSmallDivisor(value, out divisor);
                    } else {
                        PreferBigDivisor(value, out divisor);
                    }
                } else {
                    GenerateDivisorByResult(value, out divisor);
                }

                // Candidates from GetPossibleDivisors divide value exactly, so this integer
                // division leaves no remainder for them.
                value /= divisor;
                numbers.Add(divisor);
            }
            return numbers;
        }


        /// <summary>
        /// Forcing "+" first lets CalculateResult and the subclasses' display code strip one
        /// leading "+".
        /// </summary>
        protected string GenerateRandomOperator(bool isFirst = false) {
            if (isFirst)
                return "+";

            return OperatorRandomizer.GetRandom() as string;
        }

        /// <summary>
        /// Uses the per-task DifficultLevel. A result whose magnitude reaches the threshold (5 for
        /// Easy, 10 for Hard and VeryHard) gets a smaller factor range. Medium uses 5..10 either
        /// way, and an unlisted level leaves 1..1. Callers add 1 to max, so both bounds are
        /// inclusive.
        /// </summary>
        protected void GetMinAndMaxForMultiplication(out int min, out int max, int result) {

            min = 1;
            max = 1;

            switch (DifficultLevel) {
                case DifficultLevel.Easy:
                    if (result >= 5 || result <= -5) {
                        min = 1;
                        max = 5;
                    } else {
                        min = 1;
                        max = 10;
                    }
                    break;
                case DifficultLevel.Medium:
                    if (result >= 5 || result <= -5) {
                        min = 5;
                        max = 10;
                    } else {
                        min = 5;
                        max = 10;
                    }
                    break;
                case DifficultLevel.Hard:
                    if (result >= 10 || result <= -10) {
                        min = 1;
                        max = 10;
                    } else {
                        min = 11;
                        max = 15;
                    }
                    break;
                case DifficultLevel.VeryHard:
                    if (result >= 10 || result <= -10) {
                        min = 1;
                        max = 10;
                    } else {
                        min = 10;
                        max = 20;
                    }
                    break;
            }
        }

        /// <summary>
        /// Per-task bands for division. Neighbouring bands share their edge value, for example 50
        /// for Easy and Medium.
        /// </summary>
        protected void GetMinAndMaxForDivision(out int min, out int max) {

            switch (DifficultLevel) {
                case DifficultLevel.Easy:
                    min = 1;
                    max = 50;
                    break;
                case DifficultLevel.Medium:
                    min = 50;
                    max = 100;
                    break;
                case DifficultLevel.Hard:
                    min = 100;
                    max = 150;
                    break;
                case DifficultLevel.VeryHard:
                    min = 150;
                    max = 200;
                    break;
                default:
                    min = 1;
                    max = 50;
                    break;
            }
        }

        /// <summary>
        /// The result argument does not affect the range; only LevelDifficultLevel does.
        /// </summary>
        protected void GetMinAndMax(out int min, out int max, int? result = null) {
            switch (LevelDifficultLevel) {
                case DifficultLevel.Easy:
                    min = 1;
                    max = 10;
                    break;
                case DifficultLevel.Medium:
                    min = 10;
                    max = 25;
                    break;
                case DifficultLevel.Hard:
                    min = 20;
                    max = 50;
                    break;
                case DifficultLevel.VeryHard:
                    min = 50;
                    max = 100;
                    break;
                default:
                    min = 1;
                    max = 10;
                    break;
            }
        }

        /// <summary>
        /// On Easy, a result of exactly 0 raises min to 5. A null result does not equal 0, so it
        /// keeps min 1.
        /// </summary>
        protected void GetMinAndMaxForSubtraction(out int min, out int max, int? result) {
            switch (LevelDifficultLevel) {
                case DifficultLevel.Easy:
                    min = 1;
                    max = 20;
                    if (result == 0) {
                        min = 5;
                    }
                    break;
                case DifficultLevel.Medium:
                    min = 10;
                    max = 50;
                    break;
                case DifficultLevel.Hard:
                    min = 20;
                    max = 100;
                    break;
                case DifficultLevel.VeryHard:
                    min = 50;
                    max = 200;
                    break;
                default:
                    min = 1;
                    max = 20;
                    break;
            }
        }

        /// <summary>
        /// Pairs Operators[i] with Numbers[i], so Operators needs at least as many entries as
        /// Numbers. For example, [+,-] and [7,3] give "+7-3".
        /// </summary>
        protected string GenerateTaskString(MathTask task) {
            string taskString = string.Empty;
            for (int i = 0; i < task.Numbers.Count; i++) {
                taskString += task.Operators[i];
                taskString += task.Numbers[i];
            }
            return taskString;
        }

        /// <summary>
        /// Needs a non-empty string. A leading "+" is removed before NCalc evaluates the text, so
        /// "+7-3" becomes "7-3", which evaluates to 4 before the int conversion.
        /// </summary>
        protected int? CalculateResult(string taskString) {
            if (taskString[0] == '+') {
                taskString = taskString.Remove(0, 1);
            }

            Expression expression = new Expression(taskString);

            object result = expression.Evaluate();
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// GetResultMode casts Range(0, 3) to this enum, so the members must stay in this order: 0
        /// Random, 1 Ten, 2 WrongTen.
        /// </summary>
        protected enum ResultMode {
            Random,
            Ten,
            WrongTen
        }

        public enum Task {
            Correct,
            Wrong
        }

        /// <summary>
        /// Bounds come from the multiplication range for result 0: max 10 for Easy and Medium, 15
        /// for Hard, 20 for VeryHard. Both the divisor and the quotient must fit under that max.
        /// For 24 on Easy, this keeps [8,6,4,3] in descending order. For 0, every i from max down
        /// to 1 qualifies.
        /// </summary>
        private List<int> GetPossibleDivisors(int lastResult) {
            List<int> divisors = new List<int>();
            int min = 0, max = 0;
            GetMinAndMaxForMultiplication(out min, out max, 0);

            for (int i = max; i > 0; i--) {
                if (lastResult % i == 0 && lastResult / i <= max) {
                    divisors.Add(i);
                }
            }
            return divisors;
        }

        /// <summary>
        /// Takes the second-smallest candidate when there are two or more, so 6 ([1,2,3,6]) gives 2
        /// rather than 1. With no candidates, the divisor is 1.
        /// </summary>
        private void PreferSmallDivisor(int lastResult, out int divisor) {
            List<int> divisors = GetPossibleDivisors(lastResult);

            if (divisors.Count == 0) {
                divisor = 1;
            } else {
                divisors = divisors.OrderBy(i => i).ToList();
                divisor = divisors[0];
                if (divisors.Count > 1)
                    divisor = divisors[1];
            }
        }

        /// <summary>
        /// The mirror case: takes the second-largest candidate, or lastResult itself when there are
        /// none.
        /// </summary>
        private void PreferBigDivisor(int lastResult, out int divisor) {
            List<int> divisors = GetPossibleDivisors(lastResult);

            if (divisors.Count == 0) {
                divisor = lastResult;
            } else {
                divisors = divisors.OrderByDescending(i => i).ToList();
                divisor = divisors[0];
                if (divisors.Count > 1)
                    divisor = divisors[1];
            }
        }

        /// <summary>
        /// With three or more candidates, Range(1, Count - 1) excludes both the first (largest) and
        /// the last (smallest) entry, so 6 ([6,3,2,1]) yields 3 or 2. With one or two candidates,
        /// any of them may be picked. With none, the divisor is 1 and the index is not used.
        /// </summary>
        private void GenerateDivisorByResult(int lastResult, out int divisor) {
            List<int> divisors = GetPossibleDivisors(lastResult);

            int index = 0;
            if (divisors.Count >= 3) {
                index = UnityEngine.Random.Range(1, divisors.Count - 1);
            } else {
                index = UnityEngine.Random.Range(0, divisors.Count);
            }

            if (divisors.Count == 0) {
                divisor = 1;
            } else {
                divisor = divisors[index];
            }
        }

        /// <summary>
        /// counter is built as divisor times a second factor, so it is always an exact multiple: 4
        /// and 7 give 28, and 28 / 4 = 7.
        /// </summary>
        protected void GenerateDivisorAndCounter(out int counter, out int divisor) {
            divisor = GenerateRandomNumberForMultiplication(0);
            int multiplier = GenerateRandomNumberForMultiplication(0);

            counter = divisor * multiplier;
        }

        /// <summary>
        /// Unity's integer Range excludes its upper bound, hence max + 1.
        /// </summary>
        protected int GenerateRandomNumberForMultiplication(int currentResult) {
            int min = 0, max = 0;
            GetMinAndMaxForMultiplication(out min, out max, currentResult);
            return UnityEngine.Random.Range(min, max + 1);
        }

        /// <summary>
        /// The second factor's range depends on the first: on Easy, a first factor of 6 (at least
        /// 5) limits the second to 1..5.
        /// </summary>
        protected int GenerateRandomNumberForDivision() {
            int divisor = GenerateRandomNumberForMultiplication(0);
            int secondDivisor = GenerateRandomNumberForMultiplication(divisor);

            return divisor * secondDivisor;
        }

        /// <summary>
        /// Only the bounds the caller left null are filled from the subtraction ranges; given
        /// bounds are kept as they are.
        /// </summary>
        protected int GenerateRandomNumberForSubtraction(int? min = null, int? max = null, int? result = null) {
            if (min == null || max == null) {
                int tMin, tMax;
                GetMinAndMaxForSubtraction(out tMin, out tMax, result);

                if (min == null)
                    min = tMin;

                if (max == null)
                    max = tMax;
            }

            return UnityEngine.Random.Range(min.Value, max.Value + 1);
        }

        /// <summary>
        /// Same as the subtraction variant, but missing bounds come from GetMinAndMax.
        /// </summary>
        protected int GenerateRandomNumber(int? min = null, int? max = null, int? result = null) {

            if (min == null || max == null) {
                int tMin, tMax;
                GetMinAndMax(out tMin, out tMax, result);

                if (min == null)
                    min = tMin;

                if (max == null)
                    max = tMax;
            }

            return UnityEngine.Random.Range(min.Value, max.Value + 1);
        }

        /// <summary>
        /// Above 0.8 (about one time in five), the mode is picked uniformly from all three;
        /// otherwise it is Ten. Ten therefore comes up roughly 87% of the time.
        /// </summary>
        protected ResultMode GetResultMode() {
            ResultMode mode = ResultMode.Random;

            float rand = UnityEngine.Random.value;

            if (rand > 0.8) {
                mode = (ResultMode)UnityEngine.Random.Range(0, 3);
            } else {
                mode = ResultMode.Ten;
            }

            return mode;
        }
    }
}
