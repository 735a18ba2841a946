using System;
using System.IO;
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
            Application.persistentDataPath = DataPath;
            Debug.Output = line => Log.WriteLine(line);
        }

        public void Dispose()
        {
            Engine.Shutdown();
            Debug.Output = Console.WriteLine;
        }
    }
}
