/*
 * Describes a shape as stable cells, a from cell and a to cell. The constructor derives two arrays
 * once: AllPositions (stable, from, to) and OneColourPositions (stable, from). The mirror methods
 * return new patterns by applying one mapping to all of these cells and leave the original
 * untouched.
 */
using System.Linq;
using Assets.Scripts.Gameplay;

namespace Lanmevio.Taldador.Container
{
    public class FigurePattern
    {
        /// <summary>
        /// Stored by reference, not copied. Later changes to the caller's array show through
        /// GetStablePosition but not in the derived arrays built below.
        /// </summary>
        private readonly Position[] stablePositions;

        private Position fromPosition;
        private Position toPosition;

        private readonly Position[] allPositions;
        private readonly Position[] oneColourPositions;

        public FigurePattern(Position[] stablePositions, Position fromPosition, Position toPosition)
        {
            this.stablePositions = stablePositions;
            this.fromPosition = fromPosition;
            this.toPosition = toPosition;

            // With n stable cells, AllPositions has n + 2 entries (from at n, to at n + 1) and
            // OneColourPositions has n + 1 (from at n). For the three-cell linear shape that is 5
            // and 4.
            allPositions = new Position[stablePositions.Length + 2];
            oneColourPositions = new Position[stablePositions.Length + 1];

            for (var i = 0; i < stablePositions.Length; i++)
            {
                // Writes through the AllPositions property, which returns the field allocated just
                // above, so that allocation must come first.
                AllPositions[i] = stablePositions[i];
                oneColourPositions[i] = stablePositions[i];
            }

            oneColourPositions[stablePositions.Length] = fromPosition;
            AllPositions[stablePositions.Length] = fromPosition;
            AllPositions[stablePositions.Length + 1] = toPosition;
        }

        /// <summary>
        /// Builds new arrays and a new pattern, passing the old Col and then the negated Row to the
        /// Position constructor for the stable, from and to cells alike.
        /// </summary>
        public FigurePattern HorizontalMirror()
        {
            var newPos = new Position[stablePositions.Count()];
            for (var i = 0; i < stablePositions.Count(); ++i)
            {
                newPos[i] = new Position(stablePositions[i].Col, -stablePositions[i].Row);
            }

            var newFromPos = new Position(fromPosition.Col, -fromPosition.Row);
            var newToPos = new Position(toPosition.Col, -toPosition.Row);
            return new FigurePattern(newPos, newFromPos, newToPos);
        }

        /// <summary>
        /// Same as HorizontalMirror, but negates Col and keeps Row.
        /// </summary>
        public FigurePattern VerticalMirror()
        {
            var newPos = new Position[stablePositions.Count()];
            for (var i = 0; i < stablePositions.Count(); ++i)
            {
                newPos[i] = new Position(-stablePositions[i].Col, stablePositions[i].Row);
            }

            var newFromPos = new Position(-fromPosition.Col, fromPosition.Row);
            var newToPos = new Position(-toPosition.Col, toPosition.Row);
            return new FigurePattern(newPos, newFromPos, newToPos);
        }

        /// <summary>
        /// Passes Row then Col with no sign change, the reverse of the argument order the other two
        /// mirrors use.
        /// </summary>
        public FigurePattern DiagonalMirror()
        {
            var newPos = new Position[stablePositions.Count()];
            for (var i = 0; i < stablePositions.Count(); ++i)
            {
                newPos[i] = new Position(stablePositions[i].Row, stablePositions[i].Col);
            }

            var newFromPos = new Position(fromPosition.Row, fromPosition.Col);
            var newToPos = new Position(toPosition.Row, toPosition.Col);
            return new FigurePattern(newPos, newFromPos, newToPos);
        }

        public Position FromPosition
        {
            get { return fromPosition; }
        }

        public Position ToPosition
        {
            get { return toPosition; }
        }

        /// <summary>
        /// These getters return the internal arrays themselves, so writing to one changes this
        /// pattern and every list holding it, such as the forbidden lists built from
        /// OneColourPositions.
        /// </summary>
        public Position[] AllPositions
        {
            get { return allPositions; }
        }

        public Position[] OneColourPositions
        {
            get { return oneColourPositions; }
        }

        public Position GetStablePosition(int ind)
        {
            return stablePositions[ind];
        }

        /// <summary>
        /// Indexes AllPositions, so Get(n) is the from cell and Get(n + 1) is the to cell, while
        /// GetSize returns n + 2.
        /// </summary>
        public Position Get(int ind)
        {
            return AllPositions[ind];
        }

        public int GetSize()
        {
            return AllPositions.Length;
        }
    }
}
