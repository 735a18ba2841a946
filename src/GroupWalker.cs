using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;

/// <summary>
/// Steps through a set of positions: each step goes to a neighbour that is in the set, or gives null
/// when it is not. Up is the next row, Down the previous one.
/// </summary>
public static class GroupWalker
{
    public static Position Right(Position position, IList<Position> group)
    {
        return Step(new Position(position.Col + 1, position.Row), group);
    }

    public static Position Left(Position position, IList<Position> group)
    {
        return Step(new Position(position.Col - 1, position.Row), group);
    }

    public static Position Up(Position position, IList<Position> group)
    {
        return Step(new Position(position.Col, position.Row + 1), group);
    }

    public static Position Down(Position position, IList<Position> group)
    {
        return Step(new Position(position.Col, position.Row - 1), group);
    }

    /// <summary>
    /// The start and every position reached by the steps in order; empty as soon as the start or a
    /// step falls outside the group.
    /// </summary>
    public static List<Position> TakeN(Position start, IList<Position> group, Func<Position, IList<Position>, Position>[] steps)
    {
        var result = new List<Position>();
        if (!group.Contains(start))
        {
            return result;
        }
        result.Add(start);
        var current = start;
        foreach (var step in steps)
        {
            current = step(current, group);
            if (current == null)
            {
                return new List<Position>();
            }
            result.Add(current);
        }
        return result;
    }

    private static Position Step(Position next, IList<Position> group)
    {
        return group.Contains(next) ? next : null;
    }
}
