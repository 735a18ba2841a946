/*
 * Handles a flash item swapped with a plain item or with one of several special items. ValidMatch
 * checks the pair in both cell orders and reports the two swapped positions. Match finds the flash
 * item and passes it, with the other item, to the board's universal bomb effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.SwapMatchingStrategy
{
    public class UniversalBombMatchingStrategy : ISwapMatchingStrategy
    {
        public void Match(Item item1, Item item2)
        {
            // After a successful ValidMatch exactly one item is a flash, because Flash and
            // ColorBomb are not accepted partners. item1 is taken if it is the flash, and
            // otherwise item2 is.
            Item itemUniversal = item1.SpecialType == SpecialItemType.Flash ? item1 : item2;
            Item itemSecond = itemUniversal == item1 ? item2 : item1;

            SingleScript<BoardPhysicsEffects>.I.UniversalBomb(itemUniversal, itemSecond);
        }

        public bool ValidMatch(Cell cell1, Cell cell2, out List<Position> matchedPositions)
        {
            // The accepted partners are None, Bomb, Butterfly, VerticalLine, HorizontalLine,
            // Bottle and TimerBomb. Two flash items, or a flash with a color bomb, fail here and
            // are accepted by UniversalBombWithUniversalBombMatchingStrategy and
            // ColorBombWithUniversalBombMatchingStrategy.
            if (cell1.CurrentItem.SpecialType == SpecialItemType.Flash && 
                (cell2.CurrentItem.SpecialType == SpecialItemType.None || 
                 cell2.CurrentItem.SpecialType == SpecialItemType.Bomb || 
                 cell2.CurrentItem.SpecialType == SpecialItemType.Butterfly || 
                 cell2.CurrentItem.SpecialType == SpecialItemType.VerticalLine || 
                 cell2.CurrentItem.SpecialType == SpecialItemType.HorizontalLine ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.Bottle ||
                 cell2.CurrentItem.SpecialType == SpecialItemType.TimerBomb) || 
                
                cell2.CurrentItem.SpecialType == SpecialItemType.Flash && 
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
