/*
 * Finds match-three combinations by marking positions in a 9 by 9 boolean mask in local
 * coordinates and passing it to the game's matching strategies. GetEffects groups matchable, idle
 * cells by colour, optionally narrows each colour to groups touching target positions, and gathers
 * every effect. GetMatchedItemsNearPosition returns the first strategy match for one cell's
 * explode group, in global coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.MatchingEffect;
using Assets.Scripts.Gameplay.MatchingStrategy;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
	public static class GroupsExtractor
	{
		public const int MAXLOCALCOLS = 9;
		public const int MAXLOCALROWS = 9;

		public static IEnumerable<IMatchingEffect> GetEffects(GameBoardAbstraction board, List<Position> targetPositions)
		{
			IList<IMatchingStrategy> strategies = MatchThreeGame.GetMatchingStrategies();
			var types = new[]
			{
				ItemType.Blue,
				ItemType.Green,
				ItemType.Red,
				ItemType.Yellow,
				ItemType.Orange,
				ItemType.Pink,
				ItemType.Sea
			};
			var itemsByColours = DivideBoardByColours(board, types);
			return types.SelectMany(type => FastExtractEffects(type, itemsByColours[type], strategies, board,
				targetPositions));
		}

		public static List<Position> GetMatchedItemsNearPosition(Cell cell)
		{
			IList<IMatchingStrategy> strategies = MatchThreeGame.GetMatchingStrategies();
			return ActiveStraregy(GetGroup(cell), strategies);
		}

		static List<Position> ActiveStraregy(List<Position> group, IList<IMatchingStrategy> strategies)
		{
			// A group of zero or one position returns null before any strategy is asked.
			if (group.Count < 2) return null;
			var bitMask = new bool[MAXLOCALCOLS, MAXLOCALROWS];

			foreach (var position in group)
			{
				bitMask[position.Col, position.Row] = true;
			}
			// Strategies are tried in list order. The first match whose first position is not a
			// Bubble or Rubber special wins, and later strategies are skipped.
			for (int i = 0; i < strategies.Count; i++)
			{
				var strategy = strategies[i];
				IList<Position> positions = strategy.Find(bitMask);
				if (positions == null) continue;
				SpecialItemType specialType = SingleScript<Board>.Instance.GetSpecialItemType(positions[0]);
				if (specialType == SpecialItemType.Bubble || specialType == SpecialItemType.Rubber) continue;

				return SingleScript<Board>.Instance.PositionsToGlobal(positions);
			}
			return null;
		}

		private static List<Position> GetGroup(Cell cell)
		{
			return SingleScript<Board>.Instance.PositionsToLocal(SingleScript<Board>.Instance.GetGroupForExplode(cell.Position, cell.CurrentItem.Type));
		}

		private static Dictionary<ItemType, List<Position>> DivideBoardByColours(GameBoardAbstraction board, IEnumerable<ItemType> types)
		{
			// Only cells whose items are not in a second-time, bombing or activating state count
			// toward colour groups.
			var cells = SingleScript<Board>.I.Selector.GetMatchableCells().Where(cell =>
				cell != null &&
				!cell.CurrentItem.IsSecondTime &&
				 !cell.CurrentItem.IsBombing &&
			     !cell.CurrentItem.IsActivating);
			var items = new Dictionary<ItemType, List<Position>>();
			foreach (var type in types)
			{
				items.Add(type, new List<Position>());
			}
			foreach (var cell in cells)
			{
				items[cell.CurrentItem.Type].Add(SingleScript<Board>.Instance.PositionToLocal(cell.Position));
			}
			return items;
		}

		private static List<IMatchingEffect> FastExtractEffects(ItemType itemType, List<Position> positions, IList<IMatchingStrategy> strategies, GameBoardAbstraction board, List<Position> targetPositions)
		{
			var effects = new List<IMatchingEffect>();
			// Removing in place with i-- re-checks the element shifted into slot i. The caller's
			// per-colour list is changed too.
			for (int i = 0; i < positions.Count; i++)
			{
				if (board.GetCellNew(positions[i], false) != null) continue;
				positions.RemoveAt(i);
				i--;
			}
			var effectBitMask = new bool[MAXLOCALCOLS, MAXLOCALROWS];
			if (targetPositions == null)
			{
				for (int i = 0; i < positions.Count; i++)
				{
					effectBitMask[positions[i].Col, positions[i].Row] = true;
				}
			}
			else if (!FillMask(effectBitMask, positions, targetPositions)) return effects;

			foreach (var strategy in strategies)
			{
				// Each strategy is asked repeatedly until it returns null, so it may yield several
				// effects before the next strategy runs.
				while (true)
				{
					var effect = strategy.GetEffect(effectBitMask, itemType, SingleScript<Board>.Instance.SwappedItems);
					if (effect == null) break;
					effects.Add(effect);
				}
			}

			return effects;
		}

		private static bool FillMask(bool[,] bitMask, List<Position> itemsPositions, List<Position> targetPositions)
		{
			var excludePositions = new List<Position>();
			for (int i = 0; i < itemsPositions.Count; i++)
			{
				if (targetPositions.Contains(itemsPositions[i]))
				{
					excludePositions.Add(itemsPositions[i]);
				}
			}
			if (excludePositions.Count == 0)
			{
				return false;
			}
			// The list grows as it is walked, spreading to unmarked orthogonal neighbours. Target
			// (2,3) with items (2,3),(2,4),(3,4),(5,5) marks the first three and leaves (5,5)
			// clear.
			for (int i = 0; i < excludePositions.Count; i++)
			{
				var curPos = excludePositions[i];
				bitMask[curPos.Col, curPos.Row] = true;
				excludePositions.AddRange(itemsPositions.Where(x => !bitMask[x.Col, x.Row] && IsNeighbour(x, curPos)));
			}
			return true;
		}

		private static bool IsNeighbour(Position firstPosition, Position secondPosition)
		{
			var deltaX = Mathf.Abs(firstPosition.Col - secondPosition.Col);
			if (deltaX > 1) return false;
			var deltaY = Mathf.Abs(firstPosition.Row - secondPosition.Row);
			if (deltaY > 1) return false;
			// Only orthogonal adjacency counts: (1,1) and (2,2) differ by 1 in both axes and
			// return false.
			return deltaY == 0 || deltaX == 0; 
		}
	}
}
