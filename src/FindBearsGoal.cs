/*
 * Tracks rectangular bear regions on the board as a level goal and reports progress on freeing
 * them. AddBear registers each rectangle. CheckUiGoalItemsActions removes any bear whose rectangle
 * no longer holds a goal-blocking position, deletes it from the Board and activates the items it
 * covered. CheckIfAchieved compares the remaining rectangles with the local cells.
 * GoalBlockersLeft counts the ice layers still over the bears, and GetResult packs these counters
 * into a GameResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;

public class FindBearsGoal : IGoal
{
    /// <summary>
    /// Remaining bears, each a rectangle given by its top-left Position plus Width and Height;
    /// entries are removed once freed.
    /// </summary>
    private IList<Bear> bears;
    /// <summary>
    /// Incremented on every AddBear and never decremented, so it holds the total number of bears
    /// registered.
    /// </summary>
    private int maxGoalCounter;

    public FindBearsGoal()
    {
        bears = new List<Bear>();
    }

    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        // Positions are evaluated lazily, once for each bear tested below.
        var positions = gameBoardAbstraction.GetLocalCells().Select((Cell cell) => cell.Position);

        var foundClearedAnyBear = false;
        foreach (var bear in bears.ToList())
        {
            // Containment test with exclusive upper bounds: a bear at Col 2, Row 3 with Width 2
            // and Height 2 covers columns 2–3 and rows 3–4, so a cell at Col 4 falls outside.
            if (
                positions.Any(
                    (p) => p.Col >= bear.Position.Col && p.Row >= bear.Position.Row
                        && p.Col < bear.Position.Col + bear.Width && p.Row < bear.Position.Row + bear.Height
                )
            )
            {
                foundClearedAnyBear = true;
                break;
            }
        }

        // Bears remain but none touches a local cell, so the goal is met only locally.
        if (!foundClearedAnyBear && bears.Any())
            return CheckGoalAchievedResult.LocallyAchieved;

        return bears.Any() ? CheckGoalAchievedResult.NotAchieved : CheckGoalAchievedResult.Achieved;
    }

    public int GoalCounter
    {
        get { return this.bears.Count; }
    }

    public int MaxGoalCounter
    {
        get { return this.maxGoalCounter; }
    }

    public GoalInfo.GoalType GoalType
    {
        get { return GoalInfo.GoalType.Bear; }
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
        var positions = SingleScript<Board>.I.Selector.GetGoalBlockingGlobalPositions();

        // Iterating a copy lets bears be removed from the list inside the loop without
        // invalidating the enumerator.
        foreach (var bear in this.bears.ToList())
        {
            // A bear counts as freed when no goal-blocking global position lies inside its
            // rectangle.
            if (
                !positions.Any(
                    (p) => p.Col >= bear.Position.Col && p.Row >= bear.Position.Row
                        && p.Col < bear.Position.Col + bear.Width && p.Row < bear.Position.Row + bear.Height
                )
            )
            {
                bears.Remove(bear);
                SingleScript<Board>.Instance.DeleteBear(bear.Position);

                // Activates every item inside the freed rectangle, column by column.
                for (var j = bear.Position.Col; j < bear.Position.Col + bear.Width; ++j)
                {
                    for (int k = bear.Position.Row; k < bear.Position.Row + bear.Height; ++k)
                    {
                        var item = SingleScript<Board>.I.GetItemByPosition(new Position(j, k));
                        if (item != null)
                            SingleScript<Board>.I.ActivateItem(item);
                    }
                }
            }
        }
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        var stars = StarsCalculator.Calculate(scoreValue);
        return new GameResult(
            isWin,
            scoreValue,
            stars,
            new GoalInfo(
                GoalInfo.GoalType.Bear, Localization.Value("goal_screen.find_rabbit_goal", true),
                Localization.Value("end_notification_screen.find_rabbit_goal_done", true),
                GoalLeft,
                GoalBlockersLeft
            )
        );
    }

    public int GoalLeft
    {
        get { return this.bears.Count; }
    }

    /// <summary>
    /// Sums Ice and Ice2 layers over every cell covered by a remaining bear; positions without a
    /// cell add nothing, and a cell holding both layer types adds 2.
    /// </summary>
    public int GoalBlockersLeft
    {
        get
        {
            var count = 0;
            for (var i = 0; i < this.bears.Count; ++i)
            {
                for (var j = bears[i].Position.Row; j < bears[i].Position.Row + bears[i].Height; ++j)
                {
                    for (var k = bears[i].Position.Col; k < bears[i].Position.Col + bears[i].Width; ++k)
                    {
                        var cell = SingleScript<Board>.I.GetCell(new Position(k, j));
                        if (cell == null)
                            continue;

                        count += cell.OrderedCells.Count(
                            c => c.GetCellType() == CellType.Ice || c.GetCellType() == CellType.Ice2
                        );
                    }
                }
            }

            return count;
        }
    }

    public void ChangeGoalsCount(object param = null)
    {
    }

    /// <summary>
    /// For example, AddBear at Col 1, Row 0 with width 3 and height 2 adds a bear covering six
    /// cells and raises maxGoalCounter by one.
    /// </summary>
    public void AddBear(Position position, int width, int height)
    {
        bears.Add(new Bear() { Position = position, Height = height, Width = width });
        ++maxGoalCounter;
    }

    /// <summary>
    /// Returns one list per bear with columns in the outer loop, so a bear at (0,0) with Width 2
    /// and Height 1 yields (0,0) then (1,0).
    /// </summary>
    public List<List<Position>> GetBearPositions()
    {
        var bearPositions = new List<List<Position>>();

        foreach (var bear in bears)
        {
            var bearPosition = new List<Position>();
            for (var j = bear.Position.Col; j < bear.Position.Col + bear.Width; ++j)
                for (int k = bear.Position.Row; k < bear.Position.Row + bear.Height; ++k)
                    bearPosition.Add(new Position(j, k));

            bearPositions.Add(bearPosition);
        }

        return bearPositions;
    }
}
