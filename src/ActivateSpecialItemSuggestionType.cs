/*
 * Scores a move by whether it sets off a particular special item: it returns 0 when any exploded
 * position holds the target type and null otherwise. Only the seven listed types can ever match,
 * so any other target type, such as Bottle, always yields null.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class ActivateSpecialItemSuggestionType : ISuggestionType
{
    private SpecialItemType targetSpecialItemType;

    public ActivateSpecialItemSuggestionType(SpecialItemType targetSpecialItemType)
    {
        this.targetSpecialItemType = targetSpecialItemType;
    }

    #region Implementation of ISuggestionType

    public int? GetPriority(List<Position> movingPositions, List<Position> matchedPositions)
    {
        // Computed before the switch, so this runs even for target types that can never match.
        var explodedPositions = MatchSuggestor.GetExplodedPositions(movingPositions, matchedPositions);

        switch (targetSpecialItemType)
        {
            case SpecialItemType.ColorBomb:
            case SpecialItemType.HorizontalLine:
            case SpecialItemType.VerticalLine:
            case SpecialItemType.Butterfly:
            case SpecialItemType.Bomb:
            case SpecialItemType.Flash:
            case SpecialItemType.TimerBomb:
                if (explodedPositions.Any(x => SingleScript<Board>.Instance.GetSpecialItemType(x) == targetSpecialItemType))
                    return 0;
                break;
        }

        return null;
    }

    public int MaxPriority
    {
        get
        {
            return 0;
        }
    }

    #endregion
}
