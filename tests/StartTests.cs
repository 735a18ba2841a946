using System;
using System.Linq;
using Assets.Scripts.Platform;
using LitJson;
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

            Assert.Contains("Scene 'Entrypoint' loaded (Single)", Log.ToString());
        }

        [Fact]
        public void SceneTableHoldsEverySceneTheLoaderNames()
        {
            var names = Host.SceneTable.Scenes.Select(s => s.Name).ToList();

            foreach (Scenes scene in Enum.GetValues(typeof(Scenes)))
            {
                if (scene != Scenes.None)
                {
                    Assert.Contains(scene.ToString(), names);
                }
            }
            Assert.Contains("SceneLoader", names);
        }

        [Fact]
        public void AndroidBuildTalksToTheBackendTheServerStandInAnswers()
        {
            Game.Start();

            var config = PlatformSpecificFactory.CreateConfig();
            var reply = new WWW(config.GetBackendLink() + "/api/Session/GetBackendDateTime");

            Assert.IsType<AndroidConfig>(config);
            Assert.Null(reply.error);
            Assert.True(DateTime.TryParse(reply.text, out _));
        }

        [Fact]
        public void ShippedLocalizationTableGivesTheWelcomeTexts()
        {
            Game.Start();

            JsonData english = JsonMapper.ToObject(PlatformSpecificFactory.GetLocalizationsProvider().LocalizationsDictionary["EN"]);

            Assert.Contains(Enumerable.Range(0, english.Count), i => (string)english[i]["Key"] == "main_screen.button_connect");
            Assert.True(PlatformSpecificFactory.GetLocalizationsProvider().IsReady);
        }
    }
}
