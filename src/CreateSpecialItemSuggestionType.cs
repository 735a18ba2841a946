/*
 * Scores a move by whether its matched positions take the shape that creates the target special
 * item: 0 when they do, null otherwise. Straight runs of four give line items, five in a line give
 * Flash, and an L or T of five gives Bomb. Four or five positions that are not all in one line
 * give Butterfly. ColorBomb needs six or more positions, at least six exploded positions of one
 * item type. Each shape is tested on the positions alone, except ColorBomb, which also reads item
 * types from the board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class CreateSpecialItemSuggestionType : ISuggestionType
{
    private SpecialItemType targetSpecialItemType;

    public CreateSpecialItemSuggestionType(SpecialItemType targetSpecialItemType)
    {
        this.targetSpecialItemType = targetSpecialItemType;
    }

    #region Implementation of ISuggestionType

    public int? GetPriority(List<Position> movingPositions, List<Position> matchedPositions)
    {
        switch (targetSpecialItemType)
        {
            case SpecialItemType.HorizontalLine:
            case SpecialItemType.VerticalLine:
                // HorizontalLine and VerticalLine share this test, so either target accepts a run
                // of four in either direction.
                if (matchedPositions.Count == 4)
                {
                    // The first two positions set the axis: if they share a column, all four must
                    // share it; otherwise all four must share the first position's row.
                    var horizontalLine = matchedPositions[0].Col == matchedPositions[1].Col;
                    int value = horizontalLine ? matchedPositions[0].Col : matchedPositions[0].Row;

                    if (matchedPositions.All(x => horizontalLine ? x.Col == value : x.Row == value))
                        return 0;
                }
                break;

            case SpecialItemType.Butterfly:
                // Any pair of positions that differ in both row and column means the match is not
                // one straight line; for example, a 2x2 square gives 0.
                if (matchedPositions.Count == 4 || matchedPositions.Count == 5)
                {
                    for (int ipos = 0; ipos < matchedPositions.Count - 1; ipos++)
                    {
                        for (int jpos = ipos + 1; jpos < matchedPositions.Count; jpos++)
                        {
                            if (matchedPositions[ipos].Row != matchedPositions[jpos].Row &&
                                matchedPositions[ipos].Col != matchedPositions[jpos].Col)
                                return 0;
                        }
                    }
                }
                break;

            case SpecialItemType.Bomb:
                if (matchedPositions.Count == 5)
                {
                    // Looks for a corner or crossing cell with three matched cells in its row and
                    // three in its column; for example, (0,0),(1,0),(2,0),(0,1),(0,2) has that
                    // count at (0,0).
                    for (int i = 0; i < matchedPositions.Count; i++)
                    {
                        var matchedPosition = matchedPositions[i];
                        var size = matchedPositions.Count(x => x.Row == matchedPosition.Row);
                        var size1 = matchedPositions.Count(x => x.Col == matchedPosition.Col);
                        if (size == 3 && size1 == 3)
                        {
                            return 0;
                        }
                    }
                }
                break;

            case SpecialItemType.ColorBomb:
                if (matchedPositions.Count >= 6)
                {
                    var exploded = MatchSuggestor.GetExplodedPositions(movingPositions, matchedPositions).ToList();
                    // The item type of the first exploded position is the reference; at least six
                    // exploded positions must share it.
                    var type = SingleScript<Board>.Instance.GetItemType(exploded.First());
                    if (exploded.Count(item => SingleScript<Board>.Instance.GetItemType(item) == type) >= 6)
                    {
                        return 0;
                    }
                }

                break;
            case SpecialItemType.Flash:
                // Same axis test as the line case, but for a straight run of five.
                if (matchedPositions.Count == 5) 
                {
                    var lineThroughCols = matchedPositions[0].Col == matchedPositions[1].Col;
                    int value = lineThroughCols ? matchedPositions[0].Col : matchedPositions[0].Row;

                    if (matchedPositions.All(x => lineThroughCols ? x.Col == value : x.Row == value))
                        return 0;
                }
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
