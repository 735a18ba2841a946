/*
 * Runs a goal in which chocolate must be eaten and the chocolate spreads over the board between
 * moves. ChangeGoalsCount lowers the counter and records which colour was eaten. CheckIfAchieved
 * is polled, and after a move it may call TryAddChocolate. That sorts the chocolate cells by
 * colour, grows black chocolate into neighbouring cells, upgrades one White1 cell to White2 and
 * spreads new White1 from White2 cells, all through AddChocolate. AddChocolate changes the cell,
 * plays the effect and raises the counter for new pieces. The eaten flags stop a colour from
 * growing until the next growth attempt clears them. All board access goes through
 * SingleScript<Board>.Instance.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EatChocolateGoal : IGoal
{
    public enum ChocolateGoalType
    {
        White,
        Black,
        Mixed
    }

    public enum ChocolateType
    {
        Black,
        White1,
        White2
    }

    /// <summary>
    /// Percent chance that a growth step prefers cells holding special items. It is compared with
    /// Random.Range(0, 100).
    /// </summary>
    private const int CHANCE_TO_GROW_ON_SPECIAL_ITEM = 20;

    private int maxChocolateCount;
    private int chocolateCount;
    private ChocolateGoalType chocolateGoalType;
    /// <summary>
    /// Level time of the last growth attempt, used to allow at most one attempt per second.
    /// </summary>
    private float lastCheckTime;
    /// <summary>
    /// MovesLeft as seen at the previous CheckIfAchieved call. A difference means a move was made
    /// since then.
    /// </summary>
    private int movesLeft;
    /// <summary>
    /// Set when a piece of that colour is eaten, and cleared after each growth attempt. While set,
    /// that colour is left out of growth.
    /// </summary>
    private bool whiteWasEaten;
    private bool blackWasEaten;
    /// <summary>
    /// Localization keys for the goal description and the done text, looked up by chocolateGoalType
    /// in GetResult. Every enum value has an entry, so the indexer does not throw.
    /// </summary>
    private static readonly Dictionary<ChocolateGoalType, string> GOAL_INFO_KEY_BY_CHOCOLATE_TYPE = new Dictionary<ChocolateGoalType, string>
    {
        {ChocolateGoalType.White, "goal_screen.eat_yellow_sponge_goal"},
		{ChocolateGoalType.Black, "goal_screen.eat_blue_sponge_goal"},
		{ChocolateGoalType.Mixed, "goal_screen.eat_sponges_goal"},
	};
    private static readonly Dictionary<ChocolateGoalType, string> GOAL_DONE_KEY_BY_CHOCOLATE_TYPE = new Dictionary<ChocolateGoalType, string>
    {
		{ChocolateGoalType.White, "end_notification_screen.eat_yellow_sponge_goal_done"},
		{ChocolateGoalType.Black, "end_notification_screen.eat_blue_sponge_goal_done"},
		{ChocolateGoalType.Mixed, "end_notification_screen.eat_sponges_goal_done"},
	};

    public EatChocolateGoal(int chocolateCount, ChocolateGoalType type)
    {
        this.chocolateCount = chocolateCount;
        maxChocolateCount = chocolateCount;
        chocolateGoalType = type;
        // Reads the board's move count, so the Board instance must exist when the goal is built.
        movesLeft = SingleScript<Board>.Instance.MovesLeft;
    }

    public GoalInfo.GoalType GoalType
    {
        get
        {
            switch (chocolateGoalType)
            {
                case ChocolateGoalType.Black:
                    return GoalInfo.GoalType.BlackChocolate;

                case ChocolateGoalType.White:
                    return GoalInfo.GoalType.WhiteChocolate;

                case ChocolateGoalType.Mixed:
                    return GoalInfo.GoalType.Chocolate;

                // An unknown value is logged and reported as black chocolate.
                default:
                    Debug.LogError("Out of range chocolate goal type!");
                    return GoalInfo.GoalType.BlackChocolate;
            }
        }
    }

    public CheckGoalAchievedResult CheckIfAchieved(GameBoardAbstraction gameBoardAbstraction, bool checkOnly = false)
    {
        List<Position> chocolatePositions =
            SingleScript<Board>.Instance.Selector.GetChocolatePositions().Select(x => x.Position).ToList();
        // Chocolate is counted from the board selector, not from gameBoardAbstraction.
        bool noChocolate = !chocolatePositions.Any();

        if (!checkOnly)
        {
            // Growth is tried only when chocolate remains, no appear effect is running and
            // ChocolateAppeared is false. At least one second of level time must also have passed
            // since the last try. For example, with lastCheckTime at 0 and the time at 0.5, |0 -
            // 0.5| is not above 1, so nothing happens.
            if (Mathf.Abs(lastCheckTime - Time.timeSinceLevelLoad) > 1.0f && !noChocolate &&
                !SingleScript<Board>.Instance.IsChocolateAppearing &&
                !SingleScript<Board>.Instance.ChocolateAppeared)
            {
                lastCheckTime = Time.timeSinceLevelLoad;
                // The moves count must have changed since the last check, so chocolate does not
                // grow while the player has not moved.
                if (movesLeft != SingleScript<Board>.Instance.MovesLeft)
                {
                    TryAddChocolate(chocolatePositions);
                    // The eaten flags are cleared after each growth attempt, whether or not
                    // anything grew.
                    ResetEatenColorsAfterChocolateGrow();
                }
            }

            // The board holds no chocolate but the counter is not zero, so the board is cleared
            // only for now.
            if (noChocolate && chocolateCount != 0)
            {
                movesLeft = SingleScript<Board>.Instance.MovesLeft;
                return CheckGoalAchievedResult.LocallyAchieved;
            }
        }
        movesLeft = SingleScript<Board>.Instance.MovesLeft;
        // With checkOnly set, an empty board gives Achieved whatever the counter is, because the
        // LocallyAchieved branch above is skipped.
        return !noChocolate ? CheckGoalAchievedResult.NotAchieved : CheckGoalAchievedResult.Achieved;
    }

    public int GoalCounter
    {
        get { return chocolateCount; }
    }

    public int MaxGoalCounter
    {
        get { return maxChocolateCount; }
    }

    public void CheckUiGoalItemsActions(GameBoardAbstraction gameBoardAbstraction)
    {
    }

    public void ChangeGoalsCount(object param = null)
    {
        if (param == null)
        {
            Debug.LogError("Chocolate goal needs PARAM while item destroyed");
            return;
        }
        // param must be a boxed ChocolateType, otherwise the unboxing cast throws.
        ChocolateType choсolateType = (ChocolateType)param;
        SetEatenChocolateColor(choсolateType);

        // Eating White2 marks white as eaten but does not lower the counter. Eating Black or
        // White1 does.
        if (choсolateType != ChocolateType.White2)
        {
            chocolateCount--;
            SingleScript<Board>.Instance.SetGoalCounter(GoalCounter);
        }
    }

    public void GoalItemAdded()
    {
        chocolateCount++;
        SingleScript<Board>.Instance.SetGoalCounter(GoalCounter);
    }

    private void TryAddChocolate(List<Position> chocolatePositions)
    {
        // When both colours were eaten since the last growth, nothing grows this time.
        if ((whiteWasEaten && blackWasEaten))
        {
            return;
        }
        List<Position> blackChocolatePositions;
        List<Position> white1ChocolatePositions;
        List<Position> white2ChocolatePositions;
        // The out locals go into GetChocolatePositions in swapped order, and WhiteChocolateGrowing
        // swaps them back. As a result, each list reaches the parameter that matches its cell
        // type.
        GetChocolatePositions(chocolatePositions, out blackChocolatePositions, out white2ChocolatePositions, out white1ChocolatePositions);

        if (blackChocolatePositions.Any())
        {
            BlackChocolateGrowing(blackChocolatePositions);
        }
        if (white2ChocolatePositions.Any() || white1ChocolatePositions.Any())
        {
            WhiteChocolateGrowing(white2ChocolatePositions, white1ChocolatePositions);
        }
    }

    /// <summary>
    /// Splits the chocolate positions by colour. Caged cells are left out, and a colour whose eaten
    /// flag is set gets an empty list.
    /// </summary>
    private void GetChocolatePositions(List<Position> chocolatePositions, out List<Position> blackChocolatePositions, out List<Position> white1ChocolatePositions, out List<Position> white2ChocolatePositions)
    {
        blackChocolatePositions = new List<Position>();
        white1ChocolatePositions = new List<Position>();
        white2ChocolatePositions = new List<Position>();
        foreach (Position pos in chocolatePositions)
        {
            List<IStackableCell> cells = SingleScript<Board>.Instance.GetCell(pos).OrderedCells;
            if (cells.Any(cell => cell is CageStackableCell))
                continue;
            if (!blackWasEaten)
            {
                if (cells.Any(cell => cell is BlackChocolateStackableCell))
                {
                    blackChocolatePositions.Add(pos);
                }
            }
            if (!whiteWasEaten)
            {
                if (cells.Any(cell => cell is WhiteChocolate2StackableCell))
                {
                    white2ChocolatePositions.Add(pos);
                    // A cell that holds White2 is listed only as White2, even if it also has a
                    // White1 layer.
                    continue;
                }
            }
            if (!whiteWasEaten)
            {
                if (cells.Any(cell => cell is WhiteChocolate1StackableCell))
                {
                    white1ChocolatePositions.Add(pos);
                }
            }
        }
    }

    private void BlackChocolateGrowing(List<Position> blackChocolatePositions)
    {
        List<Position> possiblePositions = new List<Position>();
        foreach (Position blackPos in blackChocolatePositions)
        {
            // A cell next to two black cells is added twice, which doubles its chance in
            // GetPositionToGrow.
            possiblePositions.AddRange(SingleScript<Board>.Instance.GetNeighbourPositions(blackPos).Where(
                pos => PositionCanAddBlackChocolate(pos)));
        }
        AddChocolate(possiblePositions, ChocolateType.Black);
    }

    private void WhiteChocolateGrowing(List<Position> white1ChocolatePositions, List<Position> white2ChocolatePositions)
    {
        // The upgraded cell joins the White2 list, so new White1 can also spread from it in the
        // same step.
        Position pos = ImproveWhiteChocolate(white1ChocolatePositions, white2ChocolatePositions);
        if (pos != null)
        {
            white2ChocolatePositions.Add(pos);
        }
        CreateWhiteChocolate(white2ChocolatePositions);
    }

    private Position ImproveWhiteChocolate(List<Position> white1ChocolatePositions, List<Position> white2ChocolatePositions)
    {
        List<Position> possiblePositions = new List<Position>();
        bool improveFromFirstPositions = true;
        if (white2ChocolatePositions.Any())
        {
            foreach (Position whitePosition in white2ChocolatePositions)
            {
                possiblePositions.AddRange(SingleScript<Board>.Instance.GetNeighbourPositions(whitePosition).Where(
                    pos => PositionCanAddWhiteChocolate(pos, ChocolateType.White2)));
            }
            // Spreading White2 to White1 neighbours of existing White2 is preferred. Only when no
            // such neighbour exists, or there is no White2 at all, can any White1 cell on the
            // board be upgraded.
            improveFromFirstPositions = possiblePositions.Count == 0;
        }
        if (improveFromFirstPositions)
        {
            possiblePositions.AddRange(white1ChocolatePositions);
        }

        return AddChocolate(possiblePositions, ChocolateType.White2);
    } 

    private void CreateWhiteChocolate(List<Position> white2ChocolatePositions)
    {
        List<Position> possiblePositions = new List<Position>();
        foreach (Position blackPos in white2ChocolatePositions)
        {
            possiblePositions.AddRange(SingleScript<Board>.Instance.GetNeighbourPositions(blackPos).Where(
                    pos => PositionCanAddWhiteChocolate(pos, ChocolateType.White1)));
        }
        AddChocolate(possiblePositions, ChocolateType.White1);
    }

    private bool PositionCanAddBlackChocolate(Position position)
    {
        Cell cell = SingleScript<Board>.Instance.GetCell(position);
        return cell.CurrentItem != null && !cell.IsBlockingMoves;
    }

    private bool PositionCanAddWhiteChocolate(Position position, ChocolateType chocolateType)
    {
        Cell cell = SingleScript<Board>.Instance.GetCell(position);
        // For an upgrade, the cell must have White1 and no White2.
        if (chocolateType == ChocolateType.White2 && CellIsWhiteChocolate1(cell))
            return true;
        if (chocolateType == ChocolateType.White1 && CellIsNotWhiteChocolate(cell))
        {
            // New White1 needs a cell with no white chocolate that holds an item and does not
            // block moves.
            return cell.CurrentItem != null && !cell.IsBlockingMoves;            
        }
        return false;
    }

    private bool CellIsWhiteChocolate1(Cell cell)
    {
        bool hasChocolate1 = false, hasChocolate2 = false;
        cell.OrderedCells.ForEach((x) =>
        {
            hasChocolate1 = x is WhiteChocolate1StackableCell || hasChocolate1;
            hasChocolate2 = x is WhiteChocolate2StackableCell || hasChocolate2;
        });
        // The flags are combined with OR over all layers, so their order does not matter.
        return (hasChocolate1 && !hasChocolate2);
    }

    private bool CellIsNotWhiteChocolate(Cell cell)
    {
        return !cell.OrderedCells.Any(i => i is WhiteChocolate1StackableCell || i is WhiteChocolate2StackableCell);
    }

    private Position AddChocolate(List<Position> possiblePositions, ChocolateType type)
    {
        // Returns null when there is nowhere to grow. ImproveWhiteChocolate relies on this null to
        // skip adding a position.
        if (!possiblePositions.Any())
        {
            return null;
        }

        Position newChocolatePosition = GetPositionToGrow(possiblePositions);
        Cell addChocoCell = SingleScript<Board>.Instance.GetCell(newChocolatePosition);
        // The item in the chosen cell is removed, along with its item layer, before the chocolate
        // layer is added.
        if (addChocoCell.CurrentItem != null)
        {
            SingleScript<Board>.Instance.DeleteItemWithAlpha(addChocoCell.CurrentItem);
        }
        IStackableCell itemCell = addChocoCell.OrderedCells.FirstOrDefault(cell => cell is ItemStackableCell);
        if (itemCell != null)
        {
            addChocoCell.RemoveAction(itemCell);
        }

        // Touch is turned off and IsChocolateAppearing is set until the effect callback runs. This
        // also stops CheckIfAchieved from starting another growth while the effect plays.
        SingleScript<Board>.Instance.CanTouch = false;
        IStackableCell chocoCell;
        switch (type)
        {
            case (ChocolateType.Black):
                chocoCell = new BlackChocolateStackableCell();
                SingleScript<Board>.Instance.IsChocolateAppearing = true;
                SingleScript<Board>.Instance.Effect(EffectType.BlackChocolateAppear, newChocolatePosition, () =>
                {
                    SingleScript<Board>.Instance.CellsDrawer.SetBackBlackChocolate(newChocolatePosition);
                    SingleScript<Board>.Instance.IsChocolateAppearing = false;
                    SingleScript<Board>.Instance.ChocolateAppeared = true;
                    SingleScript<Board>.Instance.CanTouch = true;
                });
                break;

            case (ChocolateType.White1):
                chocoCell = new WhiteChocolate1StackableCell();
                SingleScript<Board>.Instance.IsChocolateAppearing = true;
                SingleScript<Board>.Instance.Effect(EffectType.WhiteChocolate1Appear, newChocolatePosition, () =>
                {
                    SingleScript<Board>.Instance.CellsDrawer.SetBackWhiteChocolate1(newChocolatePosition);
                    SingleScript<Board>.Instance.IsChocolateAppearing = false;
                    SingleScript<Board>.Instance.ChocolateAppeared = true;
                    SingleScript<Board>.Instance.CanTouch = true;
                });
                break;

            case (ChocolateType.White2):
                chocoCell = new WhiteChocolate2StackableCell();
                SingleScript<Board>.Instance.IsChocolateAppearing = true;
                SingleScript<Board>.Instance.Effect(EffectType.WhiteChocolate2Appear, newChocolatePosition, () =>
                {
                    SingleScript<Board>.Instance.CellsDrawer.SetBackWhiteChocolate2(newChocolatePosition);
                    SingleScript<Board>.Instance.IsChocolateAppearing = false;
                    SingleScript<Board>.Instance.ChocolateAppeared = true;
                    SingleScript<Board>.Instance.CanTouch = true;
                });
                break;

            default:
                Debug.LogError("Unexpected chocolate type:" + type);
                return null;
        }
        // The chocolate layer is added at once, before the appear effect has finished.
        addChocoCell.AddAction(chocoCell);
        addChocoCell.SetItemStackable();

        // Only the first occurrence of the position is removed, so duplicates added by the growing
        // methods stay in the list.
        possiblePositions.Remove(newChocolatePosition);
        // Upgrading White1 to White2 adds no new piece, so only Black and White1 raise the
        // counter.
        if ((type == ChocolateType.Black || type == ChocolateType.White1))
        {
            GoalItemAdded();
        }
        SoundController.PlaySound(AudioClipName.chocolate_grow);

        return newChocolatePosition;
    }

    private Position GetPositionToGrow(List<Position> positions)
    {
        List<Position> filteredPositions = new List<Position>();
        // For example, a roll of 57 is not below 20, so the flag is false and cells with ordinary
        // items are preferred.
        bool eatSpecialItem = Random.Range(0, 100) < CHANCE_TO_GROW_ON_SPECIAL_ITEM;
        filteredPositions = positions.Where(pos => IsPositionAllowedForGrowing(pos, eatSpecialItem)).ToList();

        // When no position matches the preference, any candidate may be chosen.
        if (filteredPositions.Count == 0)
        {
            filteredPositions = positions;
        }

        // Random.Range with int arguments excludes the maximum, so every index in the list can be
        // drawn.
        return filteredPositions[Random.Range(0, filteredPositions.Count)];
    }

    private bool IsPositionAllowedForGrowing(Position position, bool eatSpecialItem)
    {
        Cell cell = SingleScript<Board>.Instance.GetCell(position);
        Item item = cell.CurrentItem;
        // Cells that already hold White1 pass the filter whatever the flag says.
        if (cell.OrderedCells.Any(i => i is WhiteChocolate1StackableCell))
        {
            return true;
        }

        if (item != null)
        {
            // A cell with no White1 and no item is never preferred.
            bool isSpecial = item.SpecialType != SpecialItemType.None;
            return isSpecial == eatSpecialItem;
        }
        return false;
    }

    private void SetEatenChocolateColor(ChocolateType chocolateType)
    {
        if (chocolateType == ChocolateType.Black)
        {
            blackWasEaten = true;
        }
        else
        {
            whiteWasEaten = true;
        }
    }

    private void ResetEatenColorsAfterChocolateGrow()
    {
        whiteWasEaten = false;
        blackWasEaten = false;
    }

    public GameResult GetResult(int scoreValue, bool isWin)
    {
        int goalAchievement = StarsCalculator.Calculate(scoreValue);
        string goalInfo = Localization.Value(GOAL_INFO_KEY_BY_CHOCOLATE_TYPE[chocolateGoalType], true);
        string goalDone = Localization.Value(GOAL_DONE_KEY_BY_CHOCOLATE_TYPE[chocolateGoalType], true);
        return new GameResult(isWin, scoreValue, goalAchievement, new GoalInfo(GoalType, goalInfo, goalDone, GoalLeft, GoalBlockersLeft));
    }

    public int GoalLeft
    {
        get { return chocolateCount; }
    }

    public int GoalBlockersLeft
    {
        get
        {
            // Without a selector, for example before the board is set up, no chocolate is counted.
            if (SingleScript<Board>.Instance.Selector == null)
                return 0;

            List<Position> chocolatePositions =
                SingleScript<Board>.Instance.Selector.GetChocolatePositions().Select(x => x.Position).ToList();
            List<Position> blackChocolatePositions;
            List<Position> white1ChocolatePositions;
            List<Position> white2ChocolatePositions;
            // The eaten flags are saved and cleared so that GetChocolatePositions lists every
            // colour, then restored. Reading this property therefore leaves the growth state
            // unchanged.
            bool whiteEaten = whiteWasEaten, blackEaten = blackWasEaten;
            ResetEatenColorsAfterChocolateGrow();
            GetChocolatePositions(chocolatePositions, out blackChocolatePositions, out white2ChocolatePositions, out white1ChocolatePositions);
            whiteWasEaten = whiteEaten;
            blackWasEaten = blackEaten;
            Debug.Log(blackChocolatePositions.Count + white2ChocolatePositions.Count + white1ChocolatePositions.Count);
            // Counts uncaged chocolate cells. A cell with both White1 and White2 counts once.
            return blackChocolatePositions.Count + white2ChocolatePositions.Count + white1ChocolatePositions.Count;
        }
    }
}
