using System.Collections.Generic;
using Assets.Scripts.Gameplay.MatchingEffect;

namespace Assets.Scripts.Gameplay.MatchingStrategy
{
    /// <summary>
    /// A match shape looked for in a bit mask of one colour's items (local board positions).
    /// </summary>
    public interface IMatchingStrategy
    {
        IList<Position> Find(bool[,] bitMask);
        IMatchingEffect GetEffect(bool[,] bitMask, ItemType type, IList<Position> swappedItems);
    }
}
