using System.Linq;
using Assets.Scripts.Gameplay;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Each goal kind's level (src/Resources/Levels/Goal{n}.txt) is started from the map as a player who
    // has won the levels before it, and won through Board with the moves the game's own MatchSuggestor finds.
    public class GoalTests : GameTest
    {
        private Board Board { get { return SingleScript<Board>.I; } }

        // The map of a player whose save holds the levels before `level` won (and what `save` adds), with the level's
        // start window opened by its item.
        private void OpenStartWindow(int level, int seed = 1, System.Action save = null)
        {
            OpenMap(level - 1, () =>
            {
                save?.Invoke();
                if (level > 5)
                {
                    // The second world's blocker (and past level 10 the third's), opened by a friend.
                    SaveManager.SaveBlockerState(BlockerState.UnblockedByFriend, 1);
                    if (level > 10)
                    {
                        SaveManager.SaveBlockerState(BlockerState.UnblockedByFriend, 2);
                    }
                }
            });
            UnityEngine.Random.InitState(seed);
            LevelItemsProvider.I.GetLevelItemGlobal(level - 1).OnClick();
            Engine.Run(1f);
            Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
        }

        // The level's start window and Start play it. The board's colours come from UnityEngine.Random, seeded by
        // OpenStartWindow so that each level's play repeats.
        private void EnterLevel(int level, int seed = 1, bool skipTutorial = true)
        {
            OpenStartWindow(level, seed);
            StartLevel(level, skipTutorial);
        }

        private void StartLevel(int level, bool skipTutorial = true)
        {
            Game.Command("call StartLevelWindow.StartLevel");
            Assert.True(Engine.RunUntil(() => SingleScript<Board>.Exists, 30f), Log.ToString());
            Game.Command("wait 4");
            if (!skipTutorial)
            {
                return;
            }
            // The level's tutorial, skipped as its skip button does.
            Game.Command("call Tutorial.SkipTutorial");
            Assert.True(Engine.RunUntil(() => Board.CanTouch, 20f), "the board takes no touch");
            Assert.Equal(level - 1, PlayerProfile.CurrentLevel());
            Assert.True(Board.Goal != null, Log.ToString());
        }

        private Vector2 Screen(Position position)
        {
            Vector3 screen = Board.BoardCamera.WorldToScreenPoint(Board.transform.position + Board.GetBoardCoordinates(position));
            return new Vector2(screen.x, screen.y);
        }

        private void Swipe(Position from, Position to)
        {
            Game.Drag(Screen(from), Screen(to));
            Game.Command("wait 3");
            for (int i = 0; i < 20 && !(Board.CanTouch && BoardAnalizator.BoardIsCalmDawned()) && WindowController.CurrentWindowType != PopupType.GameResultWindow; i++)
            {
                Game.Command("wait 1");
            }
        }

        // Suggested moves (the goal's own suggestion first) until the result window shows or the moves run out.
        private void PlayUntilWon(int level, GoalInfo.GoalType suggest = GoalInfo.GoalType.Empty)
        {
            int noMove = 0;
            for (int turn = 0; turn < 150 && WindowController.CurrentWindowType != PopupType.GameResultWindow && !Board.GameFinished; turn++)
            {
                SuggestionInfo move = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[] { new AchieveGoalSuggestionType(suggest) })
                    ?? MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[] { new AchieveGoalSuggestionType(GoalInfo.GoalType.Score) });
                if (move == null)
                {
                    noMove++;
                    Game.Command("wait 3");
                    continue;
                }
                Swipe(move.MoveFromPosition, move.MoveToPosition);
            }
            for (int i = 0; i < 120 && WindowController.CurrentWindowType != PopupType.GameResultWindow; i++)
            {
                Game.Command("wait 0.5");
            }
            string state = "goal=" + Board.Goal.GoalType + " left=" + Board.Goal.GoalCounter + " moves=" + Board.MovesLeft + " touch=" + Board.CanTouch
                + " nomove=" + noMove + " window=" + WindowController.CurrentWindowType;
            Assert.True(WindowController.CurrentWindowType == PopupType.GameResultWindow, state);
            Assert.True(Board.GameFinished, state);
            Assert.True(PlayerProfile.GetLevelStars(level - 1) > 0, state);
            Assert.Equal(LevelState.Done, PlayerProfile.GetLevelState(level - 1));
            // The HUD's goal counter ends at its target: all found or spread, no chocolate left, the score reached.
            IGoal goal = Board.Goal;
            string target = goal.GoalType == GoalInfo.GoalType.Score ? goal.MaxGoalCounter.ToString()
                : goal is EatChocolateGoal ? "0" : goal.MaxGoalCounter + "/" + goal.MaxGoalCounter;
            Assert.Equal(target, GoalsLabel.text);
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        private TextMeshProUGUI GoalsLabel { get { return SceneGuiGame.Instance.PortraitPanel.Goals.GetComponent<TextMeshProUGUI>(); } }

        [Fact]
        public void BearsLevelIsWonByFreeingItsBears()
        {
            EnterLevel(2, 2);
            Assert.Equal(GoalInfo.GoalType.Bear, Board.Goal.GoalType);
            PlayUntilWon(2);
            Assert.Equal(0, Board.Goal.GoalCounter);

            // Next: the map, with the next level opened (its label shown by the opening effect) and its start window.
            Game.Command("call GameResultWindow.Next");
            Game.Command("wait 10");
            Assert.Equal(new[] { "SceneLoader", "AdventureScene" }, Engine.LoadedScenes);
            Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
            Assert.Equal(2, PlayerProfile.CurrentLevel());
            LevelItem next = LevelItemsProvider.I.GetLevelItemGlobal(2);
            Assert.Equal(LevelState.Opened, next.State);
            Assert.Contains(next.GetComponentsInChildren<TMPro.TextMeshPro>(), label => label.text == "3");
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        [Fact]
        public void BottlesLevelIsWonByBreakingItsBottles()
        {
            EnterLevel(4);
            Assert.Equal(GoalInfo.GoalType.Bottle, Board.Goal.GoalType);
            PlayUntilWon(4);
            Assert.Equal(0, Board.Goal.GoalCounter);
        }

        // Each bottle broken raises the water a row; the bubble floats up in it to its rope.
        [Fact]
        public void BubblesLevelIsWonByLiftingItsBubbleToTheRope()
        {
            EnterLevel(5, 2);
            Assert.Equal(GoalInfo.GoalType.Bubble, Board.Goal.GoalType);
            PlayUntilWon(5);
            Assert.True(Board.WaterLevel > 1);
            Assert.Equal(0, Board.Goal.GoalCounter);
        }

        // Chocolate grows a cell each move in which none of its colour is eaten; matches beside it eat it.
        [Theory]
        [InlineData(9, GoalInfo.GoalType.BlackChocolate, 1)]
        [InlineData(7, GoalInfo.GoalType.WhiteChocolate, 1)]
        [InlineData(10, GoalInfo.GoalType.Chocolate, 1)]
        public void ChocolateLevelIsWonByEatingAllItsChocolate(int level, GoalInfo.GoalType goal, int seed)
        {
            EnterLevel(level, seed);
            Assert.Equal(goal, Board.Goal.GoalType);
            PlayUntilWon(level);
            Assert.Empty(Board.Selector.GetChocolatePositions());
        }

        [Fact]
        public void SpreadersLevelIsWonBySpreadingOverTheBoard()
        {
            EnterLevel(11);
            Assert.Equal(GoalInfo.GoalType.Spread, Board.Goal.GoalType);
            // The counter counts the cells spread so far.
            Assert.Equal("0/" + Board.Goal.MaxGoalCounter, GoalsLabel.text);
            Assert.True(GoalsLabel.gameObject.activeSelf);
            PlayUntilWon(11);
            Assert.Equal(Board.Goal.MaxGoalCounter, Board.Goal.GoalCounter);
        }

        // The bees wait in honey where no piece is: the board starts still, with no points, and takes the first move.
        [Fact]
        public void HoneyBearsLevelTakesItsFirstMoveWithNoPointsScored()
        {
            EnterLevel(3);
            Assert.Equal(0, SingleScript<GameController>.I.ScoreValue);
            Assert.Equal(3, Board.Goal.GoalCounter);
            int moves = Board.MovesLeft;
            SuggestionInfo move = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[] { new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty) });

            Swipe(move.MoveFromPosition, move.MoveToPosition);

            Assert.Equal(moves - 1, Board.MovesLeft);
            Assert.True(SingleScript<GameController>.I.ScoreValue > 0);
        }

        // Level 8 teaches the two scissors: each is picked from the HUD, then used on the one piece the tutorial shows
        // (the plain scissors on a bear's cell under ice); then the board is the player's.
        [Fact]
        public void ScissorsTutorialIsFinishedByUsingBothBoosters()
        {
            EnterLevel(8, skipTutorial: false);
            foreach (BoosterType booster in new[] { BoosterType.LollipopXBoost, BoosterType.LollipopBoost })
            {
                Assert.True(Engine.RunUntil(() => Board.BoosterTutorialEnabled && Board.CanTouch && Board.CurrentBooster == BoosterType.None, 20f), booster.ToString());
                Game.Command("call SceneGuiGame.OnBoosterClick " + (int)booster);
                Assert.Equal(booster, Board.CurrentBooster);
                Assert.True(Engine.RunUntil(() => Board.GetItems().Count(i => i.CanBeTouched) == 1, 10f), Log.ToString());
                Item target = Board.GetItems().Single(i => i.CanBeTouched);
                Game.Touch(Screen(Board.GetPositionByItem(target)));
                Game.Command("wait 5");
                Assert.True(target == null);
            }
            Assert.True(Engine.RunUntil(() => !Board.TutorialBlocksTouch && Board.GetItems().All(i => i.CanBeTouched), 20f));
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        // A tutorial that tells of its level's goal is played on a level of that goal: its swaps made with the two pieces
        // it shows and its messages tapped away, it ends and leaves the whole board to the player.
        [Theory]
        [InlineData(6, GoalInfo.GoalType.Bear)]
        [InlineData(11, GoalInfo.GoalType.Spread)]
        [InlineData(17, GoalInfo.GoalType.Spread)]
        [InlineData(26, GoalInfo.GoalType.HoneyBear)]
        public void ATutorialIsPlayedToItsEndOnALevelOfTheGoalItTeaches(int level, GoalInfo.GoalType goal)
        {
            EnterLevel(level, skipTutorial: false);
            Assert.Equal(goal, Board.Goal.GoalType);
            Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
            Assert.True(tutorial.gameObject.activeSelf);
            for (int step = 0; step < 6 && tutorial.gameObject.activeSelf; step++)
            {
                Item[] shown = Board.GetItems().Where(i => i.CanBeTouched).ToArray();
                if (!Board.TutorialBlocksTouch && shown.Length == 2)
                {
                    Swipe(Board.GetPositionByItem(shown[0]), Board.GetPositionByItem(shown[1]));
                    continue;
                }
                Game.Touch(new Vector2(540, 960));
                Game.Command("wait 3");
            }
            Assert.False(tutorial.gameObject.activeSelf);
            Assert.False(Board.TutorialBlocksTouch);
            Assert.All(Board.GetItems(), item => Assert.True(item.CanBeTouched));
            Assert.DoesNotContain("Corrupted tutorial", Log.ToString());
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        [Fact]
        public void HoneyBearsLevelIsWonByFreeingItsBears()
        {
            EnterLevel(3);
            Assert.Equal(GoalInfo.GoalType.HoneyBear, Board.Goal.GoalType);
            PlayUntilWon(3);
            Assert.Equal(0, Board.Goal.GoalCounter);
        }

        // The server's holiday opens from the map's holiday event onto the holiday map; its level (here the first level's
        // board) is played without spending a life, and winning the holiday's last level gives its reward.
        [Fact]
        public void AHolidayLevelIsPlayedWithoutALifeAndItsWinGivesTheHolidaysReward()
        {
            WithServerData("{\"/api/UserProgress/GetBestResults\":[{\"Level\":0,\"Score\":900,\"Stars\":2},{\"Level\":1,\"Score\":900,\"Stars\":2}],"
                + "\"/api/Holiday/Get\":{\"Type\":\"Valentines\",\"StartDate\":\"2026-01-01T00:00:00\",\"FinishDate\":\"2099-01-01T00:00:00\","
                + "\"Reward\":{\"UnlimitLivesHours\":24,\"Gold\":10,\"LollipopBonusAmount\":1,\"LollipopXBonusAmount\":1},\"LevelNumbers\":[0]}}", () =>
            {
                Game.Start();
                Game.Command("call SceneGuiWelcom.OnPlayClick");
                Game.Command("call GuestWindow.OnPlayClick");
                Game.Command("wait 15");
                Assert.Equal(PopupType.ValentinesBonusEventWindow, WindowController.CurrentWindowType);
                int lives = PlayerProfile.Energy;

                Game.Command("call ValentinesEventWindow.OnEventButtonClick");
                Game.Command("wait 20");
                Assert.Contains("HolidayScene", Engine.LoadedScenes);
                Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
                Game.Command("call StartLevelWindow.StartLevel");
                Assert.True(Engine.RunUntil(() => SingleScript<Board>.Exists, 30f), Log.ToString());
                Game.Command("wait 4");
                Game.Command("call Tutorial.SkipTutorial");
                Assert.True(HolidayController.I.PlayingHolidayLevel);
                Assert.Equal(lives, PlayerProfile.Energy);

                PlayUntilWon(1);
                Game.Command("call GameResultWindow.Next");
                Game.Command("wait 20");
                Assert.True(SaveManager.GetHolidayIsCompleted("Valentines"));
                Assert.True(SaveManager.GetUnlimitedLivesEndDate() > System.DateTime.UtcNow.AddHours(23));
                Assert.DoesNotContain("Exception", Log.ToString());
            });
        }

        // A start booster none of which is owned opens the window that sells it: with too little gold its buy opens the
        // gold shop; with enough, the gold buys the booster's pack (saved), chooses it, and the level starts with it on
        // the board. In the level, a booster none of which is owned opens the window that sells it too.
        [Fact]
        public void AStartBoosterNoneOwnedIsBoughtForGoldChosenAndPutOnTheBoard()
        {
            OpenStartWindow(9, 1, () => SaveManager.SaveBoostersAmount(BoosterType.UnivBombBoost, 0));
            PlayerProfile.DecreaseGold(PlayerProfile.Gold);
            StartBooster bomb = Object.FindObjectsOfType<StartBooster>().Single(b => b.TargetBooster == BoosterType.UnivBombBoost);

            bomb.ChangeState();
            Engine.Run(1f);
            Assert.IsType<BuyBoostersWindow>(WindowController.I.FocusWindow);
            Game.Command("call BuyBoostersWindow.OnButtonBuyClicked");
            Assert.Equal(PopupType.BuyGoldWindow, WindowController.CurrentWindowType);

            Game.Command("key escape");
            Assert.Equal(PopupType.Booster, WindowController.CurrentWindowType);
            PlayerProfile.IncreaseGold(40, false);
            Game.Command("call BuyBoostersWindow.OnButtonBuyClicked");
            Game.Command("wait 1");
            Assert.Equal(10, PlayerProfile.Gold);
            Assert.Equal(3, PlayerProfile.GetBoostersAmount(BoosterType.UnivBombBoost));
            Assert.Equal(3, new PersistentDataSaver().GetInt("BoosterAmountKeyUnivBombBoost"));
            Assert.Equal(10, new PersistentDataSaver().GetInt("GoldKey"));
            Assert.Equal(PopupType.PurchaseHandlerWindow, WindowController.CurrentWindowType);
            Game.Command("call PurchaseHandlerWindow.onExitClicked");
            Assert.Equal(PopupType.StartLevelWindow, WindowController.CurrentWindowType);
            Assert.True(bomb.IsSelected);

            StartLevel(9);
            Assert.Single(Board.GetItems(), item => item.SpecialType == SpecialItemType.Flash);
            Assert.Equal(2, PlayerProfile.GetBoostersAmount(BoosterType.UnivBombBoost));

            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, -PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost));
            Game.Command("call SceneGuiGame.OnBoosterClick " + (int)BoosterType.LollipopBoost);
            Game.Command("wait 1");
            Assert.IsType<BuyBoostersWindow>(WindowController.I.FocusWindow);
            Assert.Equal(PopupType.BoosterWindow, WindowController.CurrentWindowType);
        }

        // A start booster chosen before the level is put on the board as its special piece once the goals are shown,
        // and is taken from the player's stock; then the board takes touches.
        [Fact]
        public void AChosenStartBoosterIsPutOnTheBoardAndTakenFromTheStock()
        {
            StartBoosters.SetBoosterSelected(BoosterType.UnivBombBoost, true);
            EnterLevel(2, 2);
            Assert.Equal(2, PlayerProfile.GetBoostersAmount(BoosterType.UnivBombBoost));
            Assert.Single(Board.GetItems(), item => item.SpecialType == SpecialItemType.Flash);
        }
    }
}
