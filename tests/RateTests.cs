using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Rating the app after a win (the rate window on the map) and rating the level on the result window.
    public class RateTests : GameTest
    {
        // A player in a later session who wins level 21 and goes on to the map: the rate window opens there.
        private void WinAndBackToMap()
        {
            PlayScoreLevelFromMap(20, 21, beforeMove: (board, move) =>
            {
                // The player's second start, the wheel already twisted today.
                SaveManager.AddSessionNum();
                SaveManager.AddSessionNum();
                SaveManager.SetDailyBonusActivationDate(DateTime.Now);
            });
            Game.Command("call GameResultWindow.Next");
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.RateAppWindow, 30f), WindowController.CurrentWindowType.ToString());
        }

        [Fact]
        public void AfterAWinTheRateWindowOpensAndFiveStarsOpenTheStorePageAndSaveTheAppRated()
        {
            WinAndBackToMap();

            Game.Command("call RateAppWindow.OnStarClick 5");
            Game.Command("wait 1");
            Game.Command("call RateAppWindow.OnRateClick");
            Game.Command("wait 2");

            Assert.Contains("Application.OpenURL: market://", Log.ToString());
            Assert.True(SaveManager.GetAppRated());
            Assert.NotEqual(PopupType.RateAppWindow, WindowController.CurrentWindowType);
        }

        [Fact]
        public void RatingTheWonLevelOnTheResultWindowSendsItsEvent()
        {
            PlayScoreLevelFromMap(20, 21);

            Game.Command("call RateLevelPanel.Rate good");

            Assert.Contains("BasicEvent: level_rated", Log.ToString());
            Assert.Contains("\"Level\":21,\"LevelRate\":\"good\"", Log.ToString());
        }
    }
}
