using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 5: a level is played in the Game scene. Level 1 is a 7x7 board of plain pieces, a score
    // goal of 1000 and 25 moves (src/Resources/Levels/*1.txt).
    public class BoardTests : GameTest
    {
        private Board Board { get { return SingleScript<Board>.I; } }

        // A new player's Play goes straight to level 1 (GameStarter); the goal banner closes by itself.
        private void EnterLevel()
        {
            Game.Start();
            Game.Command("call SceneGuiWelcom.OnPlayClick");
            Game.Command("wait 3");
            if (UnityEngine.Object.FindObjectOfType<GuestWindow>() != null)
            {
                Game.Command("call GuestWindow.OnPlayClick");
            }
            for (int i = 0; i < 30 && !SingleScript<Board>.Exists; i++)
            {
                Game.Command("wait 1");
            }
            Assert.True(SingleScript<Board>.Exists, Log.ToString());
            Game.Command("wait 4");
        }

        private Vector2 Screen(Position position)
        {
            Vector3 world = Board.transform.position + Board.GetBoardCoordinates(position);
            Vector3 screen = Board.BoardCamera.WorldToScreenPoint(world);
            return new Vector2(screen.x, screen.y);
        }

        private void Swipe(Position from, Position to)
        {
            Game.Drag(Screen(from), Screen(to));
            Game.Command("wait 4");
        }

        private SuggestionInfo SuggestedMove()
        {
            var move = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[] { new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty) });
            Assert.NotNull(move);
            return move;
        }

        private ItemType?[,] Colours()
        {
            var grid = new ItemType?[7, 7];
            foreach (Cell cell in Board.GetCells())
            {
                Position p = Board.PositionToLocal(cell.Position);
                grid[p.Col, p.Row] = cell.CurrentItem != null ? cell.CurrentItem.Type : (ItemType?)null;
            }
            return grid;
        }

        private static bool MakesLine(ItemType?[,] g, int col, int row)
        {
            ItemType? t = g[col, row];
            Func<int, int, bool> same = (c, r) => c >= 0 && r >= 0 && c < 7 && r < 7 && g[c, r] == t;
            int h = 1, v = 1;
            for (int c = col - 1; same(c, row); c--) h++;
            for (int c = col + 1; same(c, row); c++) h++;
            for (int r = row - 1; same(col, r); r--) v++;
            for (int r = row + 1; same(col, r); r++) v++;
            return h >= 3 || v >= 3;
        }

        // Two side-by-side pieces of different colours whose swap makes no line.
        private Pair<Position> NoMatchPair()
        {
            ItemType?[,] g = Colours();
            for (int col = 0; col < 6; col++)
            {
                for (int row = 0; row < 7; row++)
                {
                    if (g[col, row] == g[col + 1, row])
                    {
                        continue;
                    }
                    var s = (ItemType?[,])g.Clone();
                    s[col, row] = g[col + 1, row];
                    s[col + 1, row] = g[col, row];
                    if (!MakesLine(s, col, row) && !MakesLine(s, col + 1, row))
                    {
                        return new Pair<Position>(Board.PositionToGlobal(new Position(col, row)), Board.PositionToGlobal(new Position(col + 1, row)));
                    }
                }
            }
            throw new InvalidOperationException("no quiet pair on the board");
        }

        [Fact]
        public void LevelOneBuildsItsBoardInTheGameScene()
        {
            EnterLevel();

            Assert.Contains("Game", Engine.LoadedScenes);
            Assert.Equal(49, Board.GetCells().Count());
            Assert.All(Board.GetCells(), c => Assert.NotNull(c.CurrentItem));
            Assert.Equal(25, Board.MovesLeft);
            Assert.Equal(0, SingleScript<GameController>.I.ScoreValue);
        }

        [Fact]
        public void SwipeThatMakesALineRemovesItScoresCostsAMoveAndRefills()
        {
            EnterLevel();
            SuggestionInfo move = SuggestedMove();

            Swipe(move.MoveFromPosition, move.MoveToPosition);

            Assert.Equal(24, Board.MovesLeft);
            Assert.True(SingleScript<GameController>.I.ScoreValue > 0);
            Assert.All(Board.GetCells(), c => Assert.NotNull(c.CurrentItem));
        }

        [Fact]
        public void SwipeWithoutALineSwapsBackAndCostsNoMove()
        {
            EnterLevel();
            Pair<Position> pair = NoMatchPair();
            ItemType first = Board.GetItemType(pair.First), second = Board.GetItemType(pair.Second);

            Swipe(pair.First, pair.Second);

            Assert.Equal(25, Board.MovesLeft);
            Assert.Equal(first, Board.GetItemType(pair.First));
            Assert.Equal(second, Board.GetItemType(pair.Second));
            Assert.Equal(0, SingleScript<GameController>.I.ScoreValue);
        }

        [Fact]
        public void FourInARowMakesASpecialPieceThatGoesOffWhenSwapped()
        {
            EnterLevel();
            // Row 0: R R B R G ..., and a red piece above the blue one: swapping it down makes four.
            Func<int, int, Position> at = (c, r) => Board.PositionToGlobal(new Position(c, r));
            ItemType[] row = { ItemType.Red, ItemType.Red, ItemType.Blue, ItemType.Red, ItemType.Green, ItemType.Yellow, ItemType.Green };
            for (int c = 0; c < 7; c++) Board.ChangeItemType(at(c, 0), row[c]);
            Board.ChangeItemType(at(2, 1), ItemType.Red);
            Board.ChangeItemType(at(1, 1), ItemType.Yellow);
            Board.ChangeItemType(at(3, 1), ItemType.Yellow);

            Swipe(at(2, 1), at(2, 0));

            List<Item> specials = Board.GetItems().Where(i => i.SpecialType != SpecialItemType.None).ToList();
            Assert.Single(specials);
            Position special = Board.GetPositionByItem(specials[0]);
            int score = SingleScript<GameController>.I.ScoreValue;
            Position neighbour = Board.GetNeighbourPositions(special).First(p => Board.GetCell(p) != null);

            Swipe(special, neighbour);

            Assert.DoesNotContain(Board.GetItems(), i => i == specials[0]);
            Assert.True(SingleScript<GameController>.I.ScoreValue > score);
            Assert.Equal(23, Board.MovesLeft);
        }

        [Fact]
        public void ReachingTheScoreGoalShowsTheBannerCrushesAndGivesStars()
        {
            EnterLevel();
            SingleScript<GameController>.I.AddScore(1000);
            SuggestionInfo move = SuggestedMove();

            Game.Drag(Screen(move.MoveFromPosition), Screen(move.MoveToPosition));
            bool banner = false;
            for (int i = 0; i < 20 && !banner; i++)
            {
                Game.Command("wait 0.5");
                banner = UnityEngine.Object.FindObjectOfType<FindGoalsWindow>() != null;
            }
            Assert.True(banner);
            Game.Command("wait 30");

            var result = UnityEngine.Object.FindObjectOfType<GameResultWindow>();
            Assert.NotNull(result);
            Assert.Equal(3, PlayerProfile.GetLevelStars(0));
            Assert.True(Board.GameFinished);
        }

        [Fact]
        public void OutOfMovesOffersMovesThenShowsTheLostResult()
        {
            EnterLevel();
            Board.MovesLeft = 1;
            SuggestionInfo move = SuggestedMove();

            Swipe(move.MoveFromPosition, move.MoveToPosition);
            Game.Command("wait 5");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<OutOfMovesWindow>());

            Game.Command("call OutOfMovesWindow.ActivateRetryGame");
            Game.Command("wait 10");

            Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameResultWindow>());
            Assert.Equal(0, PlayerProfile.GetLevelStars(0));
        }

        [Fact]
        public void RetryFromTheResultRestartsTheLevel()
        {
            EnterLevel();
            Board.MovesLeft = 1;
            SuggestionInfo move = SuggestedMove();
            Swipe(move.MoveFromPosition, move.MoveToPosition);
            Game.Command("wait 5");
            Game.Command("call OutOfMovesWindow.ActivateRetryGame");
            Game.Command("wait 10");

            Game.Command("call GameResultWindow.Retry");
            Game.Command("wait 10");

            Assert.Equal(25, Board.MovesLeft);
            Assert.Equal(0, SingleScript<GameController>.I.ScoreValue);
            Assert.All(Board.GetCells(), c => Assert.NotNull(c.CurrentItem));
        }

        [Fact]
        public void LollipopBoosterDestroysTheTouchedPieceAndIsSpent()
        {
            EnterLevel();
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, 1 - PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost));
            Position target = Board.PositionToGlobal(new Position(3, 3));
            Item piece = Board.GetItemByPosition(target);

            Game.Command("call SceneGuiGame.OnBoosterClick " + (int)BoosterType.LollipopBoost);
            Game.Touch(Screen(target));
            Game.Command("wait 5");

            Assert.NotSame(piece, Board.GetItemByPosition(target));
            Assert.Equal(0, PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost));
            Assert.Equal(25, Board.MovesLeft);
        }

        [Fact]
        public void BoosterWithNoneOwnedOpensTheShopInsteadOfActing()
        {
            EnterLevel();
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, -PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost));

            Game.Command("call SceneGuiGame.OnBoosterClick " + (int)BoosterType.LollipopBoost);
            Game.Command("wait 3");

            Assert.Equal(PopupType.BoosterWindow, WindowController.CurrentWindowType);
            Assert.Equal(BoosterType.None, Board.CurrentBooster);
        }
    }
}
