/*
 * Drives the game from a plain-text script: Main starts the engine on a scene and runs it for a
 * warm-up time, then reads standard input one line at a time. Each line is echoed with "> " before
 * Game.Command plays it. Commands either advance the engine (wait, touch, drag, key, call), change
 * live UI (type) or print its state (show). Touches reach the game through Input.SetTouches, one
 * engine step per touch phase. call and type find game classes and members by reflection over the
 * game's assembly. The loop ends at end of input, on quit, or once Engine.QuitRequested is set;
 * Main returns 1 only when the start fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The start: loads scene 0 (or the scene named by the first argument), runs frames, and plays the typed commands of
    // standard input, one a line.
    public static class Program
    {
        /// <summary>
        /// Seconds passed to Engine.Run right after the scene starts, so the scene has settled
        /// before the first command is read.
        /// </summary>
        public const float StartSeconds = 10f;

        public static int Main(string[] args)
        {
            var game = new Game();
            if (!game.Start(args.FirstOrDefault()))
            {
                return 1;
            }
            string line;
            // QuitRequested is tested before ReadLine, so a game that quit during the previous
            // command stops without waiting for more input.
            while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                // The echo places each command in the output just ahead of the reports it causes.
                Console.WriteLine("> " + line);
                // Command returns false on "quit" or when the engine has asked to quit.
                if (!game.Command(line))
                {
                    break;
                }
            }
            // End of input also returns 0, the same as quit.
            return 0;
        }
    }

    // The running game and the commands a player's phone would deliver to it.
    public class Game
    {
        /// <summary>
        /// Every report goes to this writer; it starts as the console and, being a public field,
        /// can be replaced.
        /// </summary>
        public TextWriter Out = Console.Out;

        /// <summary>
        /// A null scene is passed on to Engine.Start unchanged. When the engine fails to start, no
        /// frames are run.
        /// </summary>
        public bool Start(string scene = null)
        {
            if (!Engine.Start(SceneTable.Scenes, SceneTable.ScriptExecutionOrder, scene))
            {
                return false;
            }
            Engine.Run(Program.StartSeconds);
            return true;
        }

        // Plays one command; false when the player quits.
        public bool Command(string line)
        {
            // Runs of spaces collapse, so "  touch 10  20 " gives touch, 10 and 20. A blank line
            // gives no parts and is skipped.
            string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return true;
            }
            // A missing argument throws IndexOutOfRangeException and a bad number throws
            // FormatException. The filter below reports these, so the session goes on.
            try
            {
                switch (parts[0])
                {
                    case "wait":
                        // Example: "wait 2.5" runs the engine for 2.5.
                        Engine.Run(Number(parts[1]));
                        break;
                    case "touch":
                        Touch(new Vector2(Number(parts[1]), Number(parts[2])));
                        break;
                    case "drag":
                        Drag(new Vector2(Number(parts[1]), Number(parts[2])), new Vector2(Number(parts[3]), Number(parts[4])));
                        break;
                    case "call":
                        // Every word after the target becomes an argument; one second then runs so
                        // the call's effects can play out.
                        Call(parts[1], parts.Skip(2).ToArray());
                        Engine.Run(1f);
                        break;
                    case "type":
                        // The words after the target are joined with single spaces, so doubled
                        // spaces in the typed text become one.
                        TypeInto(parts[1], string.Join(" ", parts.Skip(2)));
                        break;
                    case "key":
                        // "escape" maps straight to KeyCode.Escape; other names are parsed
                        // ignoring case, so "space" gives KeyCode.Space. An unknown name throws
                        // ArgumentException, which is reported as a bad command.
                        Input.PressKey(parts[1] == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                        Engine.Run(1f);
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        return false;
                    default:
                        Out.WriteLine("unknown command: " + parts[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException || e is MissingMemberException)
            {
                // Only the filtered exception types end up here; any other type leaves Command and
                // Main.
                Out.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
            // Even after a successful command, the session ends if the command made the engine
            // request quit.
            return !Engine.QuitRequested;
        }

        private static float Number(string text)
        {
            // The invariant culture makes "1.5" parse in every locale, while "1,5" throws
            // FormatException.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets finger 0 as the only touch for exactly one engine step. Callers clear the touches
        /// afterwards so the finger does not stay down.
        /// </summary>
        private static void Finger(TouchPhase phase, Vector2 position, Vector2 delta)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase, tapCount = 1 });
            Engine.Step();
        }

        /// <summary>
        /// Began and Ended each take one step at the same point. The touches are then cleared and
        /// one second runs so the tap's reaction can finish.
        /// </summary>
        public void Touch(Vector2 at)
        {
            Finger(TouchPhase.Began, at, Vector2.zero);
            Finger(TouchPhase.Ended, at, Vector2.zero);
            Input.SetTouches();
            Engine.Run(1f);
        }

        public void Drag(Vector2 from, Vector2 to)
        {
            // The path is split into six equal Moved steps. Each deltaPosition is the distance
            // from the previous step. Example: (0,0) to (60,0) gives positions x = 10, 20 … 60,
            // each with delta (10,0).
            const int steps = 6;
            Finger(TouchPhase.Began, from, Vector2.zero);
            Vector2 last = from;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, i / (float)steps);
                Finger(TouchPhase.Moved, p, p - last);
                last = p;
            }
            // The finger lifts at the target with zero delta.
            Finger(TouchPhase.Ended, to, Vector2.zero);
            Input.SetTouches();
            Engine.Run(1f);
        }

        // What a UI button wired in the scene does: the public method of the live component of that class (LevelItem#<n>: the
        // map's level n; LDCell#<col>,<row>: the level designer's cell there).
        public void Call(string target, string[] args)
        {
            // The split is at the last dot: "LevelItem#3.OnClick" gives the class "LevelItem#3"
            // and the method "OnClick". Without a dot, Substring(0, -1) throws
            // ArgumentOutOfRangeException, which Command reports.
            int dot = target.LastIndexOf('.');
            string className = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            // Substring(10) skips "LevelItem#", so "LevelItem#3" gives 3. A non-number throws
            // FormatException. "LevelItem#0" keeps its full name and fails as "no class".
            int level = className.StartsWith("LevelItem#") ? int.Parse(className.Substring(10)) : 0;
            // "LDCell#2,5" keeps "2,5", which is compared below with Col + "," + Row.
            string cell = className.StartsWith("LDCell#") ? className.Substring(7) : null;
            className = level > 0 ? "LevelItem" : cell != null ? "LDCell" : className;
            Type type = GameType(className);
            if (type == null)
            {
                Out.WriteLine("no class " + className);
                return;
            }
            // LevelNum is zero-based, so level 3 matches LevelNum 2. Other classes take whichever
            // live object of the type is found first.
            UnityEngine.Object component = level > 0
                ? UnityEngine.Object.FindObjectsOfType<LevelItem>().FirstOrDefault(i => i.LevelNum + 1 == level)
                : cell != null ? UnityEngine.Object.FindObjectsOfType<LDCell>().FirstOrDefault(c => c.Position.Col + "," + c.Position.Row == cell)
                : UnityEngine.Object.FindObjectOfType(type);
            if (component == null)
            {
                Out.WriteLine("no live " + className);
                return;
            }
            // Takes the first public instance method with that name that accepts the given count,
            // from its required parameters up to all of them. Overloads are tried in reflection
            // order.
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
            if (method == null)
            {
                Out.WriteLine("no method " + methodName + " with " + args.Length + " arguments on " + className);
                return;
            }
            // Trailing parameters that were not given get their declared default values.
            object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Argument(p.ParameterType, args[i]) : p.DefaultValue).ToArray();
            try
            {
                method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method is logged, and the command still
                // counts as played.
                Debug.LogException(e.InnerException);
            }
        }

        // A typed argument: an enum's value by its name, a number, a truth value or a text; where any kind is taken,
        // <Enum>.<value>; a new object of the game's class, <Class>(<arguments>) by its constructor, or
        // <Class>(<property>=<value>,...); for a label a button passes, the live one showing that text.
        private static object Argument(Type type, string text)
        {
            int open = text.IndexOf('(');
            // The constructor form needs text before "(" and a closing ")" at the end. A string
            // parameter always takes the text as it is.
            if (open > 0 && text.EndsWith(")") && type != typeof(string))
            {
                Type made = GameType(text.Substring(0, open));
                string[] parts = text.Substring(open + 1, text.Length - open - 2).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Parts without "=" go to the constructor by position; parts with "=" set
                // properties after construction. For example, "X(1,Name=a)" calls a one-parameter
                // constructor and then sets Name.
                string[] given = parts.Where(a => !a.Contains('=')).ToArray();
                // Picks the first constructor whose parameter count matches. If none matches,
                // First throws InvalidOperationException, which Command reports.
                ConstructorInfo constructor = made.GetConstructors().First(c => c.GetParameters().Length == given.Length);
                object value = constructor.Invoke(constructor.GetParameters().Select((p, i) => Argument(p.ParameterType, given[i])).ToArray());
                foreach (string[] pair in parts.Where(a => a.Contains('=')).Select(a => a.Split('=')))
                {
                    PropertyInfo property = made.GetProperty(pair[0]);
                    property.SetValue(value, Argument(property.PropertyType, pair[1]));
                }
                return value;
            }
            // Only an object parameter takes this form, e.g. "LevelState.Done" parses Done in the
            // game type named LevelState.
            if (type == typeof(object) && text.Contains('.'))
            {
                string[] pair = text.Split('.');
                return Enum.Parse(GameType(pair[0]), pair[1]);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Returns the first active, enabled component of that type whose text property
                // equals the argument. If none matches, First throws InvalidOperationException.
                return UnityEngine.Object.FindObjectsOfType(type).First(c => c is Behaviour b && b.isActiveAndEnabled && Equals(type.GetProperty("text")?.GetValue(c), text));
            }
            // Nullable is unwrapped, so an int? parameter parses like an int. Enums parse by name
            // with case counted; other values go through Convert.ChangeType, e.g. "3" becomes an
            // int and "true" becomes a bool.
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            return plain.IsEnum ? Enum.Parse(plain, text) : Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
        }

        private static Type GameType(string name)
        {
            // Matches the simple type name in the assembly that holds EntrypointLoaderInvoker; the
            // first match wins, and null is returned when there is none.
            return typeof(EntrypointLoaderInvoker).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
        }

        // What a player types into an input field of the live component of that class (a toggle: True or False).
        public void TypeInto(string target, string text)
        {
            // The part after the last dot names a member, which SceneFields.Field resolves on the
            // first live component. No frames run here, so the next command must advance the
            // engine.
            int dot = target.LastIndexOf('.');
            Type type = GameType(target.Substring(0, dot));
            UnityEngine.Object component = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
            if (component == null)
            {
                Out.WriteLine("no live " + target.Substring(0, dot));
                return;
            }
            object field = SceneFields.Field(component, target.Substring(dot + 1));
            if (field is InputField input)
            {
                input.text = text;
            }
            else if (field is Toggle toggle)
            {
                // bool.Parse takes True or False in any case; other text throws FormatException,
                // which Command reports.
                toggle.isOn = bool.Parse(text);
            }
            else
            {
                Out.WriteLine("no input field " + target);
            }
        }

        // The loaded scenes, the texts on screen and the board.
        public void Show()
        {
            Out.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes));
            if (WindowController.Exists) Out.WriteLine("window: " + WindowController.CurrentWindowType);
            // Levels print 1-based in LevelNum order. Stars are read from the profile only for
            // levels in the Done state.
            foreach (LevelItem item in UnityEngine.Object.FindObjectsOfType<LevelItem>().OrderBy(i => i.LevelNum))
            {
                Out.WriteLine("level " + (item.LevelNum + 1) + ": " + item.State + (item.State == LevelState.Done ? ", " + PlayerProfile.GetLevelStars(item.LevelNum) + " stars" : "") + (item.IsBlocked ? ", blocked" : ""));
            }
            foreach (Component text in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                PropertyInfo property = text.GetType().GetProperty("text");
                // Any active, enabled component with a string text property is printed, except the
                // ones under an LDCell.
                if (property != null && property.PropertyType == typeof(string) && text is Behaviour b && b.isActiveAndEnabled && text.GetComponentInParent<LDCell>() == null)
                {
                    Out.WriteLine("text " + text.name + ": " + property.GetValue(text));
                }
            }
            if (SingleScript<LDLevel>.Exists)
            {
                // The level designer's field as the level files give it, its top row first.
                var edited = SingleScript<LDLevel>.I.GetCurrentLevelModel();
                // Each newline of the level text gets the "field " prefix. TrimEnd drops trailing
                // line breaks first, so no bare prefixed line is printed.
                Out.WriteLine("field " + edited.Level.TrimEnd().Replace(Environment.NewLine, Environment.NewLine + "field "));
                Out.WriteLine("pathways " + edited.Pathways.TrimEnd().Replace(Environment.NewLine, Environment.NewLine + "pathways "));
            }
            if (SingleScript<Board>.Exists)
            {
                // The board as the player sees it, its top row first: a piece by its colour's initial and, when special, its
                // kind's (in brackets while the tutorial locks it), "." an empty cell; each cell at (x, y) on screen.
                Board board = SingleScript<Board>.I;
                List<Cell> cells = board.GetCells().ToList();
                foreach (int row in cells.Select(c => c.Position.Row).Distinct().OrderByDescending(r => r))
                {
                    Out.WriteLine("board " + string.Join(" ", cells.Where(c => c.Position.Row == row).OrderBy(c => c.Position.Col).Select(c =>
                    {
                        // The board camera's screen point, truncated to whole pixels, is in the
                        // same coordinates that touch and drag take.
                        Vector3 at = board.BoardCamera.WorldToScreenPoint(c.transform.position);
                        Item piece = c.CurrentItem;
                        // The name is the first letter of the piece's Type plus, for a special
                        // piece, the first two letters of its SpecialType.
                        string name = piece == null ? "." : piece.Type.ToString().Substring(0, 1) + (piece.SpecialType == SpecialItemType.None ? "" : piece.SpecialType.ToString().Substring(0, 2));
                        return (piece != null && !piece.CanBeTouched ? "[" + name + "]" : name) + "@" + (int)at.x + "," + (int)at.y;
                    })));
                }
            }
        }
    }
}
