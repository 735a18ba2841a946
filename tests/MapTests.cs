using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 7: the levels map (AdventureScene) lists opened and locked levels, and a level is
    // chosen and started from it.
    public class MapTests : GameTest
    {
        [Fact]
        public void ANewPlayersMapOpensOnlyTheFirstLevel()
        {
            OpenMap();

            var items = LevelItemsProvider.I.LevelItems;
            Assert.Equal(LevelState.Opened, items[0].State);
            Assert.All(items.Skip(1), item => Assert.Equal(LevelState.Closed, item.State));
        }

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
