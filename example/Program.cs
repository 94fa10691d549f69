/*
 * Drives the game from a console. Main reads option pairs, registers and starts the game, then
 * passes each input line to Command until the input ends, a line says quit, or the engine asks to
 * quit. Command turns words into touches, key presses, button clicks, text entry, deep links,
 * waits or a screen print. Input commands are followed by one frame. Run paces frames to the wall
 * clock. Find and Show both walk the active objects depth first through Objects, Tree and Shown,
 * so the names Show prints are the names Find accepts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Assets.Scripts.Highscore;
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Console start: runs the game and reads one command a line from standard input (typed or
    /// piped). Options: --seed N (random numbers), --data DIR (save folder, else GAME_DATA).
    /// </summary>
    public static class Program
    {
        const string Help = "commands: wait <seconds> | tap [x y] | hold <seconds> [x y] | key escape | click <name>[#n] | type <name> <text> | open <url> | show | quit";

        public static int Main(string[] args)
        {
            // Read before the options, so a --data given on the command line overrides the
            // variable; unset leaves it null.
            SaveGameController.DataPath = Environment.GetEnvironmentVariable("GAME_DATA");
            // Options come in pairs: the i + 1 bound skips a last flag that has no value, and
            // unknown flags are passed over together with their value.
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--seed":
                        EngineHost.Seed(int.Parse(args[i + 1]));
                        break;
                    case "--data":
                        SaveGameController.DataPath = args[i + 1];
                        break;
                }
            }

            // Scenes must be registered before StartGame loads "Start" by name.
            Host.Setup();
            Host.StartGame();
            Console.WriteLine(Help);
            string line;
            // QuitRequested is checked before reading, so a quit from inside the game ends the
            // loop without waiting for another line; ReadLine gives null at the end of piped
            // input.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Piped commands are echoed so the output reads as a transcript; blank lines are
                // not echoed.
                if (Console.IsInputRedirected && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    Command(line.Trim());
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException)
                {
                    // ArgumentException comes from Find or an unknown key name in Enum.Parse,
                    // FormatException from a bad number; the loop goes on after printing it.
                    Console.WriteLine("error: " + e.Message);
                }
                catch (Exception e)
                {
                    // A button's listener failed, as the engine would log it.
                    EngineHost.Log("[Error] " + e);
                }
            }
            // The game ends: every object is destroyed and saves what it saves then.
            EngineHost.Reset();
            return 0;
        }

        static void Command(string line)
        {
            // A first word starting with '#' makes the whole line a comment, handled as the empty
            // command.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length == 0 || words[0].StartsWith("#") ? "" : words[0];
            // show, tap and the empty command need only their own word; the rest need an argument.
            // An empty line has zero words, so it prints the help, while "# note" has one and does
            // nothing.
            if (words.Length < (command == "show" || command == "tap" || command == "" ? 1 : 2))
            {
                Console.WriteLine(Help);
                return;
            }
            switch (command)
            {
                case "":
                    return;
                case "wait":
                    // Returns without the extra frame, since waiting is already frames.
                    Run(Number(words[1]));
                    return;
                case "tap":
                    // A zero-second touch, which Touch stretches to one frame.
                    Touch(0, Position(words, 1));
                    return;
                case "hold":
                    Touch(Number(words[1]), Position(words, 2));
                    return;
                case "show":
                    Show();
                    return;
                case "key":
                    // Case-insensitive, so "escape" parses as KeyCode.Escape.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "click":
                    Find<Button>(words[1]).onClick.Invoke();
                    break;
                case "type":
                    var field = Find<InputField>(words[1]);
                    // The text is cut from the trimmed line after the field's name, so inner
                    // spaces survive: "type Name  a  b" gives "a  b". Searching from index 4 skips
                    // the word "type" itself.
                    field.text = line.Substring(line.IndexOf(words[1], 4) + words[1].Length).Trim();
                    // Only fields built with an endEdit callback carry EndEdit.
                    var endEdit = field.GetComponent<EndEdit>();
                    if (endEdit != null)
                    {
                        endEdit.Done();
                    }
                    break;
                case "open":
                    ShareController.OnDeepLinkActivated(words[1]);
                    break;
                default:
                    // Unknown commands print the help and run no frame.
                    Console.WriteLine(Help);
                    return;
            }
            // The input's effects show from the next frame on.
            Run(Host.FrameTime);
        }

        /// <summary>
        /// Runs frames for the given time in step with the clock, as the game plays: the server's
        /// answers come while the frames run.
        /// </summary>
        static void Run(float seconds)
        {
            // After frame n the loop sleeps until n × FrameTime seconds have passed; when frames
            // run slower than that it does not sleep, so a slow stretch is caught up rather than
            // skipped.
            var clock = Stopwatch.StartNew();
            // Rounded: wait 1 gives 30 frames, while wait 0.01 rounds to 0 frames.
            for (var frame = 1; frame <= System.Math.Round(seconds / Host.FrameTime); frame++)
            {
                EngineHost.Frame(Host.FrameTime);
                var ahead = frame * Host.FrameTime - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }

        static float Number(string word)
        {
            // Invariant culture, so "0.5" parses whatever the machine's locale; a bad word throws
            // FormatException, reported by Main.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Screen point of the world position in words[from..], or the screen's middle.
        /// </summary>
        static Vector2 Position(string[] words, int from)
        {
            // Both x and y are needed; "tap 3" has only one number and falls back to the middle.
            if (words.Length > from + 1)
            {
                return EngineHost.WorldToScreen(new Vector3(Number(words[from]), Number(words[from + 1]), 0));
            }
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>
        /// A touch down for the given time (at least one frame; it stays still meanwhile), then up.
        /// </summary>
        static void Touch(float seconds, Vector2 position)
        {
            EngineHost.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
            // Max keeps a tap at least one frame long, so the Began phase is seen before Ended.
            Run(System.Math.Max(seconds, Host.FrameTime));
            EngineHost.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
            // One more frame so the Ended touch is processed before the next command.
            Run(Host.FrameTime);
        }

        /// <summary>
        /// Every live object, depth first.
        /// </summary>
        static IEnumerable<GameObject> Objects()
        {
            // Roots in the engine's order, each followed by its whole subtree.
            return EngineHost.SceneObjects().SelectMany(Tree);
        }

        /// <summary>
        /// Yields inactive objects too; Shown filters them.
        /// </summary>
        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (var item in Tree(child.gameObject))
                {
                    yield return item;
                }
            }
        }

        static IEnumerable<T> Shown<T>() where T : Component
        {
            // activeInHierarchy drops everything under an inactive parent, such as the children of
            // a closed menu.
            return Objects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null);
        }

        /// <summary>
        /// The active component on the object named name, or on the n-th of them for "name#n".
        /// </summary>
        static T Find<T>(string name) where T : Component
        {
            var parts = name.Split('#');
            // "Answer#2" gives index 1, the second active match in depth-first order; a suffix
            // that is not a number throws FormatException.
            var index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
            var found = Shown<T>().Where(c => c.name == parts[0]).Skip(index).FirstOrDefault();
            if (found == null)
            {
                // Reported by Main as an error line; the game is not touched.
                throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
            }
            return found;
        }

        /// <summary>
        /// Prints the screen: scene, open menus, texts, inputs, buttons, images, the answer buttons,
        /// the levels or the bird and the pipes with their tasks.
        /// </summary>
        static void Show()
        {
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            // Menus at the root of the hierarchy are left out.
            Line("menus", Shown<Menu>().Where(m => m.transform.parent != null).Select(m => m.name));
            // Leaves out empty texts, button labels, the texts inside input fields and the answer
            // buttons' texts, which print under answers.
            var texts = Shown<Text>().Where(t => t.text != "" && t.name != "Label" && t.GetComponentInParent<InputField>() == null && t.GetComponentInParent<MathButton>() == null).ToList();
            foreach (var text in texts)
            {
                // A name that several texts share gets its parent's name in front.
                var name = texts.Count(t => t.name == text.name) > 1 ? text.transform.parent.name + "/" + text.name : text.name;
                // Newlines become " / " so each text stays on one line.
                Console.WriteLine("  " + name + ": " + text.text.Replace("\n", " / "));
            }
            foreach (var input in Shown<InputField>())
            {
                Console.WriteLine("  " + input.name + " [" + input.text + "]");
            }

            // A name that several buttons share gets its number: Name#2, Name#3, ...
            var seen = new List<string>();
            // Numbered in the same depth-first order Find searches, so a printed "Retry#2" can be
            // passed to click.
            Line("buttons", Shown<Button>().Where(b => b.GetComponent<MathButton>() == null).Select(b =>
            {
                seen.Add(b.name);
                var count = seen.Count(n => n == b.name);
                var label = b.GetComponentInChildren<Text>();
                // The label is added only when it is non-empty and differs from the button's name.
                return Describe(b.image, b.name + (count > 1 ? "#" + count : "") + (label != null && label.text != "" && label.text != b.name ? " \"" + label.text + "\"" : ""));
            }));
            // Images on or under a Selectable are left out; their buttons already list them.
            Line("images", Shown<Image>().Where(i => i.GetComponentInParent<Selectable>() == null).Select(i => Describe(i, i.name)));
            Line("answers", Shown<MathButton>().Select(m => m.name + " \"" + m.GetComponentInChildren<Text>().text + "\""));

            foreach (var level in Shown<LevelController>().Where(l => l.IsUnlocked))
            {
                Console.WriteLine("  level " + level.name + " at " + Point(level.transform.position) + ", score " + level.Score
                    + string.Concat(level.GetComponentsInChildren<Medal>().Select(m => ", " + m.name)));
            }
            Line("locked levels", Shown<LevelController>().Where(l => !l.IsUnlocked).Select(l => l.name));
            foreach (var bird in Shown<Player>())
            {
                // Counts the active life objects over all Live components.
                Console.WriteLine("  bird at " + Point(bird.transform.position) + ", lives " + Shown<Live>().Sum(l => l.Lives.Count(life => life.activeSelf)));
            }
            // Sorted left to right; a task whose TextMesh is gone prints as solved.
            foreach (var pipe in Shown<Pipe>().OrderBy(p => p.transform.position.x))
            {
                Console.WriteLine("  pipe " + pipe.tag + " at x " + Format(pipe.transform.position.x) + ": " + string.Join(" | ", pipe.Maths.Select(m =>
                    (m.GetComponentInChildren<TextMesh>() == null ? "(solved)" : m.GetComponentInChildren<TextMesh>().text.Replace("\n", " ")) + " at y " + Format(m.transform.position.y))));
            }
        }

        static void Line(string title, IEnumerable<string> items)
        {
            // Materialised first, so a title with no items prints nothing at all.
            var list = items.ToList();
            if (list.Count > 0)
            {
                Console.WriteLine(title + ": " + string.Join(", ", list));
            }
        }

        static string Describe(Image image, string name)
        {
            // Any alpha below 1 counts as faded, such as the 0.4 of dimmed medals.
            return name + (image != null && image.sprite != null ? " [" + image.sprite.name + "]" : "") + (image != null && image.color.a < 1 ? " (faded)" : "");
        }

        static string Point(Vector3 p)
        {
            return Format(p.x) + " " + Format(p.y);
        }

        static string Format(float value)
        {
            // One decimal: -14.18 prints as "-14.2".
            return value.ToString("0.0", CultureInfo.InvariantCulture);
        }
    }
}
