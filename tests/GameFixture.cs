using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Assets.Scripts.Gameplay;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts the game anew through the host, with a save folder of its own.
    public abstract class GameTest : IDisposable
    {
        protected readonly Host.Game Game = new Host.Game { Out = new StringWriter() };
        protected readonly StringWriter Log = new StringWriter();
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            // The save folder is set first: restoring the statics may run a static constructor that reads the save.
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
            StaticState.Restore();
            UnityEngine.Random.InitState(1);
            StaticState.LoadSave();
            Debug.Output = line => Log.WriteLine(line);
        }

        // The game-server stand-in holding this stored data (GAME_SERVER_DATA, path to reply) while the play runs.
        protected void WithServerData(string json, Action play)
        {
            string data = Path.Combine(DataPath, "server.json");
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(data, json);
            Environment.SetEnvironmentVariable("GAME_SERVER_DATA", data);
            try
            {
                play();
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null);
            }
        }

        // The scene the host process is started with (none: scene 0).
        protected string HostScene;

        // A new player's Play goes straight to level 1; the goal banner closes by itself.
        protected void EnterFirstLevel(bool skipTutorial = true)
        {
            // A new player, with an empty save.
            Game.Start();
            SaveManager.DeleteAll();
            PlayerProfile.Init();
            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Game.Command("wait 3");
            Game.Command("call GuestWindow.OnPlayClick");
            for (int i = 0; i < 30 && !SingleScript<Board>.Exists; i++)
            {
                Game.Command("wait 1");
            }
            Assert.True(SingleScript<Board>.Exists, Log.ToString());
            Game.Command("wait 4");
            if (skipTutorial)
            {
                // The level's tutorial, skipped as its skip button does.
                Game.Command("call Tutorial.SkipTutorial");
                Game.Command("wait 1");
            }
        }

        // The map of a player (past the start dialog) whose save holds the given number of won levels (and what `save`
        // adds).
        protected void OpenMap(int levelsWon = 0, Action save = null)
        {
            Game.Start();
            SaveManager.DeleteAll();
            for (int level = 0; level < levelsWon; level++)
            {
                SaveManager.SaveLevelProgress(level, new LevelStats { State = LevelState.Done, Score = 100, Stars = 1 });
            }
            SaveManager.SaveIsStartDialogShown(true);
            save?.Invoke();
            PlayerProfile.Init();
            NSSingleton<BlockerController>.I.Load();
            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Game.Command("call GuestWindow.OnPlayClick");
            Assert.True(Engine.RunUntil(() => MapWorldsSetter.Exists && MapWorldsSetter.I.isInited, 30f));
            Engine.Run(2f);
        }

        // From the map of a player who has won the levels before it, a score level played to its end: the score given
        // (5000 wins), then its last move (which beforeMove sees first); it ends on the result or out-of-moves window.
        protected void PlayScoreLevelFromMap(int levelsWon, int level, int score = 5000, Action<Board, SuggestionInfo> beforeMove = null)
        {
            OpenMap(levelsWon);
            Game.Command("call LevelItem#" + level + ".OnClick");
            Game.Command("wait 2");
            Game.Command("call StartLevelWindow.StartLevel");
            Assert.True(Engine.RunUntil(() => SingleScript<Board>.Exists && SingleScript<Board>.I.CanTouch, 30f));
            Game.Command("wait 4");
            Board board = SingleScript<Board>.I;
            SuggestionInfo move = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[] { new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty) });
            beforeMove?.Invoke(board, move);
            SingleScript<GameController>.I.AddScore(score);
            board.MovesLeft = 1;
            Func<Position, Vector2> screen = p => board.BoardCamera.WorldToScreenPoint(board.transform.position + board.GetBoardCoordinates(p));

            Game.Drag(screen(move.MoveFromPosition), screen(move.MoveToPosition));
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.GameResultWindow
                || WindowController.CurrentWindowType == PopupType.OutOfMovesWindow, 60f));
        }

        // A fresh start of the host as its own process (the game's statics are those of one run) with this test's save
        // folder: the player's commands, then the end of its input, and what the host printed.
        protected string RunHostProcess(params string[] commands)
        {
            var info = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Host.Game).Assembly.Location + "\" " + HostScene)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            info.Environment["GAME_PERSISTENT_DATA_PATH"] = DataPath;
            using (var host = System.Diagnostics.Process.Start(info))
            {
                host.StandardInput.WriteLine(string.Join("\n", commands));
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(120000));
                return output;
            }
        }

        public void Dispose()
        {
            Engine.Shutdown();
            Debug.Output = Console.WriteLine;
        }
    }

    // The game's static state as a new process has it, put back before each test, so that a test starts the game as
    // a player would: every static field that no static initializer sets starts at its default (singletons, flags);
    // the collections and events that field initializers make get back the items and handlers they were made with;
    // and SaveManager's static constructor, which loads the save, runs again against the test's own save folder.
    internal static class StaticState
    {
        private static readonly List<FieldInfo> fields = new List<FieldInfo>();
        private static readonly List<(FieldInfo Field, object Value, object[] Items)> made = new List<(FieldInfo, object, object[])>();

        [ModuleInitializer]
        internal static void Find()
        {
            var types = new HashSet<Type>();
            foreach (Type type in new[] { typeof(EntrypointLoader).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes()))
            {
                for (Type t = type; t != null && !t.ContainsGenericParameters && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                {
                    types.Add(t);
                }
            }
            foreach (Type type in types)
            {
                HashSet<FieldInfo> initialized = SetByInitializer(type);
                fields.AddRange(type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsLiteral && !f.IsInitOnly && !initialized.Contains(f)));
                // Only the initializers of types without a static constructor are run here: those set fields alone.
                if ((type.Attributes & TypeAttributes.BeforeFieldInit) != 0)
                {
                    foreach (FieldInfo f in initialized.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(ICollection).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray))
                    {
                        object value = f.GetValue(null);
                        made.Add((f, value, value is IEnumerable items ? items.Cast<object>().ToArray() : null));
                    }
                }
            }
        }

        // The static fields that the type's static initializer stores to (the stsfld instructions of its IL).
        private static HashSet<FieldInfo> SetByInitializer(Type type)
        {
            var set = new HashSet<FieldInfo>();
            byte[] il = type.TypeInitializer?.GetMethodBody()?.GetILAsByteArray();
            if (il == null)
            {
                return set;
            }
            Dictionary<short, OpCode> codes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => (OpCode)f.GetValue(null)).ToDictionary(c => c.Value);
            for (int i = 0; i < il.Length;)
            {
                OpCode code = il[i] == 0xFE ? codes[(short)(0xFE00 | il[i + 1])] : codes[il[i]];
                i += code.Size;
                if (code == OpCodes.Stsfld)
                {
                    set.Add(type.Module.ResolveField(BitConverter.ToInt32(il, i), type.IsGenericType ? type.GetGenericArguments() : null, null));
                }
                i += code.OperandType == OperandType.InlineSwitch ? 4 + 4 * BitConverter.ToInt32(il, i)
                    : code.OperandType == OperandType.InlineNone ? 0
                    : code.OperandType == OperandType.ShortInlineBrTarget || code.OperandType == OperandType.ShortInlineI || code.OperandType == OperandType.ShortInlineVar ? 1
                    : code.OperandType == OperandType.InlineVar ? 2
                    : code.OperandType == OperandType.InlineI8 || code.OperandType == OperandType.InlineR ? 8
                    : 4;
            }
            return set;
        }

        internal static void Restore()
        {
            foreach (FieldInfo f in fields)
            {
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
            foreach ((FieldInfo field, object value, object[] items) in made)
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(null, value);
                }
                if (items == null)
                {
                    continue;
                }
                value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
                foreach (object item in items)
                {
                    if (value is IDictionary dictionary)
                    {
                        Type pair = item.GetType();
                        dictionary.Add(pair.GetProperty("Key").GetValue(item), pair.GetProperty("Value").GetValue(item));
                    }
                    else
                    {
                        (value.GetType().GetMethod("Add") ?? value.GetType().GetMethod("Enqueue")).Invoke(value, new[] { item });
                    }
                }
            }
        }

        // The first call is the constructor's first run, unless Restore already ran it; the constructor then runs again
        // (called by its address, as reflection does not call a static constructor).
        internal static unsafe void LoadSave()
        {
            RuntimeHelpers.RunClassConstructor(typeof(SaveManager).TypeHandle);
            ((delegate*<void>)typeof(SaveManager).TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }
}
