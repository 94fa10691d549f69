using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Highscore.MathTasks {
    public abstract partial class MathTaskType {
        /// <summary>
        /// Draws the numbers for each operator group. Addition and subtraction continue from the
        /// value of the task so far; multiplication and division bind to the last number, so a
        /// quotient stays whole.
        /// </summary>
        protected virtual MathTask GenMathTask(List<List<string>> preparedOperators, int? startResult) {
            var task = new MathTask(TaskType, Mode);
            int? value = startResult;
            foreach (var group in preparedOperators) {
                var op = group.First();
                List<int> numbers;
                switch (op) {
                    case "-":
                        numbers = GenSubtraction(group.Count, value);
                        break;
                    case "*":
                        // The first of several factors is the factor cap divided by the start,
                        // which is 0 for a start above 10; such a group starts from no number.
                        var last = task.Numbers.LastOrDefault();
                        numbers = GenMultiplication(group.Count, group.Count > 1 && last > 10 ? (int?)null : last);
                        break;
                    case "/":
                        numbers = GenDivision(group.Count, task.Numbers.LastOrDefault());
                        break;
                    default:
                        numbers = GenAddition(group.Count, value);
                        break;
                }
                task.Numbers.AddRange(numbers);
                task.Operators.AddRange(numbers.Select(n => op));
                if (task.Numbers.Count > 0) {
                    value = CalculateResult(GenerateTaskString(task));
                }
            }
            return task;
        }
    }
}
