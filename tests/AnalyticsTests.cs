/*
 * Every check here is a substring test on Log.ToString(), so only the presence and order of text
 * inside one log is proven. The start test needs nothing but Game.Start. The play test enters the
 * first level, spends gold in the out-of-moves window, then leaves through the settings and waits
 * for the result window.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What the start and the play report: push registration, Google Analytics' launch, and the game's events handed to the
    // phone's analytics.
    public class AnalyticsTests : GameTest
    {
        [Fact]
        public void TheStartRegistersForPushNotifications()
        {
            Game.Start();

            Assert.Contains("Pushwoosh.RegisterForPushNotifications", Log.ToString());
            // Only the prefix of the token line is checked, so any token value passes.
            Assert.Contains("Pushwoosh token: ", Log.ToString());
        }

        [Fact]
        public void TheLaunchALevelsStartAndFinishAndAGoldSpendReachThePhonesAnalyticsWithThePlayerAndTheTicket()
        {
            // Gold is added first because the gold_spent event checked below is expected to come
            // from buying the moves boost in the out-of-moves window.
            EnterFirstLevel();
            PlayerProfile.IncreaseGold(100, false);
            // The window is opened with an OutOfMovesGameOverReason of 0 and the Score goal, and
            // Engine.Run(2f) runs before its AddMovesBoost is called.
            WindowController.I.OpenWindow(PopupType.OutOfMovesWindow, new OutOfMovesGameOverReason(0, GoalInfo.GoalType.Score));
            Engine.Run(2f);
            Game.Command("call OutOfMovesWindow.AddMovesBoost");
            // The level is ended through the settings' exit panel; RunUntil waits up to 10f for
            // GameResultWindow to become current, and the assert fails if it never does.
            Game.Command("call SceneGuiGame.OnSetClick");
            Game.Command("call ExitSettingPanel.OnClick");
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.GameResultWindow, 10f));

            string log = Log.ToString();
            // The launch event's user id is PlayerPrefsUserId with a GP_ prefix.
            Assert.Contains("GoogleAnalyticsV4.LogEvent Game Launch / Game Launch / User Id: GP_" + PlayerProfile.PlayerPrefsUserId, log);
            foreach (string name in new[] { "level_started", "gold_spent", "level_finished" })
            {
                Assert.Contains("FB.LogAppEvent " + name, log);
            }
            // This fragment closes a JSON object, so UserId, TICKET and BuildType must appear in
            // that order, with BuildType last.
            Assert.Contains("\"UserId\":\"" + PlayerProfile.PlayerPrefsUserId + "\",\"TICKET\":\"" + SingleScript<AuthProvider>.I.Ticket + "\",\"BuildType\":\"GP\"}", log);
        }
    }
}
