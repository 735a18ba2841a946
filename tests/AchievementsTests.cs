/*
 * Runs one scenario through the game's command strings and checks it twice: first in this run's
 * Log, then in the output of a second host process started by RunHostProcess. The second run gets
 * no gold commands, so the Millionaire line it must print has to come from what the first run left
 * behind.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Google Play Games: signing in from the settings, the achievements row and screen, and the sign-in kept for the next start.
    public class AchievementsTests : GameTest
    {
        [Fact]
        public void SigningInFromTheSettingsShowsTheAchievementsWhereGoldSpentCountsAndTheNextStartIsStillSignedIn()
        {
            Game.Start();
            // The saves are cleared after Game.Start and rebuilt as one finished level (score 100,
            // one star) with the start dialog marked as shown, all before PlayerProfile.Init; the
            // settings window then opens on that profile.
            SaveManager.DeleteAll();
            SaveManager.SaveLevelProgress(0, new LevelStats { State = LevelState.Done, Score = 100, Stars = 1 });
            SaveManager.SaveIsStartDialogShown(true);
            PlayerProfile.Init();
            WindowController.I.OpenWindow(PopupType.SettingsWindow);
            Engine.Run(1f);
            // Before the Google Play panel is clicked, the settings window must not contain an
            // AchievementsSettingPanel; the assert after the click is the first place one is
            // expected.
            Assert.Null(WindowController.I.FocusWindow.GetComponentInChildren<AchievementsSettingPanel>());

            Game.Command("call GooglePlaySettingPanel.OnClick");
            Game.Command("wait 1");
            Assert.NotNull(WindowController.I.FocusWindow.GetComponentInChildren<AchievementsSettingPanel>());
            // Gold is raised by 50 and then lowered by 20, so the expected Millionaire figure of
            // 20 is the amount DecreaseGold took, not the 50 that was added.
            PlayerProfile.IncreaseGold(50, false);
            PlayerProfile.DecreaseGold(20);
            Game.Command("call AchievementsSettingPanel.OnClick");
            Assert.Contains("Google Play achievements: Millionaire 20", Log.ToString());

            // The second run goes through SceneGuiWelcom's and GuestWindow's play buttons, waits
            // 15, then opens the settings and the achievements, and its output must show the same
            // line.
            string output = RunHostProcess("call SceneGuiWelcom.OnPlayClick", "call GuestWindow.OnPlayClick", "wait 15", "call SettingsButton.OnClick", "call AchievementsSettingPanel.OnClick");
            Assert.Contains("Google Play achievements: Millionaire 20", output);
        }
    }
}
