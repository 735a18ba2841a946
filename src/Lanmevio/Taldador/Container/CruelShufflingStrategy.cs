/*
 * Picks Tetramino patterns from UsualShufflingStrategy as the figures to place, and forbids the
 * standard match configurations plus the one-colour cells of each of those same patterns.
 * BuildColourStack puts the main colour between other colours wherever counts allow, then returns
 * the stack with its pop order reversed.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

namespace Lanmevio.Taldador.Container
{
    internal class CruelShufflingStrategy : BaseShufflingStrategy
    {
        public static CruelShufflingStrategy Instance = new CruelShufflingStrategy();

        /// <summary>
        /// ToList makes a new list, so the static constructor can append Tetramino cells without
        /// touching the base configurations.
        /// </summary>
        public static readonly List<Position[]> StandartMatchAndAllMoves =
            StandartMatchConfigurations.ToList();

        static CruelShufflingStrategy()
        {
            foreach (var figure in UsualShufflingStrategy.Tetramino)
            {
                StandartMatchAndAllMoves.Add(figure.OneColourPositions);
            }
        }

        public override FigurePattern[] FiguresCanBePut()
        {
            return UsualShufflingStrategy.Tetramino;
        }

        protected override List<Position[]> ForbiddenPatterns()
        {
            return StandartMatchAndAllMoves;
        }

        public override Stack<ItemType> BuildColourStack(Dictionary<ItemType, int> colourCounts, ItemType mainCol)
        {
            var maxColour =
                colourCounts.Keys.Max(colour => colourCounts[colour]);

            if (colourCounts[maxColour] - colourCounts[mainCol] >= 4)
            {
                mainCol = maxColour;
            }

            var colourMapCopy = new Dictionary<ItemType, int>(colourCounts);
            var colors = new Stack<ItemType>();
            var prev = ItemType.None;

            while (colourMapCopy.Keys.Count > 0)
            {
                if (colors.Any())
                {
                    prev = colors.Peek();
                }

                ItemType colour;
                // The main colour is taken whenever the last pushed colour differs and it is still
                // in the map. Otherwise the selector scores the previous colour as -1, below any
                // count of zero or more.
                if (prev != mainCol && colourMapCopy.ContainsKey(mainCol))
                {
                    colour = mainCol;
                }
                else
                {
                    colour =
                        colourMapCopy.Keys.Max(col => col == prev ? -1 : colourMapCopy[col]);
                }

                // A colour drawn at count zero is removed instead of pushed. Each pass either
                // decrements or removes an entry, so the loop ends.
                if (colourMapCopy[colour] != 0)
                {
                    colors.Push(colour);
                    colourMapCopy[colour]--;
                }
                else
                {
                    colourMapCopy.Remove(colour);
                }
            }

            // A stack enumerates top to bottom and the constructor pushes in that order, so pushes
            // A, B, C produce a stack that pops A first.
            return new Stack<ItemType>(colors.ToList());
        }
    }
}
