using Assets.Scripts.Gameplay;

/// <summary>
/// Every method looks the cell up through the board singleton, so the position must resolve to a
/// cell on the current board.
/// </summary>
public class CellsDrawer

{
	/// <summary>
	/// Льда1.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceIce1(Position position)
	{
		// This face setter calls the cell's back setter for the same layer.
		SingleScript<Board>.Instance.GetCell(position).SetBackIce1();
	}

	/// <summary>
	/// Льда2.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceIce2(Position position)
	{
		// This face setter also calls the cell's back setter.
		SingleScript<Board>.Instance.GetCell(position).SetBackIce2();
	}

	/// <summary>
	/// WhiteChocolate 2.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackWhiteChocolate2(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackWhiteChocolate2();
	}

	/// <summary>
	/// WhiteChocolate 1.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackWhiteChocolate1(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackWhiteChocolate1();
	}

	/// <summary>
	/// Темный шоколад.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackBlackChocolate(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackBlackChocolate();
	}

	/// <summary>
	/// Камень4
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceRock4(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetFaceRock4();
	}

	/// <summary>
	/// Камень3
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceRock3(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetFaceRock3();
	}

	/// <summary>
	/// Камень2
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceRock2(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetFaceRock2();
	}

	/// <summary>
	/// Камень1
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceRock1(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetFaceRock1();
	}

	/// <summary>
	/// Мед4
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackHoney4(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackHoney4();
	}

	/// <summary>
	/// Мед3
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackHoney3(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackHoney3();
	}

	/// <summary>
	/// Мед2
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackHoney2(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackHoney2();
	}

	/// <summary>
	/// Мед1
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetBackHoney1(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetBackHoney1();
	}

	/// <summary>
	/// клетка.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void SetFaceCage(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).SetFaceCage();
	}

    public void SetFaceSpreader(Position position)
    {
        // Calls the cell's view setter rather than a face setter.
        SingleScript<Board>.Instance.GetCell(position).SetViewSpreader();
    }
	/// <summary>
	/// Отрисовка закрытой поверхности.
	/// </summary>
	/// <param name="position">Позиция ячейки.</param>
	public void DrawBottom(Position position)
	{
		SingleScript<Board>.Instance.GetCell(position).DrawBottom();
	}
}
