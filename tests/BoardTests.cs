using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Level 1 is played in the Game scene: a 7x7 board of plain pieces, a score goal of 1000 and 25 moves
    // (src/Resources/Levels/*1.txt). The player's finger reaches the board through the host's drag and touch.
    public class BoardTests : GameTest
    {
        private Board Board { get { return SingleScript<Board>.I; } }

        private int Score { get { return SingleScript<GameController>.I.ScoreValue; } }

        // Where a cell is on the phone's screen, as the board camera shows it.
        private Vector2 Screen(Position position)
        {
            Vector3 screen = Board.BoardCamera.WorldToScreenPoint(Board.transform.position + Board.GetBoardCoordinates(position));
            return new Vector2(screen.x, screen.y);
        }

        private Position At(int col, int row)
        {
            return Board.PositionToGlobal(new Position(col, row));
        }

        private void Swipe(Position from, Position to)
        {
            Game.Drag(Screen(from), Screen(to));
            Game.Command("wait 4");
            // A cascade's bombs may still be going off.
            for (int i = 0; i < 20 && !(Board.CanTouch && BoardAnalizator.BoardIsCalmDawned()); i++)
            {
                Game.Command("wait 1");
            }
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

        // A line of three or a 2x2 block of one colour: both are matches (ThreeInRow, Square strategies).
        private static bool HoldsMatch(ItemType?[,] g)
        {
            for (int col = 0; col < 7; col++)
            {
                for (int row = 0; row < 7; row++)
                {
                    bool square = col < 6 && row < 6 && g[col, row] == g[col + 1, row] && g[col, row] == g[col, row + 1] && g[col, row] == g[col + 1, row + 1];
                    if (square || MakesLine(g, col, row))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Two side-by-side pieces of different colours whose swap makes no line.
        private Position[] QuietPair()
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
                        return new[] { At(col, row), At(col + 1, row) };
                    }
                }
            }
            throw new InvalidOperationException("no quiet pair on the board");
        }

        private void PlayToLastMove()
        {
            Board.MovesLeft = 1;
            SuggestionInfo move = SuggestedMove();
            Swipe(move.MoveFromPosition, move.MoveToPosition);
            Game.Command("wait 5");
        }

        // Level 1's tutorial: three swaps, each with its two pieces shown and every other piece locked, then a message
        // about the goal that a tap puts away; then the whole board is the player's.
        [Fact]
        public void FirstLevelsTutorialLeadsThroughThreeSwapsThenFreesTheBoard()
        {
            EnterFirstLevel(skipTutorial: false);
            for (int step = 0; step < 3; step++)
            {
                Assert.True(Engine.RunUntil(() => !Board.TutorialBlocksTouch && Board.GetItems().Any(i => !i.CanBeTouched), 10f), "step " + step);
                Item[] shown = Board.GetItems().Where(i => i.CanBeTouched).ToArray();
                Assert.Equal(2, shown.Length);
                int moves = Board.MovesLeft;
                Game.Drag(Screen(Board.GetPositionByItem(shown[0])), Screen(Board.GetPositionByItem(shown[1])));
                Game.Command("wait 3");
                Assert.Equal(moves - 1, Board.MovesLeft);
            }
            Assert.True(Engine.RunUntil(() => Board.TutorialBlocksTouch, 10f));
            Game.Touch(new Vector2(540, 960));
            Game.Command("wait 3");

            Assert.False(Board.TutorialBlocksTouch);
            Assert.All(Board.GetItems(), item => Assert.True(item.CanBeTouched));
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        [Fact]
        public void LevelOneBuildsItsBoardInTheGameScene()
        {
            EnterFirstLevel();

            Assert.Contains("Game", Engine.LoadedScenes);
            Assert.Equal(49, Board.GetCells().Count());
            Assert.All(Board.GetCells(), c => Assert.NotNull(c.CurrentItem));
            Assert.Equal(25, Board.MovesLeft);
            Assert.Equal(0, Score);
            // The score goal's target shows from the start.
            Assert.True(SceneGuiGame.Instance.PortraitPanel.Goals.activeSelf);
        }

        // A random board is recoloured until it holds no match, so nothing is matched before the first move.
        [Fact]
        public void EveryNewBoardOfTheLevelHoldsNoMatch()
        {
            EnterFirstLevel();
            for (int board = 0; board < 6; board++)
            {
                Assert.False(HoldsMatch(Colours()));
                Board.Restart();
                Game.Command("wait 2");
            }
        }

        [Fact]
        public void SwipeThatMakesALineRemovesItScoresCostsAMoveAndRefills()
        {
            EnterFirstLevel();
            SuggestionInfo move = SuggestedMove();
            Item moved = Board.GetItemByPosition(move.MoveFromPosition);

            Swipe(move.MoveFromPosition, move.MoveToPosition);

            Assert.Equal(24, Board.MovesLeft);
            Assert.True(Score > 0);
            Assert.DoesNotContain(Board.GetItems(), i => i == moved);
            Assert.All(Board.GetCells(), c => Assert.NotNull(c.CurrentItem));
        }

        [Fact]
        public void SwipeWithoutALineSwapsBackAndCostsNoMove()
        {
            EnterFirstLevel();
            Position[] pair = QuietPair();
            ItemType first = Board.GetItemType(pair[0]), second = Board.GetItemType(pair[1]);

            Swipe(pair[0], pair[1]);

            Assert.Equal(25, Board.MovesLeft);
            Assert.Equal(first, Board.GetItemType(pair[0]));
            Assert.Equal(second, Board.GetItemType(pair[1]));
            Assert.Equal(0, Score);
        }

        [Fact]
        public void FourInARowMakesALinePieceThatClearsItsWholeLineWhenMatched()
        {
            EnterFirstLevel();
            // Row 0: R R B R G Y G, and row 1 with a red above the blue: swapping it down lines up four reds.
            ItemType[] row0 = { ItemType.Red, ItemType.Red, ItemType.Blue, ItemType.Red, ItemType.Green, ItemType.Yellow, ItemType.Green };
            ItemType[] row1 = { ItemType.Green, ItemType.Yellow, ItemType.Red, ItemType.Yellow, ItemType.Pink, ItemType.Green, ItemType.Pink };
            for (int c = 0; c < 7; c++)
            {
                Board.ChangeItemType(At(c, 0), row0[c]);
                Board.ChangeItemType(At(c, 1), row1[c]);
            }

            Swipe(At(2, 1), At(2, 0));

            // (The refill may cascade into pieces of its own.)
            Item special = Board.GetItems().FirstOrDefault(i => i.Type == ItemType.Red
                && (i.SpecialType == SpecialItemType.HorizontalLine || i.SpecialType == SpecialItemType.VerticalLine));
            Assert.NotNull(special);
            Position p = Board.PositionToLocal(Board.GetPositionByItem(special));
            bool horizontal = special.SpecialType == SpecialItemType.HorizontalLine;
            List<Item> line = Enumerable.Range(0, 7).Select(i => Board.GetItemByPosition(horizontal ? At(i, p.Row) : At(p.Col, i))).ToList();
            // Its colour beside it and one more a step aside: moving that one in lines up three with the line piece.
            int side = p.Col + 2 < 7 ? 1 : -1, up = p.Row + 1 < 7 ? 1 : -1;
            ItemType other = special.Type == ItemType.Blue ? ItemType.Pink : ItemType.Blue;
            Board.ChangeItemType(At(p.Col + side, p.Row), special.Type);
            Board.ChangeItemType(At(p.Col + 2 * side, p.Row), other);
            Board.ChangeItemType(At(p.Col + 2 * side, p.Row + up), special.Type);

            Swipe(At(p.Col + 2 * side, p.Row + up), At(p.Col + 2 * side, p.Row));

            Assert.Equal(23, Board.MovesLeft);
            Assert.DoesNotContain(Board.GetItems(), i => i == special);
            // Every plain piece of its line is gone (one the same turn's matches made into a new piece may stay).
            Assert.DoesNotContain(Board.GetItems(), i => line.Contains(i) && i.SpecialType == SpecialItemType.None);
        }

        // The last move reaches the goal, so there are no moves left for the crusher to turn into pieces.
        [Fact]
        public void ReachingTheScoreGoalShowsTheBannerThenTheResultWithStarsAndTheLevelIsDone()
        {
            EnterFirstLevel();
            SingleScript<GameController>.I.AddScore(1000);
            Board.MovesLeft = 1;
            SuggestionInfo move = SuggestedMove();

            Game.Drag(Screen(move.MoveFromPosition), Screen(move.MoveToPosition));
            bool banner = false;
            for (int i = 0; i < 20 && !banner; i++)
            {
                Game.Command("wait 0.5");
                banner = WindowController.CurrentWindowType == PopupType.FindGoalsWindow;
            }
            Assert.True(banner);
            Game.Command("wait 15");

            Assert.Equal(PopupType.GameResultWindow, WindowController.CurrentWindowType);
            Assert.True(Board.GameFinished);
            Assert.Equal(3, PlayerProfile.GetLevelStars(0));
            Assert.Equal(LevelState.Done, PlayerProfile.GetLevelState(0));
        }

        // An L of five reds makes a bomb. Matched in a line, it blasts its 3x3 area, shows again and blasts a second time.
        [Fact]
        public void BombFromAnLMatchGoesOffTwiceAndClearsItsSquare()
        {
            EnterFirstLevel();
            ItemType[] plain = { ItemType.Blue, ItemType.Green, ItemType.Yellow, ItemType.Pink };
            for (int c = 0; c < 7; c++)
            {
                for (int r = 0; r < 7; r++)
                {
                    Board.ChangeItemType(At(c, r), plain[(c + 2 * r) % 4]);
                }
            }
            foreach (var p in new[] { At(0, 3), At(1, 3), At(2, 4), At(2, 5), At(3, 3) })
            {
                Board.ChangeItemType(p, ItemType.Red);
            }

            Swipe(At(3, 3), At(2, 3));

            Item bomb = Board.GetItems().First(i => i.SpecialType == SpecialItemType.Bomb && i.Type == ItemType.Red);
            Position b = Board.PositionToLocal(Board.GetPositionByItem(bomb));
            int side = b.Col + 2 < 7 ? 1 : -1, up = b.Row + 1 < 7 ? 1 : -1;
            Board.ChangeItemType(At(b.Col + side, b.Row), bomb.Type);
            Board.ChangeItemType(At(b.Col + 2 * side, b.Row), bomb.Type == ItemType.Blue ? ItemType.Pink : ItemType.Blue);
            Board.ChangeItemType(At(b.Col + 2 * side, b.Row + up), bomb.Type);
            List<Item> square = Board.GetItems().Where(i => i != bomb && Board.GetPositionByItem(i) is Position q
                && Math.Abs(Board.PositionToLocal(q).Col - b.Col) <= 1 && Math.Abs(Board.PositionToLocal(q).Row - b.Row) <= 1).ToList();
            Assert.NotEmpty(square);

            Game.Drag(Screen(At(b.Col + 2 * side, b.Row + up)), Screen(At(b.Col + 2 * side, b.Row)));
            bool shownAgain = false;
            for (int i = 0; i < 100 && bomb != null; i++)
            {
                Game.Command("wait 0.1");
                shownAgain |= bomb != null && bomb.IsSecondTime && bomb.IsVisible;
            }
            Game.Command("wait 3");

            Assert.True(shownAgain);
            Assert.True(bomb == null);
            Assert.DoesNotContain(Board.GetItems(), i => square.Contains(i));
        }

        // A butterfly swapped with a universal or a colour bomb is taken by the bomb's own rule: it fires and the turn ends.
        [Theory]
        [InlineData(SpecialItemType.Flash)]
        [InlineData(SpecialItemType.ColorBomb)]
        public void ButterflySwappedWithAUniversalOrColourBombFiresAndTheTurnEnds(SpecialItemType bomb)
        {
            EnterFirstLevel();
            ItemType[] plain = { ItemType.Blue, ItemType.Green, ItemType.Yellow, ItemType.Pink };
            for (int c = 0; c < 7; c++)
            {
                for (int r = 0; r < 7; r++)
                {
                    Board.ChangeItemType(At(c, r), plain[(c + 2 * r) % 4]);
                }
            }
            Item butterfly = Board.GetItemByPosition(At(3, 3));
            butterfly.SetType(SpecialItemType.Butterfly, ItemType.Red);
            Item other = Board.GetItemByPosition(At(4, 3));
            other.SetType(bomb, ItemType.Green);

            Swipe(At(3, 3), At(4, 3));

            Assert.Equal(24, Board.MovesLeft);
            Assert.True(other == null);
            Assert.True(Score > 0);
            // The recoloured pieces go off one after another; then the turn ends (or the level, its goal reached).
            Assert.True(Engine.RunUntil(() => Board.CanTouch && BoardAnalizator.BoardIsCalmDawned() || Board.GameFinished, 30f));
        }

        // The HUD's stars light as the score passes 500, 800 and 1000, and its bar fills towards 1000.
        [Fact]
        public void StarsLightAsTheScorePassesEachThreshold()
        {
            EnterFirstLevel();
            OrientationPanel panel = SceneGuiGame.Instance.PortraitPanel;
            Func<float> bar = () => panel._progBar.rectTransform.rect.height;
            float empty = bar();

            SingleScript<GameController>.I.AddScore(615);
            Assert.Equal(new[] { true, false, false }, panel.starAchieved);
            float filled = bar();
            Assert.True(filled > empty);

            SingleScript<GameController>.I.AddScore(400);
            Assert.Equal(new[] { true, true, true }, panel.starAchieved);
            Assert.True(bar() > filled);
        }

        // Three moves are left when the goal is reached: the crusher turns them into pieces and sets them off.
        [Fact]
        public void ReachingTheGoalWithMovesLeftCrushesThemThenShowsTheResultAndTheLevelIsDone()
        {
            EnterFirstLevel();
            SingleScript<GameController>.I.AddScore(1000);
            Board.MovesLeft = 4;
            SuggestionInfo move = SuggestedMove();

            Game.Drag(Screen(move.MoveFromPosition), Screen(move.MoveToPosition));
            for (int i = 0; i < 120 && WindowController.CurrentWindowType != PopupType.GameResultWindow; i++)
            {
                Game.Command("wait 0.5");
            }

            Assert.Equal(PopupType.GameResultWindow, WindowController.CurrentWindowType);
            Assert.Equal(0, Board.MovesLeft);
            Assert.True(Board.GameFinished);
            Assert.Equal(3, PlayerProfile.GetLevelStars(0));
            Assert.Equal(LevelState.Done, PlayerProfile.GetLevelState(0));
        }

        [Fact]
        public void OutOfMovesOffersMovesThenShowsTheLostResult()
        {
            EnterFirstLevel();

            PlayToLastMove();
            Assert.Equal(PopupType.OutOfMovesWindow, WindowController.CurrentWindowType);
            // The window tells why the level is lost, with the icon of the level's goal alone.
            var icons = UnityEngine.Object.FindObjectOfType<OutOfMovesWindow>().transform.Find("GameOverReasonIcons");
            Assert.Equal(new[] { "Score" }, icons.Cast<Transform>().Where(icon => icon.gameObject.activeSelf).Select(icon => icon.name));
            // The offer of more moves shows its price.
            Assert.All(UnityEngine.Object.FindObjectOfType<OutOfMovesWindow>().PriceLables, label => Assert.True(int.Parse(label.text) > 0));

            Game.Command("call OutOfMovesWindow.ActivateRetryGame");
            Game.Command("wait 10");

            Assert.Equal(PopupType.GameResultWindow, WindowController.CurrentWindowType);
            Assert.Equal(0, PlayerProfile.GetLevelStars(0));
            Assert.NotEqual(LevelState.Done, PlayerProfile.GetLevelState(0));
        }

        [Fact]
        public void RetryFromTheResultRestartsTheLevel()
        {
            EnterFirstLevel();
            PlayToLastMove();
            Game.Command("call OutOfMovesWindow.ActivateRetryGame");
            Game.Command("wait 10");

            Game.Command("call GameResultWindow.Retry");
            Game.Command("wait 10");

            Assert.Equal(25, Board.MovesLeft);
            Assert.Equal(0, Score);
            Assert.All(Board.GetCells(), c => Assert.NotNull(c.CurrentItem));
        }

        [Fact]
        public void LollipopBoosterDestroysTheTouchedPieceAndIsSpentWithoutAMove()
        {
            EnterFirstLevel();
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, 1 - PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost));
            Position target = At(3, 3);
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
            EnterFirstLevel();
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, -PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost));

            Game.Command("call SceneGuiGame.OnBoosterClick " + (int)BoosterType.LollipopBoost);
            Game.Command("wait 3");

            Assert.Equal(PopupType.BoosterWindow, WindowController.CurrentWindowType);
            Assert.Equal(BoosterType.None, Board.CurrentBooster);
        }
    }
}
