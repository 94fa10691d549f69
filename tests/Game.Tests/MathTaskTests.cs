using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Highscore;
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Assets.Scripts.Highscore.MathTasks.MathTask;
using static Assets.Scripts.World.LevelController;

namespace Game.Tests
{
    /// <summary>
    /// Job 4: rounds of the task types, modes and pipes of the example's levels in its four worlds,
    /// made the way a level makes them - level start (PlayController), a pipe from PipeController,
    /// the queued round turned into answers (MathTasksController.Dequeue) - and read as the pipe's
    /// text and the buttons show them.
    /// </summary>
    public class MathTaskTests
    {
        /// <summary>
        /// Each level of the example's World scene, once for each of its task modes.
        /// </summary>
        public static IEnumerable<object[]> Cases()
        {
            using (new TestGame().Start())
            {
                return (from l in UnityEngine.Object.FindObjectsOfType<LevelController>()
                        from t in l.TaskTypes
                        from m in l.TaskModes
                        select new object[] { l.World, t, m, l.PossiblePipes.ToArray(), l.Difficult }).ToList();
            }
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void EveryRoundHasExactlyOneCorrectAnswer(TypeOfWorld world, TaskType type, TaskMode mode, Pipe.TypeOfPipe[] pipes, DifficultLevel difficult)
        {
            Example.Host.Setup();
            EngineHost.Seed(4);
            var operators = LevelController.GetPossibleOperators(world);
            if (type == TaskType.LastResult)
            {
                // A chain that would leave its range turns - into +, / into * and * into /.
                operators.AddRange(operators.Select(o => o == "-" ? "+" : o == "/" ? "*" : o == "*" ? "/" : o).ToList());
            }

            EngineHost.Reset();
            new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
            GameController.CurrentLevel = new LevelInfo
            {
                World = world, Difficult = difficult, OriginalDifficultLevel = difficult, PossiblePipes = pipes.ToList(),
                TaskTypes = new List<TaskType> { type }, TaskModes = new List<TaskMode> { mode }
            };
            PlayController.GeneratePipes = true;
            new GameObject("PlayController").AddComponent<PlayController>();
            var label = LanguageController.Instance.GetLocalizedValue(type == TaskType.CorrectOrWrong ? "t_correct" : "t_last_result_short");
            var button = new GameObject("Answer").AddComponent<Button>();
            var text = new GameObject("Text").AddComponent<Text>();
            text.transform.SetParent(button.transform);
            var mathButton = button.gameObject.AddComponent<MathButton>();
            var last = 1.0;
            var lastAnswer = "";

            // Past the sixth pipe PipeController moves the difficulty around the level's.
            for (var round = 0; round < 40; round++)
            {
                PipeController.Instance.GeneratePipe();
                var pipe = UnityEngine.Object.FindObjectsOfType<Pipe>().Single();
                var answers = MathTasksController.Instance.Dequeue();
                var rawPipe = pipe.Maths.Select(m => m.GetComponentInChildren<TextMesh>().text).ToList();
                var shownPipe = rawPipe.Select(Shown).ToList();
                var shownAnswers = answers.Select(a =>
                {
                    mathButton.AddTask(a);
                    return Shown(text.text);
                }).ToList();
                var what = $"{world} {type} {mode} {difficult} round {round}: pipe [{string.Join(" | ", shownPipe)}] buttons [{string.Join(" | ", shownAnswers)}]";

                Assert.True(pipe.Maths.Count(m => m.Task.IsCorrectTask) == 1 && answers.Count(a => a.IsCorrectTask) == 1, what);
                Assert.True(shownPipe.Distinct().Count() == shownPipe.Count && shownAnswers.Distinct().Count() == shownAnswers.Count, what);
                Assert.True(shownPipe.Concat(shownAnswers).SelectMany(s => s.Where("+-*/".Contains)).All(c => operators.Contains(c.ToString())), what);
                // The pipe writes signs as x and ÷ and ends on no line break.
                Assert.True(rawPipe.All(p => !p.Contains('*') && !p.Contains('/') && !p.EndsWith("\n")), what);
                // After the first round a chain starts from the last result; a run steps on.
                Assert.True(type != TaskType.LastResult || shownAnswers.All(a => a.StartsWith(label) == (round > 0)), what);
                Assert.True(type != TaskType.Run || shownAnswers.Single() != lastAnswer, what);
                for (var i = 0; i < shownPipe.Count; i++)
                {
                    for (var j = 0; j < shownAnswers.Count; j++)
                    {
                        // A shot scores only when the answer and the pipe's task are both the correct ones (Math).
                        var correct = pipe.Maths[i].Task.IsCorrectTask && answers[j].IsCorrectTask;
                        Assert.True(Fits(type, shownPipe[i], shownAnswers[j], shownPipe, shownAnswers, label, last) == correct, what + $" pair {i},{j}");
                    }
                }
                last = Eval(shownPipe[pipe.Maths.FindIndex(m => m.Task.IsCorrectTask)]);
                lastAnswer = shownAnswers[0];
                pipe.ResetAndPreparePipe();
            }
        }

        /// <summary>
        /// A pipe draws only the task types that its mode allows, and over a long level the draws
        /// stay mixed.
        /// </summary>
        [Fact]
        public void TaskTypesFollowThePipesModeAndStayMixed()
        {
            EngineHost.Reset();
            EngineHost.Seed(4);
            GameController.CurrentLevel = new LevelInfo { TaskTypes = new List<TaskType> { TaskType.Normal, TaskType.Greatest, TaskType.Smallest } };
            var pipe = new GameObject("Pipe").AddComponent<Pipe>();
            pipe.tag = "PipeOne";
            pipe.Init(pipe.transform);
            Pipe.Randomizers.Clear();

            var drawn = Enumerable.Range(0, 2000).Select(i => pipe.GetRandomTaskType(TaskMode.ButtonIsTask)).ToList();
            Assert.Equal(3, drawn.Skip(1900).Distinct().Count());
            Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(TaskType.Normal, pipe.GetRandomTaskType(TaskMode.PipeIsTask)));
        }

        /// <summary>
        /// Whether the answer solves the pipe's text as the type asks; both are texts as shown.
        /// </summary>
        static bool Fits(TaskType type, string pipe, string answer, List<string> pipes, List<string> answers, string label, double last)
        {
            switch (type)
            {
                case TaskType.Greatest:
                case TaskType.Smallest:
                    var marker = pipe == ">" || pipe == "<";
                    var value = Eval(marker ? answer : pipe);
                    var values = (marker ? answers : pipes).Select(Eval).ToList();
                    return values.Count(v => v == value) == 1 && value == (type == TaskType.Greatest ? values.Max() : values.Min());
                case TaskType.CorrectOrWrong:
                    return (answer == label) == Equation(pipe);
                case TaskType.Questionmark:
                case TaskType.Operator:
                    return pipe.Contains('?') ? Equation(pipe.Replace("?", answer)) : Equation(answer.Replace("?", pipe));
                default:
                    // A LastResult answer starts with the label for the last round's result.
                    return Eval(pipe) == Eval(answer.Replace(label, last.ToString()));
            }
        }

        static bool Equation(string text)
        {
            var sides = text.Split('=');
            return sides.Length == 2 && Eval(sides[0]) == Eval(sides[1]);
        }

        static double Eval(string text)
        {
            try
            {
                return Convert.ToDouble(new NCalc.Expression(text).Evaluate());
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        static string Shown(string text)
        {
            return (text ?? "").Replace('x', '*').Replace('÷', '/').Replace('\n', ' ').Trim();
        }
    }
}
