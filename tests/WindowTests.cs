using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WindowTests : GameTest, System.IDisposable
    {
        private readonly List<object> opened = new List<object>();
        private readonly List<object> hidden = new List<object>();
        private readonly List<PopupType> lastClosed = new List<PopupType>();

        // The game started, with the windows canvas and the event system a scene holds.
        private WindowController StartWindows()
        {
            Game.Start();
            if (!SingleScript<WindowsContainer>.Exists)
            {
                new GameObject("WindowsCanvas").AddComponent<WindowsContainer>();
            }
            if (!SingleScript<EventSystemController>.Exists)
            {
                new GameObject("EventSystem").AddComponent<EventSystemController>();
            }
            WindowController.Opened_Event += opened.Add;
            WindowController.Hide_Event += hidden.Add;
            WindowController.LastWindowInSequenceClose_Event += lastClosed.Add;
            return WindowController.I;
        }

        public new void Dispose()
        {
            WindowController.Opened_Event -= opened.Add;
            WindowController.Hide_Event -= hidden.Add;
            WindowController.LastWindowInSequenceClose_Event -= lastClosed.Add;
            System.IO.Directory.CreateDirectory("/tmp/windows-land/logs"); System.IO.File.WriteAllText("/tmp/windows-land/logs/" + System.Guid.NewGuid().ToString("N"), Log.ToString());//DBG
            base.Dispose();
        }

        [Fact]
        public void OpenWindowShowsThePrefabsWindowAndCloseWindowHidesIt()
        {
            WindowController windows = StartWindows();

            windows.OpenWindow(PopupType.ApplicationExitWindow, null, 0.1f);
            Assert.True(windows.IsActiveUI);
            Engine.Run(1f);

            Assert.IsType<ApplicationExitWindow>(windows.FocusWindow);
            Assert.True(windows.FocusWindow.gameObject.activeSelf);
            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.CurrentWindowType);
            Assert.Equal(new object[] { windows.FocusWindow }, opened);

            ApplicationExitWindow window = (ApplicationExitWindow)windows.FocusWindow;
            window.OnPlayClick();
            Engine.Run(1f);

            Assert.False(window.gameObject.activeSelf);
            Assert.False(windows.IsActiveUI);
            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
            Assert.Equal(new object[] { window }, hidden);
            Assert.Equal(new[] { PopupType.ApplicationExitWindow }, lastClosed);
        }

        [Fact]
        public void ClosingInSequenceOpensTheRootAgainAndClosingPlainlyDropsIt()
        {
            WindowController windows = StartWindows();
            windows.OpenWindow(PopupType.ApplicationExitWindow);
            windows.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.ApplicationExitWindow);
            Engine.Run(1f);
            Assert.Equal(PopupType.UpdateClientWindow, WindowController.CurrentWindowType);
            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.PreviousWindowType);
            Assert.True(windows.SequenceContains(PopupType.ApplicationExitWindow));

            windows.CloseWindowInSequence();
            Engine.Run(1f);
            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.CurrentWindowType);
            Assert.Empty(lastClosed);

            windows.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.ApplicationExitWindow);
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
            windows.OpenWindowInSequence(PopupType.UpdateClientWindow, PopupType.ApplicationExitWindow);
            bool called = false;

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
            Assert.False(windows.preloadAnywayPopupsLoaded);
            Engine.Run(0.5f);

            Assert.True(windows.preloadAnywayPopupsLoaded);
            Assert.Equal(0, windows.uiBundleClientsCount);
            Assert.NotNull(windows.CanvasTransform.GetComponentInChildren<ApplicationExitWindow>(true));
            Assert.Null(windows.FocusWindow);
        }

        [Fact]
        public void SceneLoadClosesTheOpenWindowBeforeItIsReady()
        {
            WindowController windows = StartWindows();
            windows.OpenWindowInSequence(PopupType.ApplicationExitWindow, PopupType.GuestWindow);
            Engine.Run(1f);

            windows.Load();
            Assert.False(windows.IsReady);
            Engine.Run(1f);

            Assert.True(windows.IsReady);
            Assert.Null(windows.FocusWindow);
            Assert.False(windows.SequenceContains(PopupType.GuestWindow));
        }

        [Fact]
        public void EscapeOnTheWelcomeScreenAsksToLeaveAndPlayKeepsPlaying()
        {
            Game.Start();
            Assert.True(Engine.RunUntil(() => SingleScript<SceneGuiWelcom>.Exists && !WindowController.I.IsActiveUI, 30f));

            Game.Command("key escape");

            Assert.Equal(PopupType.ApplicationExitWindow, WindowController.CurrentWindowType);
            Assert.IsType<ApplicationExitWindow>(WindowController.I.FocusWindow);

            Game.Command("call ApplicationExitWindow.OnPlayClick");

            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
            Assert.False(WindowController.I.IsActiveUI);
            Assert.False(Engine.QuitRequested);
            Assert.Contains("WelcomeScene", Engine.LoadedScenes);
        }

        [Fact]
        public void EscapeWhileTheExitWindowIsOpenClosesItInsteadOfStackingAnother()
        {
            Game.Start();
            Assert.True(Engine.RunUntil(() => SingleScript<SceneGuiWelcom>.Exists && !WindowController.I.IsActiveUI, 30f));
            Game.Command("key escape");
            BaseWindow window = WindowController.I.FocusWindow;

            Game.Command("key escape");

            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
        }

        [Fact]
        public void QuitOnTheExitWindowQuitsTheGame()
        {
            Game.Start();
            Assert.True(Engine.RunUntil(() => SingleScript<SceneGuiWelcom>.Exists && !WindowController.I.IsActiveUI, 30f));
            Game.Command("key escape");

            Assert.False(Game.Command("call ApplicationExitWindow.OnQuitClick"));
            Assert.True(Engine.QuitRequested);
        }
    }
}
