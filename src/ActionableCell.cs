using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;

/// <summary>
/// The layer stack of one board cell. It blocks what any of its layers blocks, and is redrawn from
/// the bottom up whenever a layer goes.
/// </summary>
public class ActionableCell : IActionableCell
{
    private readonly List<IStackableCell> cells = new List<IStackableCell>();

    public void Init(Position position)
    {
        cells.ForEach(c => c.Draw(position));
    }

    public List<IStackableCell> GetOrderedCells()
    {
        return cells;
    }

    public void Add(IStackableCell cell)
    {
        cells.Add(cell);
    }

    public void Remove(IStackableCell cell, Position position)
    {
        cells.Remove(cell);
        Init(position);
    }

    public bool IsBlockingMoves()
    {
        return cells.Any(c => c.IsBlockingMoves());
    }

    public bool IsBlockingGoals()
    {
        return cells.Any(c => c.IsBlockingGoals());
    }

    public bool IsMatchable()
    {
        return !cells.Any(c => c.IsBlockingMatch());
    }
}
