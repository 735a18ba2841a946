/*
 * Validate runs the checks in a fixed order, stores the first failure (or a success with an empty
 * message) on the state, and returns it. Each check relies on the earlier ones passing; the
 * pathway check, for example, compares against sizes already known to be positive.
 */
using System.Linq;
using Assets.Scripts.Gameplay.Models;

/// <summary>
/// Checks that a parsed level can be played: a board with cells, items on cells, pathways of the
/// board's size, moves and at least three colours, and the data its goal needs. The result is also
/// kept on the level (validationResult).
/// </summary>
public class GameInfoStateValidator
{
    private const int MIN_ITEM_TYPES_COUNT = 3;

    public ValidationResult Validate(GameInfoState state)
    {
        var result = Check(state);
        state.validationResult = result;
        return result;
    }

    private static ValidationResult Check(GameInfoState state)
    {
        if (state.MapWidth <= 0 || state.MapHeight <= 0 || state.Cells == null || state.Cells.Length == 0)
            return Fail(ValidationType.MapSize, "Level has no board.");

        // Bounds are zero-based: on a 9 by 9 board, Col and Row must each be 0 to 8.
        if (state.Cells.Any(c => c.Col < 0 || c.Col >= state.MapWidth || c.Row < 0 || c.Row >= state.MapHeight))
            return Fail(ValidationType.Cells, "Level has a cell outside the board.");

        // Each item needs a cell with the same Col and Row; all cells are scanned for every item.
        if (state.Map.Any(i => !state.Cells.Any(c => c.Col == i.Col && c.Row == i.Row)))
            return Fail(ValidationType.Items, "Level has an item without a cell.");

        var pathways = state.PathwaysInfo;
        // The first dimension of PathwayPoints must equal the width and the second the height.
        if (pathways == null || pathways.PathwayPoints.GetLength(0) != state.MapWidth || pathways.PathwayPoints.GetLength(1) != state.MapHeight)
            return Fail(ValidationType.Pathways, "Level pathways do not fit the board.");

        if (pathways.PathwayPortals.Any(p => p.OtherPathwayPortal == null))
            return Fail(ValidationType.Pathways, "Level has a portal without its pair.");

        var options = state.LevelOptionsInfo;
        // Example: 20 moves with two item types fails, while three item types pass.
        if (options == null || options.MovesCount <= 0 || options.ItemTypes.Count < MIN_ITEM_TYPES_COUNT)
            return Fail(ValidationType.Options, "Level options need moves and at least " + MIN_ITEM_TYPES_COUNT + " item types.");

        if (!GoalDataPresent(state))
            return Fail(ValidationType.Goal, "Level goal " + state.GoalType + " has no data.");

        return new ValidationResult { Type = ValidationType.None, IsValid = true, ErrorMessage = string.Empty };
    }

    private static bool GoalDataPresent(GameInfoState state)
    {
        // A goal type without a case below passes.
        switch (state.GoalType)
        {
            case GoalInfo.GoalType.Score:
                return state.TargetScore > 0;
            case GoalInfo.GoalType.Bear:
                return state.Bears.Positions.Count > 0 && state.Bears.Sizes.Length > 0;
            case GoalInfo.GoalType.HoneyBear:
                return state.HoneyBears.Positions.Count > 0;
            case GoalInfo.GoalType.Bottle:
                return state.BottleInfo.TargetCount > 0;
            case GoalInfo.GoalType.Bubble:
                return state.BubbleInfo.Positions.Count > 0 && state.BubbleInfo.Strings.Count > 0;
            case GoalInfo.GoalType.Spread:
                return state.Cells.Any(c => c.Type.Contains("S"));
            case GoalInfo.GoalType.Chocolate:
            case GoalInfo.GoalType.BlackChocolate:
            case GoalInfo.GoalType.WhiteChocolate:
                // All three chocolate goals share one test: some cell type contains "B" (which
                // black chocolate writes) or "W".
                return state.Cells.Any(c => c.Type.Contains("B") || c.Type.Contains("W"));
        }
        return true;
    }

    private static ValidationResult Fail(ValidationType type, string message)
    {
        return new ValidationResult { Type = type, IsValid = false, ErrorMessage = message };
    }
}
