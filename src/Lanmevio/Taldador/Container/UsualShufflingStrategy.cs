/*
 * Provides the usual shuffling strategy as one shared instance, created in the static constructor
 * together with its 16 move figures. Only the figure list is defined here; everything else comes
 * from BaseShufflingStrategy.
 */
using Assets.Scripts.Gameplay;

namespace Lanmevio.Taldador.Container
{
    internal class UsualShufflingStrategy : BaseShufflingStrategy
    {
        public static UsualShufflingStrategy Instance;
        public static readonly FigurePattern[] Tetramino;

        static UsualShufflingStrategy()
        {
            Instance = new UsualShufflingStrategy();
            Tetramino = new FigurePattern[16];
            // There are three base shapes, each given as two listed cells plus two single
            // positions: a straight line of four cells, an L of four cells and a T of four cells.
            // Mirror copies of them fill the other thirteen entries.
            Tetramino[0] = new FigurePattern(new[] {new Position(-2, 0), new Position(-1, 0)}, new Position(1, 0), new Position(0, 0));
            Tetramino[1] = Tetramino[0].VerticalMirror();
            Tetramino[2] = Tetramino[0].DiagonalMirror();
            Tetramino[3] = Tetramino[2].HorizontalMirror();
            Tetramino[4] = new FigurePattern(new[] {new Position(2, 0), new Position(1, 0)}, new Position(0, 1), new Position(0, 0));
            Tetramino[5] = Tetramino[4].VerticalMirror();
            Tetramino[6] = Tetramino[4].DiagonalMirror();
            Tetramino[7] = Tetramino[6].VerticalMirror();
            Tetramino[8] = Tetramino[6].HorizontalMirror();
            Tetramino[9] = Tetramino[4].HorizontalMirror();
            Tetramino[10] = Tetramino[9].VerticalMirror();
            Tetramino[11] = Tetramino[8].VerticalMirror();
            Tetramino[12] = new FigurePattern(new[] {new Position(-1, 0), new Position(1, 0)}, new Position(0, 1), new Position(0, 0));
            Tetramino[13] = Tetramino[12].DiagonalMirror();
            Tetramino[14] = Tetramino[13].VerticalMirror();
            Tetramino[15] = Tetramino[12].HorizontalMirror();
        }

        public override FigurePattern[] FiguresCanBePut()
        {
            return Tetramino;
        }
    }
}
