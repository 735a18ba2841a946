using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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
            UnityEngine.Random.InitState(1);
            Application.persistentDataPath = DataPath;
            Debug.Output = line => Log.WriteLine(line);
        }

        public void Dispose()
        {
            Engine.Shutdown();
            Debug.Output = Console.WriteLine;
        }
    }

    // The game's static state as a new process has it, put back before each test, so that a test starts the game as
    // a player would: every static field that no static initializer sets starts at its default (singletons, flags,
    // the loaded save); the fields static initializers set are left as they are.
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
            foreach (Type type in types)
            {
                HashSet<FieldInfo> initialized = SetByInitializer(type);
                fields.AddRange(type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsLiteral && !f.IsInitOnly && !initialized.Contains(f)));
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
        }
    }
}
