/*
 * Spreader cell layer that sits on a bottom layer and draws through CellsDrawer.SetFaceSpreader.
 * Every blocking and effect query answers false, so it blocks no moves, matches or goals, reacts
 * to no activation and is not removed after explosions. It reports CellType.Spreader and prints as
 * "S".
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;

/// <summary>
/// Кладется на BottomStackableCell.
/// </summary>
public class SpreaderStackableCell : Assets.Scripts.Gameplay.Cells.IStackableCell
{
    /// <summary>
    /// На что можно положить.
    /// </summary>
    private static readonly IEnumerable<Type> canSitOn = new[]
	{
		typeof(Assets.Scripts.Gameplay.Cells.BottomStackableCell)
	};

    /// <summary>
    /// На кого можно положить.
    /// </summary>
    /// <returns>Массив типов.</returns>
    public IEnumerable<Type> CanSitOn()
    {
        // Returns the same static array on every call.
        return canSitOn;
    }
    /// <summary>
    /// Отрисовка.
    /// </summary>
    /// <param name="position">Позиция.</param>
    public void Draw(Assets.Scripts.Gameplay.Position position)
    {
        SingleScript<Board>.Instance.CellsDrawer.SetFaceSpreader(position);
    }

    #region IStackableCell

    public bool IsBlockingMoves()
	{
		return false;
	}
	
	public bool IsBlockingMatch()
	{
		return false;
	}
	
	/// <summary>
	/// No activation type affects this layer.
	/// </summary>
	public bool Affected(ActivateCellType action)
	{
		return false;
	}

	public bool RemoveAfterItemExplosion()
	{
		return false;
	}
	
	public bool IsBlockingGoals()
	{
		return false;
	}

    public CellType GetCellType()
    {
        return CellType.Spreader;
    }

    public override string ToString()
    {
        return "S";
    }
    /// <summary>
    /// Priority within the cell group; subclasses may override the default of 0.
    /// </summary>
    public virtual int GetPriorityInGroup()
    {
        return 0;
    }
    #endregion
}
