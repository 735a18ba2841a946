/*
 * Describes a score popup for one match: where it sits, which positions and cell types took part,
 * the special types of the items involved, and the points awarded. Two labels are equal when their
 * centre and entry count match, so a HashSet or Dictionary treats them as one. The position-based
 * constructors read item types from the Board singleton, so that board must hold the current items
 * when they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
	public class ScoreLabel
	{
		public float Col;
		public float Row;
		public List<Position> ItemPositions;
		public List<CellType> CellTypes;
		public List<SpecialItemType> ItemTypes;
		public MatchType matchType;

		public string UniqueStr{ get; private set; }

		public int Score { get; private set; }

		public ItemType centerType = ItemType.None;

		public ScoreLabel(Position center, IList<Position> positions = null, IList<CellType> cellTypes = null, MatchType type = MatchType.SimpleMatch)
		{
			// The count in the key is the size of the caller's list before AddPosition removes
			// duplicates.
			InitLabel(center.Col, center.Row, positions != null ? positions.Count : 0, type);

			ItemPositions = new List<Position>();
			ItemTypes = new List<SpecialItemType>();
			CellTypes = new List<CellType>();

			if (positions != null)
				positions.ToList().ForEach(AddPosition);
			if (cellTypes != null)
				cellTypes.ToList().ForEach(AddCellType);
		}

		public ScoreLabel(float col, float row, IList<Position> positions, IList<CellType> cellTypes, MatchType type)
		{
			InitLabel(col, row, positions != null ? positions.Count : 0, type);

			ItemPositions = new List<Position>();
			ItemTypes = new List<SpecialItemType>();
			CellTypes = new List<CellType>();

			if (positions != null)
				positions.ToList().ForEach(AddPosition);
			if (cellTypes != null)
				cellTypes.ToList().ForEach(AddCellType);
		}

		public ScoreLabel(Position center, ItemType itemType, IList<SpecialItemType> types = null, IList<CellType> cellTypes = null, MatchType matchType = MatchType.SimpleMatch)
		{
			// Here the key counts the special types passed in, and ItemPositions stays empty.
			InitLabel(center.Col, center.Row, types != null ? types.Count : 0, matchType);

			ItemPositions = new List<Position>();
			ItemTypes = new List<SpecialItemType>();
			CellTypes = new List<CellType>();

			if (types != null)
				types.ToList().ForEach(AddItemType);
			if (cellTypes != null)
				cellTypes.ToList().ForEach(AddCellType);

			centerType = itemType;
		}

		void InitLabel(float col, float row, int count, MatchType type)
		{
			// The parts are joined with no separator: col 1, row 2 and count 3 give "123".
			UniqueStr = col.ToString() + row.ToString() + count.ToString();
			Col = col;
			Row = row;
			matchType = type;
		}

		private void AddPosition(Position position)
		{
			// Skips a position that is already listed, comparing by value through Position.Equals.
			if (ItemPositions.Contains(position))
				return;
			var item = SingleScript<Board>.Instance.GetItemByPosition(position);
			// A position with no item adds no type, so ItemTypes can be shorter than
			// ItemPositions, and the indexes of the two lists need not line up.
			if (item != null)
			{
				ItemTypes.Add(item.SpecialType);
			}
			ItemPositions.Add(position);
		}

		public void AddItemType(SpecialItemType type)
		{
			ItemTypes.Add(type);
		}

		public void AddCellType(CellType type)
		{
			CellTypes.Add(type);
		}

		public void SetScore(int score)
		{
			Score = score;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != this.GetType()) return false;
			// Equality uses only UniqueStr, and the hash is derived from it as well.
			if (UniqueStr != ((ScoreLabel)obj).UniqueStr)
				return false;
			return true;
		}

		public override int GetHashCode()
		{
			return UniqueStr != null ? UniqueStr.GetHashCode() : 0;
		}

		public enum MatchType
		{
			SimpleMatch,
			SpecialMatch,
			FeaturesMatch
		}
	}
}
