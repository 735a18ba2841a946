/*
 * Plain data holder for a board position, an item type and two flags, for shuffling and for
 * moving.
 */
namespace Assets.Scripts.Gameplay
{
    public class WobblyItem
    {
        public Position Position { get; set; }
        public ItemType ItemType { get; set; }
        public bool CanBeChangedByShuffler { get; set; }
        public bool CanBeMoved { get; set; }
    }
}
