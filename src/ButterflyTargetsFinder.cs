using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;


public static partial class ButterflyTargetsFinder
{
	/// <summary>
	/// Caps the walk from one bubble so a cycle in the next-cell links cannot loop forever.
	/// </summary>
	private const int MAX_ITERATORS_FOR_SEARCHING_BLOCKER_BUBBLE_WAY = 100;
	private static Queue<Position> predefinedTargets = new Queue<Position>();

	/// <summary>
	/// Predefined targets belong to one board setup; they are cleared whenever the board reports it
	/// was initialised.
	/// </summary>
	static ButterflyTargetsFinder()
	{
		SingleScript<Board>.I.InitiedEvent += r => { ClearPredefinedTargets(); };
		ClearPredefinedTargets();
	}

	private static void ClearPredefinedTargets()
	{
		predefinedTargets.Clear();                                            // Очищает очередь предопределенных целей
	}

	public static void AddPredefinedTarget(Position position)
	{
		predefinedTargets.Enqueue(position);                                  // Добавляет одну предопределенную цель в очередь
	}

	/// <summary>
	/// Order of preference: queued predefined target, goal-specific target, goal blocker, move
	/// blocker, any item cell. Each step falls through when it finds nothing, so the result can
	/// still be null.
	/// </summary>
	public static Cell GetButterflyTarget(List<Cell> excluded, IMatchModificator[] matchModificators)
	{
// Алгоритм поиска цели для бабочки
		if (predefinedTargets.Count > 0)                                      // Если есть сконфигурированные цели в очереди
		{
			// A dequeued position that has no cell is dropped, not put back, and the search goes
			// on.
			var position = predefinedTargets.Dequeue();                       // Извлекает первую цель из очереди
			var cell = SingleScript<Board>.I.GetCell(position);               // Находит клетку, соответствующую этой позиции
			if (cell != null)                                                 // Если клетка найдена
				return cell;                                                  // Возвращает клетку
		}

		if (SingleScript<Board>.I.Goal is SpreadGoal)                         // Если цель - закраска (goal = SpreadGoal)
		{
			// Only when a Spreader modifier is present, so the butterfly spreads onto an unspread
			// cell.
			if (matchModificators.Any(mm =>                                   // Если хотя бы один модификатор совпадения имеет тип Spreader
				mm.GetMatchModificatorType == MatchModificatorType.Spreader))
			{
				var cell = GetRandomCellWithoutSpread(excluded);              // Выбирает случайную клетку без типа Spreader

				if (cell != null)                                        // Если клетка найдена
					return cell;                                         // Возвращает клетку
			}
		}

		if (SingleScript<Board>.I.Goal is IGoalWithBottles)                   // Если цель связана с бутылочками (goal = IGoalWithBottles)
		{
			var cell = GetRandomBottlePosition(excluded);                     // Выбирает случайную бутылочку
			if (cell != null)                                                 // Если бутылочка найдена
				return cell;                                                  // Возвращает клетку с бутылочкой
		}

		if (SingleScript<Board>.I.Goal is LiftBubblesGoal)                    // Если цель связана с пузырями (goal = LiftBubblesGoal)
		{
			var cell = GetCellBlockingBubblesWay(excluded);                   // Выбирает клетку, блокирующую путь движения пузыря
			if (cell != null)                                                 // Если клетка найдена
				return cell;                                                  // Возвращает клетку
		}

		var randomGoalCell = GetRandomBlockingGoalPosition(excluded);         // Выбирает случайную клетку, блокирующую цель
		if (randomGoalCell != null)                                           // Если клетка найдена
			return randomGoalCell;                                            // Возвращает клетку

		var randomMoveCell = GetRandomMovesBlockingPosition(excluded);        // Выбирает случайную клетку, блокирующую движение
		if (randomMoveCell != null)                                           // Если клетка найдена
			return randomMoveCell;                                            // Возвращает клетку

		var randomCell = GetRandomItemPosition(excluded);                     // Выбирает случайную клетку с предметом
		return randomCell;                                                    // Возвращает клетку
	}

	private static Cell GetRandomCellWithoutSpread(List<Cell> exculded = null)
	{
		return SingleScript<Board>.I.Game.field.GetLocalCells()               // Находит все локальные клетки,
			.Where(x => (exculded == null || !exculded.Contains(x)) &&        // которые не являются исключёнными 
			            !x.ContainsCellType(CellType.Spreader))               // и не имеют типа Spreader
			.RandomElement();                                                 // Возвращает случайную клетку из отфильтрованного списка
	}

	private static Cell GetCellBlockingBubblesWay(List<Cell> excluded = null) // Находит клетку, которая блокирует путь движения пузырей
	{
		// Shuffled first so bubbles in the same row are taken in random order; the sort by row
		// keeps that order within each row because OrderBy is stable.
		var bubblesCells = SingleScript<Board>.I.Game.gameBoard               // Получает все клетки на доске с пузырями
			.GetLocalBubblesCells()
			.ToList()
			.Shuffle()                                                        // перемешивает
			.OrderBy(x => x.Position.Row)                                     // сортирует по строке
			.ToList();

		// High-priority next cells are tried over all bubbles before any random low-priority path.
		var result = GetCellBlockingBubblesWay(bubblesCells, excluded,                    // Сначала ищет по следующей клетке
			cell => cell.NextHighPriorityCell);                               // с высоким приоритетом
		if (result == null)
			result = GetCellBlockingBubblesWay(bubblesCells, excluded,        // Затем ищет по случайной следующей клетке
				cell => cell.NextLowPriorityCells.RandomElement());           // с низким приоритетом

		return result;
	}

	private static Cell GetCellBlockingBubblesWay(List<Cell> bubblesCells, List<Cell> excluded,
		Func<Cell, Cell> getNextCellFunc)                                     // Код написан так, чтоб можно было найти клетку, 
	{                                                                         // используя любую стратегию поиска блокирующих клеток 
		return
			(from bubbleCell in bubblesCells                                  // Проходит по всем клеткам, содержащим пузыри
			select GetCellBlockingBubbleWay(bubbleCell, excluded,             // и для каждой ячейки с пузырями вызывает метод GetCellBlockingBubbleWay,
				getNextCellFunc))                                             // параметр getNextCellFunc задает способ выбора следующей клетки
				.FirstOrDefault(target => target != null);                    // Возвращает первую найденную клетку, блокирующую путь, или null, если такой клетки нет
	}

	/// <summary>
	/// Walks from the bubble along next cells and returns the first non-excluded cell that holds an
	/// item or blocks moves. Leaving the local board, or reaching the cap, gives null.
	/// </summary>
	private static Cell GetCellBlockingBubbleWay(Cell bubbleCell, List<Cell> excluded,
		Func<Cell, Cell> getNextCellFunc)
	{
		var cell = bubbleCell;
		var iterator = 0;
		do
		{
			iterator++;

			cell = getNextCellFunc(cell);                                     // Определяет место следующей клетки 
			if (cell == null || !SingleScript<Board>.I.CellIsLocal(cell))     // и проверяет, является ли она локальной на доске, если не локальная то выходит из цикла
				break;

			if (!cell.IsBlockingMoves && cell.CurrentItem == null)            // Пустая клетка без препятствия - идём дальше
				continue;

			if (cell.CurrentItem != null && ( cell.CurrentItem.IsDestroying ||          // Пропускает клетки, где элемент уничтожается или является пузырем,
				cell.CurrentItem.SpecialType == SpecialItemType.Bubble))      // чтобы при нескольких пузырях в столбике искать дальше
				continue;

			// An excluded blocker does not end the walk; the search keeps going past it.
			if (excluded == null || !excluded.Contains(cell))
				return cell;
		} while (iterator < MAX_ITERATORS_FOR_SEARCHING_BLOCKER_BUBBLE_WAY);

		return null;
	}
}
