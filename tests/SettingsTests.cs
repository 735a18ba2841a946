/*
 * Drives the settings window by command. On the map and inside level 9, the panel's rows must
 * equal EveryRow in order. The privacy and support rows open their links, and exit ends a level
 * with a result screen or takes the map back to the welcome scene. A second test sets the music
 * slider and the sound switch, closes the window and checks both the saved SoundSet and the slider
 * when reopened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Custom;
using Xunit;

namespace Game.Tests
{
    // The settings window: its rows in a level and on the map, the sound settings it saves, and exit.
    public class SettingsTests : GameTest
    {
        private static string[] Rows()
        {
            // Returns the type names of the ISettingPanel children of the focused window in
            // hierarchy order, so comparing with EveryRow also checks the order.
            return WindowController.I.FocusWindow.GetComponentsInChildren<ISettingPanel>().Select(p => p.GetType().Name).ToArray();
        }

        private static readonly string[] EveryRow = { "SoundSettingPanel", "MusicSettingPanel", "GooglePlaySettingPanel", "PrivacySettingsPanel", "SupportSettingsPanel", "ExitSettingPanel" };

        // Level 9 has no tutorial: a player past the second world's blocker plays it from the map.
        [Fact]
        public void TheMapsAndALevelsSettingsListEveryRowOpenTheirLinksAndExitLeavesEach()
        {
            // The callback saves the blocker at index 1 as unblocked by a friend, which lets the
            // map open on level 8.
            OpenMap(8, () => SaveManager.SaveBlockerState(BlockerState.UnblockedByFriend, 1));

            Game.Command("call SettingsButton.OnClick");
            Assert.Equal(EveryRow, Rows());
            Game.Command("call PrivacySettingsPanel.OnClick");
            Game.Command("call SupportSettingsPanel.OnClick");
            // Both link rows are checked through the OpenURL lines they leave in the log.
            Assert.Contains("Application.OpenURL: http://games-studio.example/rollingyarn/policy.txt", Log.ToString());
            Assert.Contains("Application.OpenURL: mailto:info@games-studio.example", Log.ToString());
            Game.Command("call SettingsWindow.OnCloseClick");

            Game.Command("call LevelItem#9.OnClick");
            Game.Command("call StartLevelWindow.StartLevel");
            // Waits until the board takes touches before opening the level's settings.
            Assert.True(Engine.RunUntil(() => SingleScript<Board>.Exists && SingleScript<Board>.I.CanTouch, 30f));
            Game.Command("call SceneGuiGame.OnSetClick");
            Assert.Equal(EveryRow, Rows());
            Game.Command("call ExitSettingPanel.OnClick");
            // Inside a level, the exit row first opens GameExitWindow, which then gives way to the
            // result window.
            Assert.Equal(PopupType.GameExitWindow, WindowController.CurrentWindowType);
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.GameResultWindow, 10f));
            Game.Command("call GameResultWindow.Exit");
            Assert.True(Engine.RunUntil(() => MapWorldsSetter.Exists && MapWorldsSetter.I.isInited, 30f));
            Game.Command("wait 3");

            Game.Command("call SettingsButton.OnClick");
            Game.Command("call ExitSettingPanel.OnClick");
            // On the map, the exit row leaves for WelcomeScene.
            Assert.True(Engine.RunUntil(() => Engine.LoadedScenes.Contains("WelcomeScene"), 10f));
            // No coroutine may have failed to start anywhere in the run.
            Assert.DoesNotContain("Coroutine couldn't be started", Log.ToString());
        }

        [Fact]
        public void TheMusicSliderAndTheSoundSwitchAreSavedAsSetAndShownAgain()
        {
            Game.Start();
            WindowController.I.OpenWindow(PopupType.SettingsWindow);
            Engine.Run(1f);
            var music = WindowController.I.FocusWindow.GetComponentInChildren<MusicSettingPanel>();
            music.GetComponentInChildren<CustomSlider>().Set(0.5f, false);
            music.OnSliderPointerDown();
            music.OnSliderPointerDown();
            Game.Command("call SoundSettingPanel.OnClick");
            Game.Command("call SettingsWindow.OnCloseClick");

            SoundSet saved = SaveManager.GetSoundSet();
            Assert.Equal(0.5f, saved.MusicVolume);
            // The sound switch, on at the start, is saved as off after one click; the slider's 0.5
            // is saved as the music volume.
            Assert.False(saved.CanPlaySounds);
            WindowController.I.OpenWindow(PopupType.SettingsWindow);
            Engine.Run(1f);
            // The value is read through the panel found before closing, so it checks that the 0.5
            // is shown again.
            Assert.Equal(0.5f, music.GetComponentInChildren<CustomSlider>().value);
        }
    }
}
