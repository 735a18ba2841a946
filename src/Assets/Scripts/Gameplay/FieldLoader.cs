/*
 * Builds a Field and fills the Board singleton from a level description. Load creates every cell
 * with its pathway direction, then has the Board add portals, link cells and set borders before
 * any item is placed. It then picks random bottle positions, marks bottles and bubbles on the
 * level's items, gives untyped items a random type and reports the positions whose item the level
 * fixed. LoadGoal separately turns the level's flags into a goal object, drawing ropes and bears
 * on the Board where that goal needs them.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;
using System;

namespace Assets.Scripts.Gameplay
{
    public class FieldLoader
    {
        public Field Load(GameInfoState game, out List<Position> fixedItemsAtStart)
        {
            Field field = new Field();
            field.Init(game.MapWidth, game.MapHeight, game.LevelOptionsInfo.ItemTypes);

            foreach (CellInfo cell in game.Cells)
            {
                // Cells without a pathway point get a null direction.
                Direction? direction = null;
                if (game.PathwaysInfo.PathwayPoints[cell.Col, cell.Row] != null)
                {
                    direction = game.PathwaysInfo.PathwayPoints[cell.Col, cell.Row].Direction;
                }
                CreateCell(cell.Col, cell.Row, cell.Type, direction);
            }

            SingleScript<Board>.Instance.CreatePortals(game.PathwaysInfo.PathwayPortals);
            SingleScript<Board>.Instance.ReassociateCells();
            SingleScript<Board>.Instance.SetBorders();

            List<Position> bottlesPositions = new List<Position>();

            if (game.BottleInfo != null)
            {
                // Copied because the random picker removes chosen entries from the list it is
                // given.
                var positions = new List<Position>(game.BottleInfo.Positions);
                bottlesPositions = GenerateBottles(game, positions, game.BottleInfo.StartCount);
            }

            List<Position> bubblesPositions = new List<Position>();

            if (game.BubbleInfo != null)
            {
                var positions = new List<Position>(game.BubbleInfo.BottlePositions);
                // When both bottle and bubble info exist, this replaces the positions chosen in
                // the bottle branch.
                bottlesPositions = GenerateBottles(game, positions, game.BubbleInfo.BottlesStartCount);

                bubblesPositions = game.BubbleInfo.Positions;
            }

            fixedItemsAtStart = new List<Position>();

            foreach (ItemInfoState itemInfo in game.Map)
            {
                var itemInfoState = new ItemInfoState(itemInfo);
                Position pos = new Position(itemInfoState.Col, itemInfoState.Row);

                if (bottlesPositions.Any(p => p.Equals(pos)))
                {
                    itemInfoState.SpecialType = SpecialItemType.Bottle;
                }

                // Runs after bottle marking, so a position in both lists ends up a bubble with
                // type None.
                if (bubblesPositions.Contains(pos))
                {
                    itemInfoState.SpecialType = SpecialItemType.Bubble;
                    itemInfoState.Type = ItemType.None;
                }

                // Only items whose type came from the level, or bubbles, count as fixed; untyped
                // items get a random type in CreateItem and are left out.
                if (itemInfoState.Type != ItemType.None || itemInfoState.SpecialType == SpecialItemType.Bubble)
                {
                    fixedItemsAtStart.Add(pos);
                }

                CreateItem(itemInfoState.Col, itemInfoState.Row, itemInfoState.Type, 
                    itemInfoState.SpecialType, field, itemInfoState.SpecialItemTypeParam);
            }

            return field;
        }

        /// <summary>
        /// Draws from the level's candidate list first. If too few pass, the rest come from item
        /// positions inside the 9-by-9 window at the first camera position, or at (0, 0) without
        /// one, excluding those already chosen. Example: startCount 5 with 3 accepted asks for 2
        /// more from the window. The result can still be short.
        /// </summary>
        private List<Position> GenerateBottles(GameInfoState game, List<Position> basePositions, int startCount)
        {
            List<Position> generatedPositions = new List<Position>();
            generatedPositions = GetNRandomPositionsForBottles(basePositions, startCount, game);

            if (generatedPositions.Count < startCount)
            {
                Position offset = new Position(0, 0);
                if (game.CameraPositions != null && game.CameraPositions.Count != 0)
                {
                    offset = game.CameraPositions.First();
                }

                var positionsForCurrentCameraPos = game.Map.Where(itemPlace => itemPlace.Col >= offset.Col &&
                                                                               itemPlace.Col < offset.Col + Field.MAX_VISIBLE_COLUMNS_COUNT &&
                                                                               itemPlace.Row >= offset.Row &&
                                                                               itemPlace.Row < offset.Row + Field.MAX_VISIBLE_ROWS_COUNT)
                                                          .Select(itemPlace => new Position(itemPlace.Col, itemPlace.Row)).ToList();

                int diff = startCount - generatedPositions.Count;
                generatedPositions.AddRange(GetNRandomPositionsForBottles(positionsForCurrentCameraPos, diff, game, generatedPositions));
            }

            return generatedPositions;
        }

        /// <summary>
        /// Makes at most basePositions.Count draws, each at an index from 0 up to but not including
        /// i, or 0 when i is 0, so fewer than count positions may come back. A draw is accepted
        /// only if the level has a cell there, the position is not in excluded and no level item
        /// there already has a special type. Accepted positions are removed from basePositions so
        /// they cannot be drawn twice; rejected draws still use up a pass.
        /// </summary>
        private List<Position> GetNRandomPositionsForBottles(List<Position> basePositions, int count, GameInfoState game, List<Position> excluded = null)
        {
            List<Position> result = new List<Position>();

            for (int i = basePositions.Count - 1; i >= 0; i--)
            {
                if (count == 0) break;

                int index = UnityEngine.Random.Range(0, i);

                bool cantCreateBottleOnCellWithItem = game.Cells.Any(cell => cell.Col == basePositions[index].Col &&
                                                                   cell.Row == basePositions[index].Row);

                if (!cantCreateBottleOnCellWithItem ||
                    (excluded != null && excluded.Any(pos => pos.Equals(basePositions[index]))) ||
                    game.Map.Any(x => x.Col == basePositions[index].Col && x.Row == basePositions[index].Row && x.SpecialType != SpecialItemType.None))
                {
                    continue;
                }

                result.Add(basePositions[index]);
                
                basePositions.RemoveAt(index);
                count--;
            }

            return result;
        }

        private void CreateCell(int col, int row, string cellType, Direction? direction)
        {
            var pos = new Position(col, row);
            // The cell object is chosen by its type string, registered on the Board with its
            // direction, and only then given its position through Init.
            var cell = ActionableCellFactory.CreateActionableCell(cellType);

            SingleScript<Board>.Instance.CreateCell(pos, cell, direction);
            cell.Init(pos);
        }

        private static void CreateItem(int col, int row, ItemType itemType,
            SpecialItemType specialItemType, Field field, object specialTypeParam)
        {
            // Untyped items get a random type unless they are bubbles or rubber, which keep None.
            if (itemType == ItemType.None && 
                specialItemType != SpecialItemType.Bubble &&
                specialItemType != SpecialItemType.Rubber
                )
            {
                if (field.PossibleItemTypes == null)
                {
                    // Casts a random integer from 0 up to but not including the member count minus
                    // one, e.g. 0 to 4 for 6 enum members.
                    itemType = (ItemType)UnityEngine.Random.Range(0, Enum.GetValues(typeof(ItemType)).Length - 1);
                }
                else
                {
                    // Each entry of the level's list has an equal chance.
                    itemType = field.PossibleItemTypes[UnityEngine.Random.Range(0, field.PossibleItemTypes.Count)];
                }
            }

            ItemInfoState itemInfo = new ItemInfoState
            {
                BigBoom = false,
                Col = col,
                Row = row,
                ReadyForAction = false,
                SecondTime = false,
                SpecialType = specialItemType,
                Type = itemType,
                SpecialItemTypeParam = specialTypeParam
            };

            SingleScript<Board>.Instance.CreateItem(itemInfo);
        }

        /// <summary>
        /// Flags are checked in a fixed order and the first match decides the goal, so a level with
        /// both BlackChocolate and Spread gets a chocolate goal. Chocolate targets count cells
        /// whose type string contains the given letters.
        /// </summary>
        public IGoal LoadGoal(GameInfoState game)
        {
            if (game.BlackChocolate)
            {
                return new EatChocolateGoal(game.Cells.Count(cell => cell.Type.Contains("B")), 
                    EatChocolateGoal.ChocolateGoalType.Black);
            }

            if (game.WhiteChocolate)
            {
                return new EatChocolateGoal(game.Cells.Count(cell => cell.Type.Contains("W")), 
                    EatChocolateGoal.ChocolateGoalType.White);
            }

            if (game.Chocolate)
            {
                return new EatChocolateGoal(game.Cells.Count(cell => cell.Type.Contains("W") || cell.Type.Contains("B")), 
                    EatChocolateGoal.ChocolateGoalType.Mixed);
            }

            if (game.BottleInfo != null && game.BottleInfo.TargetCount != 0)
            {
                return new DestroyBottlesGoal(game.BottleInfo.TargetCount, game.BottleInfo.MinPercent, game.BottleInfo.MaxPercent);
            }

            if (game.BubbleInfo != null && game.BubbleInfo.Strings.Count != 0)
            {
                // Ropes go on the level cells listed in Strings, and the goal receives the Board
                // items found at the bubble positions.
                SingleScript<Board>.Instance.CreateRopes(game.Cells.Where(x => x != null && game.BubbleInfo.Strings.Contains(new Position(x.Col, x.Row))).Select(x => new Position(x.Col, x.Row)));

                var bubblePositions = game.BubbleInfo.Positions.Select(x => SingleScript<Board>.I.GetItemByPosition(x)).ToList();

                return new LiftBubblesGoal(game.BubbleInfo.Strings, bubblePositions, game.CameraPositions, 
                    game.BubbleInfo.CameraFollowerType, game.BubbleInfo.BottlesMinPercent, 
                    game.BubbleInfo.BottlesMaxPercent);
            }

            if (game.Bears != null)
            {
                // A Bears section without arrangements yields an empty goal instead of falling
                // through to the later checks.
                if (game.Bears.Arrangements == null)
                {
                    return new EmptyGoal();
                }

                FindBearsGoal goalFindBears = new FindBearsGoal();
                foreach (Area<bool> arrangement in game.Bears.Arrangements)
                {
                    Position origin = arrangement.GetLeftBottomPosition();
                    List<Position> bearsPositions = arrangement.GetPositions();
                    var maxWidth = arrangement.GetMaxWidth();
                    var maxHeight = arrangement.GetMaxHeight();

                    // The flag is true when the arrangement is narrower than it is tall, and the
                    // number passed is the smaller dimension minus one: width 2 and height 3 give
                    // 1 and true; width 3 and height 3 give 2 and false.
                    if (maxWidth < maxHeight)
                    {
                        SingleScript<Board>.Instance.DrawBear(origin, bearsPositions, maxWidth - 1, 
                            true);
                    }
                    else
                    {
                        SingleScript<Board>.Instance.DrawBear(origin, bearsPositions, maxHeight - 1, 
                            false);
                    }

                    goalFindBears.AddBear(origin, maxWidth, maxHeight);
                }

                return goalFindBears;
            }

            if (game.HoneyBears != null && game.HoneyBears.Positions.Any())
            {
                FindHoneyBearsGoal goalFindHoneyBears = new FindHoneyBearsGoal();
                foreach (Position position in game.HoneyBears.Positions)
                {
                    SingleScript<Board>.Instance.DrawHoneyBear(position);
                    goalFindHoneyBears.AddBear(position);
                }
                return goalFindHoneyBears;
            }

            if (game.Spread)
            {
                // Compares the count of cells whose type contains "S" with the total number of
                // level cells.
                SpreadGoal goalSpread = new SpreadGoal(game.Cells.Count(cell => cell.Type.Contains("S")), 
                    game.Cells.Length);
                return goalSpread;
            }

            if (game.AchieveScore)
            {
                return new ScoreGoal(game.TargetScore);
            }

            return new EmptyGoal();
        }
    }
}
