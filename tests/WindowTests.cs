/*
 * Tests windows in two ways. Some tests run the game in a separate host process with
 * RunHostProcess and parse the output it prints for each command. Others build a bare
 * WindowController through StartWindows, record its three static events into lists, and drive
 * open, close, sequence, preload and load calls with Engine.Run in between. Dispose unsubscribes
 * those handlers, so a later test's events never reach a finished test's lists. The tests that
 * need the full Game scene, localization, quests or rating start the whole game instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The popup windows (the hardware back on the welcome screen, and WindowController's rules).
    public class WindowTests : GameTest, System.IDisposable
    {
        [Fact]
        public void EscapeOnTheWelcomeScreenAsksToLeaveAndPlayOrASecondEscapeKeepsPlaying()
        {
            // The output is split on each echoed "> show", and the first piece is dropped, so
            // shows[i] is what the i-th show printed. The sequence is: no window, exit window,
            // closed by Play, exit window again, and then a second escape closes it.
            string output = RunHostProcess("show", "key escape", "show", "call ApplicationExitWindow.OnPlayClick", "show",
                "key escape", "show", "key escape", "show");

            string[] shows = output.Split("> show").Skip(1).ToArray();
            Assert.Contains("scenes: SceneLoader, WelcomeScene\nwindow: None\n", shows[0]);
            Assert.Contains("window: ApplicationExitWindow\n", shows[1]);
            Assert.Contains("scenes: SceneLoader, WelcomeScene\nwindow: None\n", shows[2]);
            Assert.Contains("window: ApplicationExitWindow\n", shows[3]);
            Assert.Contains("window: None\n", shows[4]);
        }

        [Fact]
        public void QuitOnTheExitWindowQuitsTheGame()
        {
            // Quitting ends the process, so the quit call is echoed but the show after it never
            // is.
            string output = RunHostProcess("key escape", "call ApplicationExitWindow.OnQuitClick", "show");

            Assert.Contains("> call ApplicationExitWindow.OnQuitClick", output);
            Assert.DoesNotContain("> show", output);
        }

        /// <summary>
        /// These lists hold, in firing order, the arguments of Opened_Event, Hide_Event and
        /// LastWindowInSequenceClose_Event; the tests compare them to exact lists, so an extra
        /// firing fails a test.
        /// </summary>
        private readonly List<object> opened = new List<object>();
        private readonly List<object> hidden = new List<object>();
        private readonly List<PopupType> lastClosed = new List<PopupType>();

        // The windows canvas and the event system the loader scene holds (the controller makes itself).
        private WindowController StartWindows()
        {
            // The canvas and event system are created before WindowController.I is first read, and
            // the handlers are attached before any window opens, so the first Opened event is
            // recorded.
            new GameObject("WindowsCanvas").AddComponent<WindowsContainer>();
            new GameObject("EventSystem").AddComponent<EventSystemController>();
            WindowController.Opened_Event += opened.Add;
            WindowController.Hide_Event += hidden.Add;
            WindowController.LastWindowInSequenceClose_Event += lastClosed.Add;
            return WindowController.I;
        }

        /// <summary>
        /// The class lists System.IDisposable again, so the interface maps to this public Dispose,
        /// which hides the base one; it unsubscribes first and then runs the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            WindowController.Opened_Event -= opened.Add;
            WindowController.Hide_Event -= hidden.Add;
            WindowController.LastWindowInSequenceClose_Event -= lastClosed.Add;
            base.Dispose();
        }

        [Fact]
        public void OpenWindowShowsThePrefabsWindowAndCloseWindowHidesIt()
        {
            WindowController windows = StartWindows();

            windows.OpenWindow(PopupType.ApplicationExitWindow, null, 0.1f);
            // IsActiveUI is already true on return from OpenWindow, before any frame runs; the
            // window itself is checked after a second.
            Assert.True(windows.IsActiveUI);
            Engine.Run(1f);

            Assert.IsType<ApplicationExitWindow>(windows.FocusWindow);
            Assert.True(windows.FocusWindow.gameObject.activeSelf);
            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.CurrentWindowType);
            Assert.Equal(new object[] { windows.FocusWindow }, opened);

            ApplicationExitWindow window = (ApplicationExitWindow)windows.FocusWindow;
            // Closing the only open window records it once in hidden, and it ends its sequence, so
            // its type is recorded once in lastClosed.
            window.OnPlayClick();
            Engine.Run(1f);

            Assert.False(window.gameObject.activeSelf);
            Assert.False(windows.IsActiveUI);
            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
            Assert.Equal(new object[] { window }, hidden);
            Assert.Equal(new[] { PopupType.ApplicationExitWindow }, lastClosed);
        }

        // Each window that its callers open without an argument shows in the Game scene with nothing thrown, and
        // closes. (The others are told what to show: a result, a blocker, a reason, a pack, a version check.)
        [Fact]
        public void EveryWindowOpenedWithoutAnArgumentShowsWithoutAnErrorAndCloses()
        {
            Game.Start();
            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Game.Command("call GuestWindow.OnPlayClick");
            Game.Command("wait 10");
            // Each type not in told must become the current window within 2 seconds and is then
            // closed. Any "Exception" in the log fails the test, and the whole log is shown as the
            // message.
            var told = new[] { PopupType.None, PopupType.GameResultWindow, PopupType.BlockerWindow, PopupType.GoldPackSuggesterWindow,
                PopupType.InviteFriendsWindow, PopupType.OutOfMovesWindow, PopupType.PurchaseHandlerWindow, PopupType.UpdateClientWindow,
                PopupType.SaleWindow, PopupType.SocialNetworkConnectionWindow };
            foreach (PopupType type in System.Enum.GetValues(typeof(PopupType)).Cast<PopupType>().Except(told))
            {
                WindowController.I.OpenWindow(type);
                Engine.Run(2f);
                Assert.Equal(type, WindowController.CurrentWindowType);
                WindowController.I.CloseWindow();
                Engine.Run(1f);
            }
            Assert.True(!Log.ToString().Contains("Exception"), Log.ToString());
        }

        [Fact]
        public void ClosingInSequenceOpensTheRootAgainAndClosingPlainlyDropsIt()
        {
            WindowController windows = StartWindows();
            windows.OpenWindow(PopupType.ApplicationExitWindow);
            // The exit window is the root under UpdateClientWindow; CloseWindowInSequence reopens
            // that root and leaves lastClosed empty because the sequence goes on.
            windows.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.ApplicationExitWindow, false);
            Engine.Run(1f);
            Assert.Equal(PopupType.UpdateClientWindow, WindowController.CurrentWindowType);
            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.PreviousWindowType);
            Assert.True(windows.SequenceContains(PopupType.ApplicationExitWindow));

            windows.CloseWindowInSequence();
            Engine.Run(1f);
            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.CurrentWindowType);
            Assert.Empty(lastClosed);

            windows.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.ApplicationExitWindow, false);
            // A plain CloseWindow drops the root as well, leaving no focused window and recording
            // UpdateClientWindow once as the last of its sequence.
            windows.CloseWindow();
            Engine.Run(2f);
            Assert.Null(windows.FocusWindow);
            Assert.False(windows.SequenceContains(PopupType.ApplicationExitWindow));
            Assert.Equal(new[] { PopupType.UpdateClientWindow }, lastClosed);
        }

        [Fact]
        public void ClosingTwoInSequenceSkipsTheRootUnderTheTop()
        {
            WindowController windows = StartWindows();
            windows.OpenWindow(PopupType.GuestWindow);
            windows.OpenWindowInSequence(PopupType.ApplicationExitWindow, PopupType.GuestWindow);
            windows.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.ApplicationExitWindow, false);
            bool called = false;

            // Of the chain Guest, then Exit, then Update, closing two removes Update and Exit, so
            // the chain lands on Guest and the callback runs.
            windows.CloseWindowInSequence(2, () => called = true);
            Engine.Run(3f);

            Assert.Equal(PopupType.GuestWindow, WindowController.CurrentWindowType);
            Assert.True(called);
        }

        [Fact]
        public void PreloadingMakesTheWelcomeWindowsBeforeTheyOpen()
        {
            WindowController windows = StartWindows();

            windows.PreloadAllWindows();
            // The preload is not complete on return and is complete after half a second. A client
            // count of zero means every load has finished, and the exit window exists, found
            // including inactive children, but is not focused.
            Assert.False(windows.preloadAnywayPopupsLoaded);
            Engine.Run(0.5f);

            Assert.True(windows.preloadAnywayPopupsLoaded);
            Assert.Equal(0, windows.uiBundleClientsCount);
            Assert.NotNull(windows.CanvasTransform.GetComponentInChildren<ApplicationExitWindow>(true));
            Assert.Null(windows.FocusWindow);
        }

        [Fact]
        public void OnceEveryWindowMayPreloadTheSharedLeaderboardAndMiniMapAreMadeToo()
        {
            WindowController windows = StartWindows();
            // Once canPreloadWindows is set, preloading also makes two LeaderBoardWidget instances
            // and a MiniMap.
            windows.canPreloadWindows = true;

            windows.PreloadAllWindows();
            Engine.Run(0.5f);

            Assert.Equal(0, windows.uiBundleClientsCount);
            Assert.Equal(2, windows.CanvasTransform.GetComponentsInChildren<LeaderBoardWidget>(true).Length);
            Assert.NotNull(windows.CanvasTransform.GetComponentInChildren<MiniMap>(true));
        }

        [Fact]
        public void SceneLoadClosesTheOpenWindowBeforeItIsReady()
        {
            WindowController windows = StartWindows();
            windows.OpenWindowInSequence(PopupType.ApplicationExitWindow, PopupType.GuestWindow);
            Engine.Run(1f);

            // Load clears IsReady until a second has run; by then the open exit window is closed
            // and its Guest root is gone from the sequence.
            windows.Load();
            Assert.False(windows.IsReady);
            Engine.Run(1f);

            Assert.True(windows.IsReady);
            Assert.Null(windows.FocusWindow);
            Assert.False(windows.SequenceContains(PopupType.GuestWindow));
        }

        [Fact]
        public void ALabelShowsTheTextOfTheKeyWrittenIntoItWhenItsLocalizeIsReset()
        {
            Game.Start();
            Localize label = Object.Instantiate(Resources.Load<Localize>("Localize"));

            // The key main_screen.button_connect is written as the label's text; resetting the
            // localization replaces it with "Connect" within 0.1 seconds.
            label.Text.text = "main_screen.button_connect";
            label.ResetLocalizationText();
            Engine.Run(0.1f);

            Assert.Equal("Connect", label.Text.text);
        }

        [Fact]
        public void TheQuestsWindowShowsEachActiveQuestInAnItemAndHidesTheItemOfAClaimedOne()
        {
            Game.Start();
            // Saved data is deleted first, so LoadQuests starts fresh and there is one item per
            // MAX_QUESTS.
            SaveManager.DeleteAll();
            QuestsManager quests = SSingleton<QuestsManager>.I;
            quests.LoadQuests();
            WindowController.I.OpenWindow(PopupType.QuestsWindow);
            Engine.Run(1f);
            var window = (QuestsWindow)WindowController.I.FocusWindow;

            QuestItem[] items = window.GetComponentsInChildren<QuestItem>();
            Assert.Equal(QuestsManager.MAX_QUESTS, items.Length);
            List<string> names = quests.GetActiveQuests().Select(q => QuestsUIConfig.Instance.GetQuestName(q.QuestType)).ToList();
            // For each item, the first text that equals an active quest's name is taken, skipping
            // its other labels, and these names must follow the active quests' order.
            Assert.Equal(names, items.Select(i => i.GetComponentsInChildren<TMPro.TextMeshProUGUI>()
                .Select(t => t.text).First(names.Contains)));

            Quest last = quests.GetActiveQuests()[2];
            // Setting every condition's CurrentValue to its TargetValue lets Claim succeed on the
            // third item, which alone is hidden.
            last.CompleteConditions.ForEach(a => a.CurrentValue = a.TargetValue);
            items[2].Claim();
            Engine.Run(1f);

            Assert.Equal(new[] { true, true, false }, items.Select(i => i.gameObject.activeSelf));
        }

        [Fact]
        public void RatingFourStarsOrMoreOpensTheStorePageAndFewerWritesToSupport()
        {
            Game.Start();
            foreach (int stars in new[] { 3, 4 })
            {
                WindowController.I.OpenWindow(PopupType.RateAppWindow);
                Engine.Run(1f);
                var window = (RateAppWindow)WindowController.I.FocusWindow;

                // For 3 stars, the first three star objects are active and the last two are not;
                // the window closes after rating.
                window.OnStarClick(stars);
                Engine.Run(0.5f);
                Assert.Equal(Enumerable.Range(0, 5).Select(i => i < stars), window.Stars.Select(s => s.activeSelf));
                window.OnRateClick();
                Engine.Run(1f);
                Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
            }

            // OpenURL lines appear in loop order, so the 3-star rating's mailto comes first and
            // the 4-star rating's market link comes second.
            string[] opened = Log.ToString().Split('\n').Where(l => l.StartsWith("Application.OpenURL: ")).ToArray();
            Assert.Equal(2, opened.Length);
            Assert.StartsWith("Application.OpenURL: mailto:", opened[0]);
            Assert.StartsWith("Application.OpenURL: market://", opened[1]);
        }
    }
}
