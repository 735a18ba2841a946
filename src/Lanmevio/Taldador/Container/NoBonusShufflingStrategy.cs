/*
 * Places Tetramino patterns while forbidding the standard match configurations plus the one-colour
 * cells of the eight butterfly and eight linear bonus figures, sixteen extra entries. Reading
 * those static arrays runs BonusShufflingStrategy's static constructor first, so they are already
 * filled. BuildColourStack draws colours in a seeded random order.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

namespace Lanmevio.Taldador.Container
{
    internal class NoBonusShufflingStrategy : BaseShufflingStrategy
    {
        public static NoBonusShufflingStrategy Instance = new NoBonusShufflingStrategy();

        public static readonly List<Position[]> StandartMatchAndBonusMoves =
            StandartMatchConfigurations.ToList();

        static NoBonusShufflingStrategy()
        {
            foreach (var figure in BonusShufflingStrategy.ButterflyFigures)
            {
                StandartMatchAndBonusMoves.Add(figure.OneColourPositions);
            }

            foreach (var figure in BonusShufflingStrategy.LinearBombFigures)
            {
                StandartMatchAndBonusMoves.Add(figure.OneColourPositions);
            }
        }

        public override FigurePattern[] FiguresCanBePut()
        {
            return UsualShufflingStrategy.Tetramino;
        }

        protected override List<Position[]> ForbiddenPatterns()
        {
            return StandartMatchAndBonusMoves;
        }

        public override Stack<ItemType> BuildColourStack(Dictionary<ItemType, int> colourCounts, ItemType mainCol)
        {
            var colourMapCopy = new Dictionary<ItemType, int>(colourCounts);
            var colorStack = new Stack<ItemType>();
            // A fixed seed makes the draw order repeat on every call for the same counts and key
            // order.
            var rand = new System.Random(13);

            while (colourMapCopy.Keys.Count > 0)
            {
                // Next() never returns a negative number, so the remainder is always a valid index
                // from 0 to Count - 1.
                var ind = rand.Next()%colourMapCopy.Keys.Count;
                var col = colourMapCopy.Keys.ElementAt(ind);

                // Colours are dropped once drawn at zero, so the number of pushes equals the sum
                // of the counts.
                if (colourMapCopy[col] != 0)
                {
                    colorStack.Push(col);
                    colourMapCopy[col]--;
                }
                else
                {
                    colourMapCopy.Remove(col);
                }
            }

            // Returned without reversal, so the last colour pushed pops first.
            return colorStack;
        }
    }
}
