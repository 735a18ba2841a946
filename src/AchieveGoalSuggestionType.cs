/*
 * Scores a candidate move against the level goal. GetPriority returns 0 when the move's matched or
 * exploded positions touch what the goal needs, and null otherwise. The goal type is fixed when
 * the object is built, either passed in or read from the board's current goal. Each goal type has
 * its own board test, and types not handled in the switch always yield null.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class AchieveGoalSuggestionType : ISuggestionType
{
    private readonly GoalInfo.GoalType goalType;

    public AchieveGoalSuggestionType(GoalInfo.GoalType goalType = GoalInfo.GoalType.Empty)
    {
        if (goalType == GoalInfo.GoalType.Empty)
        {
            // The board goal is read once here, so a goal changed later on the board is not seen
            // by this instance.
            this.goalType = SingleScript<Board>.Instance.Goal.GoalType;
        }
        else
        {
            this.goalType = goalType;
        }
    }

    #region Implementation of ISuggestionType

    public int? GetPriority(List<Position> movingPositions, List<Position> matchedPositions)
    {
        switch (this.goalType)
        {
            case GoalInfo.GoalType.Bear:
                FindBearsGoal findBearsGoal = SingleScript<Board>.Instance.Goal as FindBearsGoal;
                var bearPositions =  findBearsGoal.GetBearPositions();
                
                // breaking ice next to bear
                var explodedIce = matchedPositions.Where(x =>
                {
                    var cell = SingleScript<Board>.Instance.GetCell(x);
                    return !cell.ContainsCellType(CellType.Cage) && (cell.ContainsCellType(CellType.Ice) || cell.ContainsCellType(CellType.Ice2));
                });
                
                // A bear is freed when any of its positions is one of those ice cells; for
                // example, a matched iced cell that is also in one bear's position group gives 0.
                if (bearPositions.Any(x => x.Any(y => explodedIce.Contains(y))))
                {
                    return 0;
                }
                break;

            case GoalInfo.GoalType.HoneyBear:
            case GoalInfo.GoalType.Chocolate:
            case GoalInfo.GoalType.WhiteChocolate:
            case GoalInfo.GoalType.BlackChocolate:
                // Counts a match when an uncaged matched cell has at least one uncaged neighbour
                // marked IsBlockingGoals.
                if (matchedPositions.Any(x =>
                {
                    if (SingleScript<Board>.Instance.GetCell(x).ContainsCellType(CellType.Cage))
                    {
                        return false;
                    }
                    
                    return SingleScript<Board>.Instance.GetNeighbourCells(x).Any(z => z.IsBlockingGoals && !z.ContainsCellType(CellType.Cage));
                    }))
                {
                    return 0;
                }
                break;

            case GoalInfo.GoalType.Bottle:
                // Uses exploded positions rather than matched ones, so a bottle hit by the
                // explosion also counts.
                var explodedPositions = MatchSuggestor.GetExplodedPositions(movingPositions, matchedPositions);
                if (explodedPositions.Any(x => SingleScript<Board>.Instance.GetSpecialItemType(x) == SpecialItemType.Bottle))
                {
                    return 0;
                }
                break;

            case GoalInfo.GoalType.Bubble:
                // 2 bubbles must be near
                if (matchedPositions.Count == 2)
                {
                    return 0;
                }
                break;

            case GoalInfo.GoalType.Spread:
                var exploded = MatchSuggestor.GetExplodedPositions(movingPositions, matchedPositions);
                int spreadersCount = 0;
                int notSpreadersCount = 0;
                foreach (var e in exploded)
                {
                    if (SingleScript<Board>.I.GetCell(e).ContainsCellType(CellType.Spreader))
                    {
                        spreadersCount++;
                    }
                    else
                    {
                        notSpreadersCount++;
                    }
                }

                // Needs a mix: two spreader cells plus one plain cell gives 0, while all-spreader
                // or all-plain explosions give null.
                if (spreadersCount != 0 && notSpreadersCount != 0)
                {
                    return 0;
                }
                    
            break;
        }
            
        return null;
    }

    /// <summary>
    /// Zero, the same as the only non-null value GetPriority returns.
    /// </summary>
    public int MaxPriority
    {
        get
        {
            return 0;
        }
    }

    #endregion
}
