using System;
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Cells
{
    /// <summary>
    /// One layer of a board cell's stack (bottom, ice, item, rock, honey, chocolate, cage,
    /// spreader): what it may lie on, how it looks, and what it blocks or reacts to.
    /// </summary>
    public interface IStackableCell
    {
        IEnumerable<Type> CanSitOn();
        void Draw(Position position);
        bool IsBlockingMoves();
        bool IsBlockingMatch();
        bool Affected(ActivateCellType action);
        bool RemoveAfterItemExplosion();
        bool IsBlockingGoals();
        CellType GetCellType();
        int GetPriorityInGroup();
    }
}
