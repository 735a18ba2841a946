/*
 * Declares a one-method contract that applies an effect to a cell for an item type.
 */
namespace MysteryBombActions
{
    public interface MysteryBombAction
    {
        void Apply(Cell cell, ItemType itemType);
    }
}
