using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;

/// <summary>
/// A board cell's stack of layers, bottom first and top last; a hit goes to the top layer.
/// </summary>
public interface IActionableCell
{
    void Init(Position position);
    List<IStackableCell> GetOrderedCells();
    void Add(IStackableCell cell);
    void Remove(IStackableCell cell, Position position);
    bool IsBlockingMoves();
    bool IsBlockingGoals();
    bool IsMatchable();
}
