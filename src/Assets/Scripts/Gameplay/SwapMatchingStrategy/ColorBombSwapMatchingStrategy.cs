/*
 * Handles a color bomb swapped with a plain item or with one of several special items. ValidMatch
 * checks the pair in both cell orders and reports the two swapped positions. Match finds the color
 * bomb and passes it, together with the other item, to the board's color bomb effect.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class ColorBombSwapMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            // After a successful ValidMatch exactly one item is a color bomb, because ColorBomb
            // and Flash are not accepted partners. item1 is taken if it is the color bomb, and
            // otherwise item2 is.
            Item itemColorBomb = item1.SpecialType == SpecialItemType.ColorBomb ? item1 : item2;
            Item itemSecond = itemColorBomb == item1 ? item2 : item1;

            SingleScript<BoardPhysicsEffects>.I.ColorBomb(itemColorBomb, itemSecond);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            // The accepted partners are None, Bomb, VerticalLine, HorizontalLine, Butterfly,
            // Bottle and TimerBomb. A second color bomb or a flash item fails here. Those pairs
            // are accepted by ColorBombWithColorBombMatchingStrategy and
            // ColorBombWithUniversalBombMatchingStrategy.
            if (cell1.CurrentItem.SpecialType == SpecialItemType.ColorBomb &&
                (cell2.CurrentItem.SpecialType == SpecialItemType.None ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.Bomb ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.VerticalLine ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.HorizontalLine ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.Bottle ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.TimerBomb) ||
                cell2.CurrentItem.SpecialType == SpecialItemType.ColorBomb &&
                (cell1.CurrentItem.SpecialType == SpecialItemType.None ||
                 cell1.CurrentItem.SpecialType == SpecialItemType.Bomb ||
                 cell1.CurrentItem.SpecialType == SpecialItemType.Butterfly ||
                 cell1.CurrentItem.SpecialType == SpecialItemType.VerticalLine ||
                 cell1.CurrentItem.SpecialType == SpecialItemType.HorizontalLine ||
                 cell1.CurrentItem.SpecialType == SpecialItemType.Bottle ||
                 cell1.CurrentItem.SpecialType == SpecialItemType.TimerBomb))
            {
                matchedPositions = new List<Position> { cell1.Position, cell2.Position };
                return true;
            }

            matchedPositions = null;
            return false;
        }
    }
}
