using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The levels map (AdventureScene) lists opened and locked levels, and a level is
    // chosen and started from it.
    public class MapTests : GameTest
    {
        [Fact]
        public void LevelsBelongToWorldsInConfigOrderAndPastTheEndToTheLastWorld()
        {
            var config = AdventureSceneConfig.Instance;
            int firstWorldLevels = config.Scenes[0].Worlds[0].LevelsCount;

            Assert.Equal(0, config.GetWorldIndexOfLevel(firstWorldLevels - 1));
            Assert.Equal(1, config.GetWorldIndexOfLevel(firstWorldLevels));
            Assert.Equal(config.LastScene.LastWorld.WorldIndex, config.GetWorldIndexOfLevel(config.GetLevelsAmount() + 5));
        }

        [Fact]
        public void ABlockedWorldHasALockedBlockerOnItsFirstLevelThatANewPlayerCannotOpen()
        {
            OpenMap();

            var blocker = BlockerItemsProvider.I.BlockerItems.First(b => b != null);
            Assert.True(blocker.IsLocked);
            Assert.Same(LevelItemsProvider.I.GetLevelItemGlobal(blocker.LockedLevel), blocker.BlockedLevelItem);
            Assert.True(blocker.BlockedLevelItem.IsBlocked);
            Assert.False(blocker.CanBeOpened);
        }

        [Fact]
        public void TheMapShowsWonLevelsDoneAndTheNextOpened()
        {
            OpenMap(2);

            var items = LevelItemsProvider.I.LevelItems;
            Assert.Equal(LevelState.Done, items[0].State);
            Assert.Equal(LevelState.Done, items[1].State);
            Assert.Equal(LevelState.Opened, items[2].State);
            Assert.All(items.Skip(3), item => Assert.Equal(LevelState.Closed, item.State));
        }

        [Fact]
        public void TheOpenedLevelOpensStartLevelWindowAndStartLevelPlaysItWithOneLifeSpent()
        {
            OpenMap();
            int lives = PlayerProfile.Energy;

            LevelItemsProvider.I.GetLevelItemLocal(0).OnClick();
            Engine.Run(1f);
            Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
            Assert.Equal(0, PlayerProfile.CurrentLevel());

            Game.Command("call StartLevelWindow.StartLevel");
            Game.Command("wait 2");
            Assert.Contains("Game", Engine.LoadedScenes);
            Assert.Equal(lives - 1, PlayerProfile.Energy);
            Assert.Equal(lives - 1, new PersistentDataSaver().GetInt("EnergyKey"));
        }

        // The minimap shows each world's stars and whether it is open; a world not yet reached is still shown by its
        // quest giver when clicked.
        [Fact]
        public void TheMiniMapListsEachWorldsStarsAndMovesToAWorldNotYetReached()
        {
            OpenMap(1);
            Game.Command("call SceneGuiAdv.OnMapClick");

            MiniMapWorld[] worlds = Object.FindObjectsOfType<MiniMapWorld>().OrderBy(w => w.name).ToArray();
            Assert.Equal(new[] { "1/15", "0/15", "0/30", "0/30" }, worlds.Select(w => w.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            Assert.Equal(new[] { true, false, false, false }, worlds.Select(w => w.transform.Find("opened").gameObject.activeSelf));
            Assert.Equal(new[] { false, true, true, true }, worlds.Select(w => w.transform.Find("closed").gameObject.activeSelf));

            Game.Command("call MiniMapWindow.OnWorldClicked 1");
            Game.Command("wait 3");
            Assert.DoesNotContain("Exception", Log.ToString());
            Assert.Equal(QuestGiversProvider.I.GetQuestGiver(1).GetPosition(), CameraMover.I.transform.position.x, 1);
        }

        // The guest window is closed as the game starts, so the map's queued popups (the daily fortune wheel, from level 5
        // on) open as they do for a player coming straight from the welcome screen.
        [Fact]
        public void APlayerComingThroughTheGuestWindowGetsTheMapsQueuedPopups()
        {
            OpenMap(5);

            Assert.Equal(PopupType.FortuneWheelWindow, WindowController.CurrentWindowType);
        }

        // The second world's blocker bought open: its first level (level 6) opens on the map with its start window,
        // though the booster that level unlocks moves the current level to it on the way.
        [Fact]
        public void UnlockingTheSecondWorldOpensItsFirstLevelsStartWindow()
        {
            OpenMap(5);
            WindowController.I.CloseWindow();
            PlayerProfile.IncreaseGold(100, false);

            Game.Command("call BlockerItem.OnClick");
            Game.Command("call BlockerWindow.OnBuy");
            Game.Command("wait 30");

            Assert.Equal(LevelState.Opened, LevelItemsProvider.I.GetLevelItemGlobal(5).State);
            Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
            Assert.Equal(5, PlayerProfile.CurrentLevel());
        }

        [Fact]
        public void AClosedLevelIgnoresClicks()
        {
            OpenMap();

            LevelItemsProvider.I.GetLevelItemLocal(1).OnClick();
            Engine.Run(1f);

            Assert.NotEqual(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
        }

        [Fact]
        public void APlayerWithoutLivesIsSentToGetLivesWindow()
        {
            OpenMap();
            PlayerProfile.DecreaseEnergy(PlayerProfile.Energy);

            LevelItemsProvider.I.GetLevelItemLocal(0).OnClick();
            Engine.Run(1f);

            Assert.Equal(PopupType.GetLivesWindow, WindowController.CurrentWindowType);
        }
    }
}
