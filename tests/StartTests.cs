using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstSceneLoadsTheEntrypointScene()
        {
            Game.Start();

            Assert.Contains("Entrypoint", Engine.LoadedScenes);
            Assert.Contains("Scene 'Entrypoint' loaded (Single)", Log.ToString());
        }
    }
}
