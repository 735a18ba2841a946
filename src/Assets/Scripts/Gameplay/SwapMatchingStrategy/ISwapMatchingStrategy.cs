using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    /// <summary>
    /// A rule for a swap of two items: whether it applies to the two cells (and which positions it
    /// matches), and what the swap then does.
    /// </summary>
    public interface ISwapMatchingStrategy
    {
        bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions);
        void Match(Item item1, Item item2);
    }
}
