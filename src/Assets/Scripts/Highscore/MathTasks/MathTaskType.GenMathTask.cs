using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Highscore.MathTasks {
    public abstract partial class MathTaskType {
        /// <summary>
        /// Draws the numbers for each operator group. Addition and subtraction continue from the
        /// value of the task so far; multiplication and division bind to the last number, so a
        /// quotient stays whole, and an added number they bind to comes from their own ranges.
        /// </summary>
        protected virtual MathTask GenMathTask(List<List<string>> preparedOperators, int? startResult) {
            var task = new MathTask(TaskType, Mode);
            int? value = startResult;
            for (var i = 0; i < preparedOperators.Count; i++) {
                var op = preparedOperators[i].First();
                var count = preparedOperators[i].Count;
                var next = i + 1 < preparedOperators.Count ? preparedOperators[i + 1].First() : null;
                List<int> numbers;
                switch (op) {
                    case "-":
                        numbers = GenSubtraction(count, value);
                        break;
                    case "*":
                        // The first of several factors is the factor cap divided by the start,
                        // which is 0 for a start above 10; such a group starts from no number.
                        var last = task.Numbers.LastOrDefault();
                        numbers = GenMultiplication(count, count > 1 && last > 10 ? (int?)null : last);
                        break;
                    case "/":
                        numbers = GenDivision(count, task.Numbers.LastOrDefault());
                        break;
                    default:
                        numbers = GenAddition(count, value);
                        if (next == "*") {
                            numbers[count - 1] = GenerateRandomNumberForMultiplication(0);
                        } else if (next == "/") {
                            numbers[count - 1] = GenerateRandomNumberForDivision();
                        }
                        break;
                }
                task.Numbers.AddRange(numbers);
                task.Operators.AddRange(numbers.Select(n => op));
                value = CalculateResult(GenerateTaskString(task));
            }
            // A factor after a subtraction grows what is subtracted; rather than drop below zero,
            // the task adds all its terms.
            if (value < 0) {
                task.Operators = task.Operators.Select(o => o == "-" ? "+" : o).ToList();
            }
            return task;
        }
    }
}
