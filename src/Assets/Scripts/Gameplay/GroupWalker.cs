using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay
{
    /// <summary>
    /// Steps of a walk over a set of free cells: each step gives the neighbour in its direction, or
    /// null when that neighbour is not free.
    /// </summary>
    public static class GroupWalker
    {
        public static readonly Func<Position, IList<Position>, Position> Up = (p, free) => Step(p, free, Direction.Up);
        public static readonly Func<Position, IList<Position>, Position> Down = (p, free) => Step(p, free, Direction.Down);
        public static readonly Func<Position, IList<Position>, Position> Left = (p, free) => Step(p, free, Direction.Left);
        public static readonly Func<Position, IList<Position>, Position> Right = (p, free) => Step(p, free, Direction.Right);

        private static Position Step(Position position, IList<Position> free, Direction direction)
        {
            var next = position.IdentityMove(direction);
            return free.Contains(next) ? next : null;
        }

        /// <summary>
        /// The start and every cell the steps reach, or an empty list when the start or a step
        /// leaves the free cells.
        /// </summary>
        public static List<Position> TakeN(Position start, IList<Position> free, Func<Position, IList<Position>, Position>[] steps)
        {
            var taken = new List<Position>();
            var current = free.Contains(start) ? start : null;
            foreach (var step in steps)
            {
                if (current == null)
                    return new List<Position>();
                taken.Add(current);
                current = step(current, free);
            }
            if (current == null)
                return new List<Position>();
            taken.Add(current);
            return taken;
        }
    }
}
