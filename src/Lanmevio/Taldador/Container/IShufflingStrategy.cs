using System.Collections.Generic;

namespace Lanmevio.Taldador.Container
{
    using Position = Assets.Scripts.Gameplay.Position;

    /// <summary>
    /// How the shuffler lays out a board: the figures (moves) it may plant, which points may take
    /// one, and the order of colours it deals out.
    /// </summary>
    public interface IShufflingStrategy
    {
        FigurePattern[] FiguresCanBePut();
        bool CheckPoint(Position position, ShufflingTable table);
        Stack<ItemType> BuildColourStack(Dictionary<ItemType, int> colours, ItemType figureColour);
    }
}
