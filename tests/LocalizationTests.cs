/*
 * Walks a new player through the first session by game commands: welcome screen, guest play, first
 * board, six popups, then leaving the level through settings. On each screen, Look collects the
 * text of every active TextMeshPro label into one list. The test then asserts that known English
 * sentences appear and that no text still looks like a raw key. A second test creates the Localize
 * prefab and checks that FontsForLocalizationProvider knows its font name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The texts a player reads: every screen shows the English text of its keys, in the fonts the fonts data knows.
    public class LocalizationTests : GameTest
    {
        [Fact]
        public void TheScreensOfANewPlayersFirstLevelShowEnglishTextsAndNoKey()
        {
            var shown = new List<string>();
            // Each call appends the texts of the TextMeshProUGUI objects that are active and
            // enabled at that moment, so the list builds up across screens and may hold a text
            // more than once.
            void Look() => shown.AddRange(Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Where(t => t.isActiveAndEnabled).Select(t => t.text));
            Game.Start();
            Look();
            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Look();
            Game.Command("call GuestWindow.OnPlayClick");
            Assert.True(Engine.RunUntil(() => SingleScript<Board>.Exists, 30f));
            Game.Command("wait 4");
            Look();
            Game.Command("call Tutorial.SkipTutorial");
            var reason = new OutOfMovesGameOverReason(0, GoalInfo.GoalType.Score);
            // Each popup opens with its own parameter; only the out-of-moves window gets one, a
            // score-goal reason built with 0.
            foreach ((PopupType type, object param) in new (PopupType, object)[] { (PopupType.StartLevelWindow, null), (PopupType.GetLivesWindow, null),
                (PopupType.BuyGoldWindow, null), (PopupType.QuestsWindow, null), (PopupType.MessengerWindow, null), (PopupType.OutOfMovesWindow, reason) })
            {
                WindowController.I.OpenWindow(type, param);
                // Two seconds let the window open before its type and texts are read; the one
                // second after closing lets it go before the next one opens.
                Engine.Run(2f);
                Assert.Equal(type, WindowController.CurrentWindowType);
                Look();
                WindowController.I.CloseWindow();
                Engine.Run(1f);
            }
            Game.Command("call SceneGuiGame.OnSetClick");
            Look();
            Game.Command("call ExitSettingPanel.OnClick");
            Assert.True(Engine.RunUntil(() => WindowController.CurrentWindowType == PopupType.GameResultWindow, 10f));
            Look();

            Assert.Contains("Swap two pieces to match three of a colour", shown);
            Assert.Contains("Level 1", shown);
            Assert.Contains("Out of moves!", shown);
            Assert.Contains("You didn't reach the target score", shown);
            // A whole text that is a lowercase dotted name, "witch" followed by a digit, or
            // TIMER_UI_TIME_LEFT is taken as a key that was shown untranslated.
            Assert.DoesNotContain(shown, text => Regex.IsMatch(text, @"^([a-z0-9_]+\.[a-z0-9_.]+|witch\d|TIMER_UI_TIME_LEFT)$"));
        }

        // A text is made with a font the fonts data knows, so that a text's font is swapped for the language's (the
        // timer's and the loading hint's).
        [Fact]
        public void ATextsFontIsOneOfTheFontsData()
        {
            Game.Start();
            Localize label = Object.Instantiate(Resources.Load<Localize>("Localize"));

            // A null result means the fonts data has no entry for the label's font.
            Assert.NotNull(FontsForLocalizationProvider.I.GetByCurrentFontName(label.Text.font.name));
        }
    }
}
