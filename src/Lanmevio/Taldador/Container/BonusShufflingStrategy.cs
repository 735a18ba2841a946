/*
 * Holds a fixed set of move shapes for each bonus kind. Each set is built once in the static
 * constructor from one or two base shapes and their mirrored copies, made with FigurePattern's
 * mirror methods, and every shape is also gathered into AllBonusFigures. An instance carries only
 * a SpecialItemType, and FiguresCanBePut maps it to the matching static array. Instances and
 * callers share these sets, because the arrays themselves are handed back rather than copies.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;

namespace Lanmevio.Taldador.Container
{
    internal class BonusShufflingStrategy : BaseShufflingStrategy
    {
        /// <summary>
        /// Set once at construction; it alone decides which static set FiguresCanBePut returns.
        /// </summary>
        private readonly SpecialItemType bonusType;

        public BonusShufflingStrategy(SpecialItemType bonusType)
        {
            this.bonusType = bonusType;
        }

        /// <summary>
        /// readonly only stops these fields from being reassigned, and the array elements are still
        /// writable. Any change to an element is seen by every instance and by AllBonusFigures,
        /// which holds the same FigurePattern objects.
        /// </summary>
        public static readonly FigurePattern[] ColorBombFigures;
        public static readonly FigurePattern[] LinearBombFigures;
        public static readonly FigurePattern[] SquareBombFigures;
        public static readonly FigurePattern[] ButterflyFigures;
        public static readonly FigurePattern[] UniversalBombFigures;
        public static readonly List<FigurePattern> AllBonusFigures;

        /// <summary>
        /// The five arrays must be filled before the AddRange calls, which copy their elements in
        /// this order: colour bomb (4), linear (8), square (12), butterfly (8), universal (4). That
        /// makes 36 patterns in all.
        /// </summary>
        static BonusShufflingStrategy()
        {
            ColorBombFigures = getColorBombFigures();
            LinearBombFigures = getLinearBombFigures();
            SquareBombFigures = getSquareBombFigures();
            ButterflyFigures = getButterflyFigures();
            UniversalBombFigures = getUniversalBombFigures();
            AllBonusFigures = new List<FigurePattern>();
            AllBonusFigures.AddRange(ColorBombFigures);
            AllBonusFigures.AddRange(LinearBombFigures);
            AllBonusFigures.AddRange(SquareBombFigures);
            AllBonusFigures.AddRange(ButterflyFigures);
            AllBonusFigures.AddRange(UniversalBombFigures);
        }

        private static FigurePattern[] getLinearBombFigures()
        {
            // Every base shape here uses from (-1, 0) and to (0, 0), and its stable cells plus the
            // from cell make up the OneColourPositions that FigurePattern exposes; this one has
            // three stable cells.
            var pattern = new FigurePattern(new[]
            {
                new Position(0, -1),
                new Position(0, 1),
                new Position(0, 2),
            }, new Position(-1, 0), new Position(0, 0));

            // Eight variants: index 0 is the base, 1 to 3 are mirrors of it, 4 is its diagonal
            // mirror and 5 to 7 are chained mirrors of 4. Each mirror call returns a new pattern,
            // so chaining never alters an earlier entry.
            var ans = new FigurePattern[8];
            ans[0] = pattern;

            ans[1] = ans[0].VerticalMirror();
            ans[2] = ans[1].HorizontalMirror();
            ans[3] = ans[0].HorizontalMirror();

            ans[4] = ans[0].DiagonalMirror();
            ans[5] = ans[4].VerticalMirror();
            ans[6] = ans[5].HorizontalMirror();
            ans[7] = ans[6].VerticalMirror();

            return ans;
        }

        private static FigurePattern[] getColorBombFigures()
        {
            // Six stable cells: four at offsets -2, -1, 1 and 2 in the second component, and two
            // at 1 and 2 in the first.
            var pattern = new FigurePattern(new[]
            {
                new Position(0, -2),
                new Position(0, -1),

                new Position(0, 1),
                new Position(0, 2),

                new Position(1, 0),
                new Position(2, 0),
            }, new Position(-1, 0), new Position(0, 0));

            // Only four variants are built: the base, its diagonal and vertical mirrors, and the
            // horizontal mirror of the diagonal one.
            var ans = new FigurePattern[4];
            ans[0] = pattern;

            ans[1] = ans[0].DiagonalMirror();
            ans[2] = ans[0].VerticalMirror();
            ans[3] = ans[1].HorizontalMirror();

            return ans;
        }

        private static FigurePattern[] getUniversalBombFigures()
        {
            // The colour bomb shape without the cells (1, 0) and (2, 0), expanded by the same
            // four-variant scheme below.
            var pattern = new FigurePattern(new[]
            {
                new Position(0, -2),
                new Position(0, -1),

                new Position(0, 1),
                new Position(0, 2),
            }, new Position(-1, 0), new Position(0, 0));

            var ans = new FigurePattern[4];
            ans[0] = pattern;

            ans[1] = ans[0].DiagonalMirror();
            ans[2] = ans[0].VerticalMirror();
            ans[3] = ans[1].HorizontalMirror();

            return ans;
        }

        private static FigurePattern[] getSquareBombFigures()
        {
            // Twelve slots: 0 to 7 hold the first base shape and seven mirrored copies, and 8 to
            // 11 hold a second base shape and three copies.
            var ans = new FigurePattern[12];

            var pattern = new FigurePattern(new[]
            {
                new Position(0, 2),

                new Position(0, 1),

                new Position(1, 0),
                new Position(2, 0),
            }, new Position(-1, 0), new Position(0, 0));

            ans[0] = pattern;
            ans[1] = ans[0].HorizontalMirror();
            ans[2] = ans[0].VerticalMirror();
            ans[3] = ans[1].VerticalMirror();

            ans[4] = ans[0].DiagonalMirror();
            ans[5] = ans[4].HorizontalMirror();
            ans[6] = ans[4].VerticalMirror();
            ans[7] = ans[5].VerticalMirror();

            // The second base shape has stable cells at -1 and 1 rather than at 1 and 2.
            // Reassigning pattern leaves ans[0] pointing at the first object.
            pattern = new FigurePattern(new[]
            {
                new Position(0, -1),
                new Position(0, 1),

                new Position(1, 0),
                new Position(2, 0),
            }, new Position(-1, 0), new Position(0, 0));

            ans[8] = pattern;

            ans[9] = ans[8].VerticalMirror();
            ans[10] = ans[8].DiagonalMirror();
            ans[11] = ans[10].HorizontalMirror();

            return ans;
        }

        private static FigurePattern[] getButterflyFigures()
        {
            // The three stable cells together with the to cell (0, 0) fill a two-by-two block,
            // expanded to eight variants by the same scheme as the first square shape.
            var pattern = new FigurePattern(new[]
            {
                new Position(1, 0),

                new Position(0, 1),
                new Position(1, 1),
            }, new Position(-1, 0), new Position(0, 0));

            var ans = new FigurePattern[8];
            ans[0] = pattern;

            ans[1] = ans[0].HorizontalMirror();
            ans[2] = ans[0].VerticalMirror();
            ans[3] = ans[1].VerticalMirror();

            ans[4] = ans[0].DiagonalMirror();
            ans[5] = ans[4].HorizontalMirror();
            ans[6] = ans[4].VerticalMirror();
            ans[7] = ans[5].VerticalMirror();

            return ans;
        }

        public override FigurePattern[] FiguresCanBePut()
        {
            // VerticalLine and HorizontalLine share the linear set. Any other type gets a new
            // empty array, never null.
            switch (bonusType)
            {
                case SpecialItemType.ColorBomb:
                    return ColorBombFigures;

                case SpecialItemType.VerticalLine:
                case SpecialItemType.HorizontalLine:
                    return LinearBombFigures;

                case SpecialItemType.Bomb:
                    return SquareBombFigures;

                case SpecialItemType.Butterfly:
                    return ButterflyFigures;

                case SpecialItemType.Flash:
                    return UniversalBombFigures;

                default:
                    return new FigurePattern[0];
            }
        }
    }
}
