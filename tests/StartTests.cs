using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Platform;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        // As the editor plays an open scene; the platform stays the phone's, so the designer's playtest is not chosen.
        [Fact]
        public void ANamedSceneStartsInsteadOfSceneZeroOnThePhonesPlatform()
        {
            Assert.False(Game.Start("NoSuchScene"));
            Assert.True(Game.Start("LevelDesigner"));

            Assert.Contains("Scene 'LevelDesigner' loaded (Single)", Log.ToString());
            Assert.DoesNotContain("Scene 'Entrypoint'", Log.ToString());
            Assert.IsType<DefaultLevelModelProvider>(PlatformSpecificFactory.GetLevelModelProvider());
            Assert.IsType<GameStarter>(PlatformSpecificFactory.GetGameStarter());
        }

        [Fact]
        public void ShippedLocalizationTableGivesTheWelcomeTexts()
        {
            Game.Start();

            JsonData english = JsonMapper.ToObject(PlatformSpecificFactory.GetLocalizationsProvider().LocalizationsDictionary["EN"]);

            Assert.Contains(Enumerable.Range(0, english.Count), i => (string)english[i]["Key"] == "main_screen.button_connect");
            Assert.True(PlatformSpecificFactory.GetLocalizationsProvider().IsReady);
        }

        // The start goes through Entrypoint and the loading screen to the welcome screen on its own.
        [Fact]
        public void StartReachesTheWelcomeScreen()
        {
            Game.Start();

            Assert.Contains("WelcomeScene", Engine.LoadedScenes);
            Assert.Contains("SceneLoader", Engine.LoadedScenes);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SceneGuiWelcom>());
            Assert.Contains("Profile ready: ", Log.ToString());
        }

        // A new player's first Play opens the guest window, whose Play starts the first level.
        [Fact]
        public void PlayGoesThroughTheGuestWindowToTheFirstLevel()
        {
            Game.Start();

            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Assert.Equal(PopupType.GuestWindow, WindowController.CurrentWindowType);
            Game.Command("call GuestWindow.OnPlayClick");
            Game.Command("wait 5");

            Assert.Contains("Game", Engine.LoadedScenes);
            Assert.True(SaveManager.GetGuestWindowWasOpened());
        }

        // Play tapped while a Facebook sign-in runs is ignored, and the window still takes taps.
        [Fact]
        public void PlayTappedWhileSigningInLeavesInputOn()
        {
            Game.Start();
            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Action<FB_Result> tap = result => Game.Command("call GuestWindow.OnPlayClick");
            SPFacebook.OnAuthCompleteAction += tap;
            FacebookController.I.TryLogin(success => { });
            SPFacebook.OnAuthCompleteAction -= tap;

            Assert.Equal(PopupType.GuestWindow, WindowController.CurrentWindowType);
            Assert.True(EventSystemController.EventSystem.enabled);
        }

        // A player with progress (the backend knows a won level) goes to the map.
        [Fact]
        public void PlayerWithProgressGoesToTheMap()
        {
            WithServerData("{\"/api/UserProgress/GetBestResults\":[{\"Level\":0,\"Score\":900,\"Stars\":2}]}", () =>
            {
                Game.Start();
                Game.Command("call SceneGuiWelcom.OnPlayClick");
                Game.Command("call GuestWindow.OnPlayClick");
                Game.Command("wait 5");

                Assert.False(PlayerProfile.IsNewPlayer());
                Assert.Contains("AdventureScene", Engine.LoadedScenes);
                // The server numbers levels from 0: its level 0 is the map's first.
                Assert.Equal(LevelState.Done, LevelItemsProvider.I.GetLevelItemGlobal(0).State);
                Assert.Equal(2, PlayerProfile.GetLevelStars(0));
                Assert.Equal(LevelState.Opened, LevelItemsProvider.I.GetLevelItemGlobal(1).State);
            });
        }

        // The server names no newer client, so the check lets play go on.
        [Fact]
        public void VersionCheckAgainstTheServerLetsPlayGoOn()
        {
            Game.Start();

            Assert.Contains("Required version : ", Log.ToString());
            Assert.DoesNotContain("Show update client window", Log.ToString());
            Assert.NotEqual(PopupType.UpdateClientWindow, WindowController.CurrentWindowType);
        }

        // A required version above this client's (0.1.75) opens the update window with no way past it.
        [Fact]
        public void RequiredNewerVersionOpensTheUpdateWindow()
        {
            WithServerData("{\"/api/ClientVersion/GetRequiredAndroid\":\"0.1.80\"}", () =>
            {
                Game.Start();
                Game.Command("wait 2");

                Assert.Contains("Show update client window : has required updates - True", Log.ToString());
                Assert.Equal(PopupType.UpdateClientWindow, WindowController.CurrentWindowType);
            });
        }

        // Rule: a version part that is not a number counts as 0, and a longer client version with equal parts is actual.
        [Fact]
        public void VersionComparisonGoesPartByPart()
        {
            Assert.True(CurrentVersion.IsActual("0.1.75"));
            Assert.True(CurrentVersion.IsActual("0.1"));
            Assert.False(CurrentVersion.IsActual("0.1.76"));
            Assert.False(CurrentVersion.IsActual("0.2.x"));
            Assert.True(CurrentVersion.IsActual("0.0.99"));
        }

        // Error path: with the backend out of reach the login fails and the game goes on offline.
        [Fact]
        public void UnreachableBackendStartsOffline()
        {
            string host = GameServer.Server.Host;
            GameServer.Server.Host = "nowhere.invalid";
            try
            {
                Game.Start();

                Assert.Contains("Login failed so go offline", Log.ToString());
                Assert.Contains("WelcomeScene", Engine.LoadedScenes);
            }
            finally
            {
                GameServer.Server.Host = host;
            }
        }

        // Backend sync: the player's messages from the backend reach the messenger list and the unseen count.
        [Fact]
        public void BackendMessagesReachTheMailList()
        {
            int unseen = -1;
            Action<int> counter = n => unseen = n;
            ProxyOrganism.MailChanged_Event += counter;
            WithServerData("{\"/api/SystemMessage/GetAllMessages\":[{\"Id\":\"m1\",\"Type\":\"ApprovedLiveRequest\",\"SenderId\":\"f1\",\"Comment\":\"\"},{\"Id\":\"m2\",\"Type\":\"ApprovedBlockerHelpRequest\",\"SenderId\":\"f2\",\"Comment\":\"\"}]}", () =>
            {
                Game.Start();
                var proxy = SingleScript<ProxyOrganism>.I;
                Assert.Equal(2, proxy.GetMailList().Count);

                proxy.SeenMessage(proxy.GetMailList()[0]);
                NSSingleton<BlockerController>.I.ResetKeys();

                Assert.Single(proxy.GetMailList());
                Assert.Equal(MailType.ApprovedLiveRequest, proxy.GetMailList()[0].MessageType);
                Assert.Equal(1, unseen); // the login prompt the guest has not seen yet
            });
            ProxyOrganism.MailChanged_Event -= counter;
        }

        // Platform pick: the Android build pays through store billing and never through DebugPayments.
        [Fact]
        public void AndroidBuildPaysThroughTheStoreNotTheDebugPayments()
        {
            Game.Start();

            Assert.IsType<MobilePayments>(PlatformSpecificFactory.CreatePaymentSystem());
            Assert.IsType<GameStarter>(PlatformSpecificFactory.GetGameStarter());
            Assert.StartsWith("market://details?id=", PlatformSpecificFactory.GetStoreURL());
        }
    }
}
