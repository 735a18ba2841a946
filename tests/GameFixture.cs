using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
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
            StaticState.Restore();
            Application.persistentDataPath = DataPath;
            Debug.Output = line => Log.WriteLine(line);
        }

        public void Dispose()
        {
            Engine.Shutdown();
            Debug.Output = Console.WriteLine;
        }
    }

    // The game's static state as a new process has it, put back before each test: the statics of classes that
    // have no static initializer start at their defaults (singletons, flags, the loaded save), so a test starts the
    // game as a player would.
    internal static class StaticState
    {
        private static readonly List<FieldInfo> fields = new List<FieldInfo>();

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
            foreach (Type type in types.Where(t => t.TypeInitializer == null))
            {
                fields.AddRange(type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsLiteral && !f.IsInitOnly));
            }
        }

        internal static void Restore()
        {
            foreach (FieldInfo f in fields)
            {
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
        }
    }
}
