using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
            SaveGameController.DataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? SaveGameController.DataPath;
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

            Host.Setup();
            Host.StartGame();
            Console.WriteLine(Help);
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    if (!Command(line.Trim()))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                }
            }
            return 0;
        }

        /// <summary>
        /// Runs one command; false ends the session.
        /// </summary>
        static bool Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    Host.Run(Number(words[1]));
                    return true;
                case "tap":
                    Touch(0, Position(words, 1));
                    return true;
                case "hold":
                    Touch(Number(words[1]), Position(words, 2));
                    return true;
                case "key":
                    EngineHost.PressKey(KeyCode.Escape);
                    break;
                case "click":
                    Find<Button>(words[1]).onClick.Invoke();
                    break;
                case "type":
                    var field = Find<InputField>(words[1]);
                    field.text = line.Substring(line.IndexOf(words[1], 4) + words[1].Length).Trim();
                    Action endEdit;
                    if (Build.EndEdit.TryGetValue(field, out endEdit))
                    {
                        endEdit();
                    }
                    break;
                case "open":
                    ShareController.OnDeepLinkActivated(words[1]);
                    break;
                case "show":
                    Show();
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine(Help);
                    return true;
            }
            EngineHost.Frame(Host.FrameTime);
            return true;
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Screen point of the world position in words[from..], or the screen's middle.
        /// </summary>
        static Vector2 Position(string[] words, int from)
        {
            if (words.Length > from + 1)
            {
                return EngineHost.WorldToScreen(new Vector3(Number(words[from]), Number(words[from + 1]), 0));
            }
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>
        /// A touch (and the mouse) down for the given time, at least one frame, then up.
        /// </summary>
        static void Touch(float seconds, Vector2 position)
        {
            var phase = TouchPhase.Began;
            for (var frames = Math.Max(1, (int)Math.Round(seconds / Host.FrameTime)); frames > 0; frames--)
            {
                EngineHost.SetTouches(new Touch { position = position, phase = phase });
                EngineHost.SetMouse(position, true);
                EngineHost.Frame(Host.FrameTime);
                phase = TouchPhase.Moved;
            }
            EngineHost.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
            EngineHost.SetMouse(position, false);
            EngineHost.Frame(Host.FrameTime);
            EngineHost.SetTouches();
        }

        /// <summary>
        /// Every live object, depth first.
        /// </summary>
        static IEnumerable<GameObject> Objects()
        {
            return EngineHost.SceneObjects().SelectMany(Tree);
        }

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
            return Objects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null);
        }

        /// <summary>
        /// The active component on the object named name, or on the n-th of them for "name#n".
        /// </summary>
        static T Find<T>(string name) where T : Component
        {
            var parts = name.Split('#');
            var index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
            var found = Shown<T>().Where(c => c.name == parts[0]).Skip(index).FirstOrDefault();
            if (found == null)
            {
                throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
            }
            return found;
        }

        /// <summary>
        /// Prints the screen: scene, open menus, texts, inputs, buttons, levels or pipes and answers.
        /// </summary>
        static void Show()
        {
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            Console.WriteLine("menus: " + string.Join(", ", Shown<Menu>().Where(m => m.transform.parent != null).Select(m => m.name)));
            foreach (var text in Shown<Text>().Where(t => !string.IsNullOrEmpty(t.text) && t.name != "Label" && t.GetComponentInParent<InputField>() == null && t.GetComponentInParent<MathButton>() == null))
            {
                Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
            }
            foreach (var input in Shown<InputField>())
            {
                Console.WriteLine("  " + input.name + " [" + input.text + "]");
            }

            var names = new Dictionary<string, int>();
            var buttons = new List<string>();
            foreach (var button in Shown<Button>().Where(b => b.GetComponent<MathButton>() == null))
            {
                int count;
                names[button.name] = count = names.TryGetValue(button.name, out count) ? count + 1 : 1;
                var label = button.GetComponentInChildren<Text>();
                var sprite = button.image != null ? button.image.sprite : null;
                buttons.Add(button.name + (count > 1 ? "#" + count : "")
                    + (label != null && label.text != button.name && label.text != "" ? " \"" + label.text + "\"" : "")
                    + (label == null && sprite != null ? " [" + sprite.name + "]" : ""));
            }
            Console.WriteLine("buttons: " + string.Join(", ", buttons));

            foreach (var level in Shown<LevelController>())
            {
                var medals = level.GetComponentsInChildren<Medal>().Select(m => m.name);
                Console.WriteLine("  level " + level.name + " at " + Point(level.transform.position) + (level.IsUnlocked ? " open" : " locked")
                    + ", score " + level.Score + (medals.Any() ? ", " + string.Join(" ", medals) : ""));
            }
            var bird = Shown<Player>().FirstOrDefault();
            if (bird != null)
            {
                Console.WriteLine("  bird at " + Point(bird.transform.position));
            }
            foreach (var pipe in Shown<Pipe>().OrderBy(p => p.transform.position.x))
            {
                Console.WriteLine("  pipe " + pipe.name + " at x " + pipe.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ": "
                    + string.Join(" | ", pipe.Maths.Select(m => m.GetComponentInChildren<TextMesh>()).Select(t => t == null ? "(solved)" : t.text.Replace("\n", " ") + " at y " + t.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture))));
            }
            var answers = Shown<MathButton>().Select(m => m.name + " \"" + m.GetComponentInChildren<Text>().text.Replace("\n", " ") + "\"");
            if (answers.Any())
            {
                Console.WriteLine("answers: " + string.Join(", ", answers));
            }
        }

        static string Point(Vector3 p)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.0} {1:0.0}", p.x, p.y);
        }
    }
}
