using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 7: the levels map shows opened, won and locked levels, and a level is chosen from it.
    // The map's level items are made as MapPathSetter makes them (from the level item prefab).
    public class MapTests : GameTest
    {
        // The first levels of the map of a player whose save holds the given number of won levels.
        private LevelItem[] ShowLevels(int levelsWon)
        {
            GameServer.Server.Reset();
            Game.Start();
            SaveManager.DeleteAll();
            for (int level = 0; level < levelsWon; level++)
            {
                SaveManager.SaveLevelProgress(level, new LevelStats { State = LevelState.Done, Score = 100, Stars = 1 });
            }
            PlayerProfile.Init();
            var items = new LevelItem[4];
            for (int level = 0; level < items.Length; level++)
            {
                items[level] = Object.Instantiate(Resources.Load<LevelItem>("LevelItem"));
                items[level].Init(level, level, false);
            }
            new GameObject("Map").AddComponent<LevelItemsProvider>().LevelItems = items;
            return items;
        }

        [Fact]
        public void ANewPlayersMapOpensOnlyTheFirstLevel()
        {
            var items = ShowLevels(0);

            Assert.Equal(LevelState.Opened, items[0].State);
            Assert.All(items[1..], item => Assert.Equal(LevelState.Closed, item.State));
        }

        [Fact]
        public void TheMapShowsWonLevelsDoneAndTheNextOpened()
        {
            var items = ShowLevels(2);

            Assert.Equal(LevelState.Done, items[0].State);
            Assert.Equal(LevelState.Done, items[1].State);
            Assert.Equal(LevelState.Opened, items[2].State);
            Assert.Equal(LevelState.Closed, items[3].State);
        }

        [Fact]
        public void AClosedLevelIgnoresClicksAndTheOpenedOneOpensStartLevelWindow()
        {
            var items = ShowLevels(1);

            items[2].OnClick();
            Engine.Run(1f);
            Assert.Equal(PopupType.None, WindowController.CurrentWindowType);
            Assert.Equal(0, PlayerProfile.CurrentLevel());

            items[1].OnClick();
            Engine.Run(1f);
            Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
            Assert.Equal(1, PlayerProfile.CurrentLevel());
            Assert.Equal(LevelState.Opened, MapManager.LastOpenedLevelState);
        }

        [Fact]
        public void APlayerWithoutLivesIsSentToGetLivesWindow()
        {
            var items = ShowLevels(0);
            PlayerProfile.DecreaseEnergy(PlayerProfile.Energy);

            items[0].OnClick();
            Engine.Run(1f);

            Assert.Equal(PopupType.GetLivesWindow, WindowController.CurrentWindowType);
        }
    }
}
