/*
 * An integer grid coordinate with value equality, so it can serve as a dictionary key and in
 * Contains checks; it also provides arithmetic and one-step moves. Row grows upward: Up adds 1 to
 * Row and Down subtracts 1.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
	public class Position
	{
		public int Col;
		public int Row;

		public Position() {}

		public Position(int col, int row)
		{
			Col = col;
			Row = row;
		}

		public bool Equals(Position other)
		{
			if (other == null)
				return false;

			return Col == other.Col && Row == other.Row;
		}

		/// <summary>
		/// The check is square and inclusive on both axes: center (3,3) with range 1 accepts
		/// columns and rows 2 through 4, diagonals included.
		/// </summary>
		public static bool InRange(Position position, Position center, int range)
		{
			if (position.Col <= (center.Col + range)
				&& position.Col >= (center.Col - range)
				&& position.Row <= (center.Row + range)
				&& position.Row >= (center.Row - range))
				return true;

			return false;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// An exact type match is required, so an instance of a derived type never equals a
			// plain Position.
			if (obj.GetType() != this.GetType()) return false;
			return Equals((Position) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The hash must agree with Equals, which compares Col and Row; for (1, 2) it is
				// 397 ^ 2 = 399.
				return (Col * 397) ^ Row;
			}
		}

		public override string ToString()
		{
			return string.Format("({0}, {1})", Col, Row);
		}

		public Position Copy()
		{
			return new Position (Col, Row);
		}

		public Position IdentityMove(ExtendedDirection movingDirection)
		{
			int colChange = 0;
			int rowChange = 0;
			// The two switches handle each axis separately, so a diagonal such as LeftUp gives
			// (-1, +1), and any value not listed leaves that axis at 0.
			switch (movingDirection)
			{
			case ExtendedDirection.LeftUp:
			case ExtendedDirection.LeftDown:
			case ExtendedDirection.Left:
				colChange = -1;
				break;
			case ExtendedDirection.RightUp:
			case ExtendedDirection.RightDown:
			case ExtendedDirection.Right:
				colChange = 1;
				break;
			}
			switch (movingDirection)
			{
			case ExtendedDirection.LeftUp:
			case ExtendedDirection.RightUp:
			case ExtendedDirection.Up:
				rowChange++;
				break;
			case ExtendedDirection.LeftDown:
			case ExtendedDirection.RightDown:
			case ExtendedDirection.Down:
				rowChange--;
				break;
			}
			return this + new Position (colChange, rowChange);
		}

		public Position IdentityMove(Direction direction)
		{
			return IdentityMove(direction.ToExtendedDirection());
		}

		public Position IdentityMove (Direction? direction)
		{
			// A null direction means staying in place and returns a new copy, not this instance.
			if (!direction.HasValue)
				return Copy ();

			return IdentityMove (direction.Value);
		}

		public ExtendedDirection GetDirectionToPosition(Position toPosition)
		{
			var horizontalDirection = HorizontalDirection.None;
			var verticalDirection = VerticalDirection.None;
			// A positive row delta means the target is lower, which gives Down; a positive column
			// delta means the target is to the left. Equal coordinates leave that axis as None.
			int delta = Row - toPosition.Row;
			if (delta != 0)
				verticalDirection = delta > 0 ? VerticalDirection.Down : VerticalDirection.Up;
			delta = Col - toPosition.Col;
			if (delta != 0)
				horizontalDirection = delta > 0 ? HorizontalDirection.Left : HorizontalDirection.Right;
			return CustomExtensions.CombineDirections(ExtendedDirection.Down, horizontalDirection, verticalDirection);
		}

		public static Position operator -(Position first, Position second)
		{
			return new Position(first.Col - second.Col, first.Row - second.Row);
		}

		public static Position operator +(Position first, Position second)
		{
			return new Position(first.Col + second.Col, first.Row + second.Row);
		}
	}
}
