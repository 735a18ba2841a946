/*
 * Extension helpers for the game's direction enums, the text codes for special items, generators
 * and item colours, and small JSON, string and list utilities. The direction helpers call one
 * another: the two-direction CombineDirections sums vectors and turns the sum back into an
 * ExtendedDirection through ToExtendedDirection(Vector3), which uses the horizontal/vertical
 * CombineDirections. Each abbreviation pair is meant to be a pair of inverse lookups. Some unknown
 * codes log an error and return a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;
using LitJson;

public static class CustomExtensions
{
	/// <summary>
	/// Null input, and any value not listed, give null.
	/// </summary>
	public static Direction? Invert(this Direction? obj)
	{
		if (obj != null)
		{
			switch (obj.Value)
			{
			case Direction.Left : return Direction.Right;
			case Direction.Right: return Direction.Left;
			case Direction.Up: return Direction.Down;
			case Direction.Down: return Direction.Up;
			}
		}
		return null;
	}

	public static ExtendedDirection? Invert(this ExtendedDirection? obj)
	{
		// Unlike the Direction overload, null maps to LeftUp, not to null.
		if (obj == null) return ExtendedDirection.LeftUp;
		return obj.Value.Invert();
	}

	public static ExtendedDirection Invert(this ExtendedDirection obj)
	{
		switch (obj)
		{
		case ExtendedDirection.LeftUp: return ExtendedDirection.RightDown;
		case ExtendedDirection.RightUp: return ExtendedDirection.LeftDown;
		case ExtendedDirection.LeftDown: return ExtendedDirection.RightUp;
		case ExtendedDirection.RightDown: return ExtendedDirection.LeftUp;
		case ExtendedDirection.Left: return ExtendedDirection.Right;
		case ExtendedDirection.Right: return ExtendedDirection.Left;
		case ExtendedDirection.Up: return ExtendedDirection.Down;
		case ExtendedDirection.Down: return ExtendedDirection.Up;
		}
		return ExtendedDirection.LeftUp;
	}

	public static ExtendedDirection? ToExtendedDirection(this Direction? obj)
	{
		if (obj != null)
		{
			switch (obj.Value)
			{
			case Direction.Left : return ExtendedDirection.Left;
			case Direction.Right: return ExtendedDirection.Right;
			case Direction.Up: return ExtendedDirection.Up;
			case Direction.Down: return ExtendedDirection.Down;
			}
		}
		return null;
	}

	/// <summary>
	/// The receiver value is not read; only the two arguments choose the result. None plus None
	/// falls through to Up.
	/// </summary>
	public static ExtendedDirection CombineDirections(this ExtendedDirection eD, HorizontalDirection horizontalDirection, VerticalDirection verticalDirection)
	{
		if (verticalDirection == VerticalDirection.None)
			switch (horizontalDirection)
		{
			case HorizontalDirection.Left: return ExtendedDirection.Left;
			case HorizontalDirection.Right: return ExtendedDirection.Right;
		}
		switch (horizontalDirection)
		{
			case HorizontalDirection.Left: switch (verticalDirection)
			{
				case VerticalDirection.Up: return ExtendedDirection.LeftUp;
				case VerticalDirection.Down: return ExtendedDirection.LeftDown;
			}
			break;
			case HorizontalDirection.Right: switch (verticalDirection)
			{
				case VerticalDirection.Up: return ExtendedDirection.RightUp;
				case VerticalDirection.Down: return ExtendedDirection.RightDown;
			}
			break;
			case HorizontalDirection.None: switch (verticalDirection)
			{
				case VerticalDirection.Up: return ExtendedDirection.Up;
				case VerticalDirection.Down: return ExtendedDirection.Down;
			}
			break;
		}
		return ExtendedDirection.Up;
	}

	public static ExtendedDirection? CombineDirections(this ExtendedDirection eD, Direction direction1, Direction direction2)
	{
		// Two equal directions give that direction. Opposite directions sum to the zero vector and
		// give null. Any other pair is resolved from the signs of the summed vector.
		if (direction1 == direction2) return direction1.ToExtendedDirection();
		var _vectorDirection1 = direction1.ToVector3();
		var _vectorDirection2 = direction2.ToVector3();
		var sumVector = _vectorDirection1 + _vectorDirection2;
		if (sumVector.Equals(Vector3.zero)) return null;
		return sumVector.ToExtendedDirection();
	}

	/// <summary>
	/// Only the signs of x and y count, and z is ignored. For example, (0.5, -2, 0) gives Right and
	/// Down, which is RightDown. Exactly 0 counts as no direction.
	/// </summary>
	public static ExtendedDirection ToExtendedDirection(this Vector3 dir)
	{
		HorizontalDirection newHorizontalDirection;
		if (dir.x.Equals(0f)) newHorizontalDirection = HorizontalDirection.None;
		else if (dir.x < 0f) newHorizontalDirection = HorizontalDirection.Left;
		else newHorizontalDirection = HorizontalDirection.Right;

		VerticalDirection newVerticalDirection;
		if (dir.y.Equals(0f)) newVerticalDirection = VerticalDirection.None;
		else if (dir.y < 0f) newVerticalDirection = VerticalDirection.Down;
		else newVerticalDirection = VerticalDirection.Up;
		
		return ExtendedDirection.Down.CombineDirections(newHorizontalDirection, newVerticalDirection);
	}

	public static ExtendedDirection ToExtendedDirection(this Direction dir)
	{
		switch (dir)
		{
		case Direction.Left: return ExtendedDirection.Left;
		case Direction.Right: return ExtendedDirection.Right;
		case Direction.Up: return ExtendedDirection.Up;
		case Direction.Down: return ExtendedDirection.Down;
		}
		return ExtendedDirection.Down;
	}

	/// <summary>
	/// Diagonals collapse to their vertical part, so RightUp becomes Up.
	/// </summary>
	public static Direction ToDirection(this ExtendedDirection dir)
	{
		switch (dir)
		{
		case ExtendedDirection.LeftUp: return Direction.Up;
		case ExtendedDirection.RightUp: return Direction.Up;
		case ExtendedDirection.LeftDown: return Direction.Down;
		case ExtendedDirection.RightDown: return Direction.Down;
		case ExtendedDirection.Left: return Direction.Left;
		case ExtendedDirection.Right: return Direction.Right;
		case ExtendedDirection.Up: return Direction.Up;
		case ExtendedDirection.Down: return Direction.Down;
		}
		return Direction.Down;
	}

	/// <summary>
	/// Unit grid offsets with y increasing upwards. An unknown value logs an error and returns a
	/// default Position.
	/// </summary>
	public static Position ToIdentityPosition(this Direction dir)
	{
		switch (dir)
		{
		case Direction.Left: return new Position(-1, 0);
		case Direction.Right: return new Position(1, 0);
		case Direction.Up: return new Position(0, 1);
		case Direction.Down: return new Position(0, -1);
		}
		Debug.LogError("Unexpected dir : " + dir);
		return new Position();
	}

	public static PathwayPortalType Invert(this PathwayPortalType type)
	{
		switch (type)
		{
			case PathwayPortalType.In: return PathwayPortalType.Out;
			case PathwayPortalType.Out: return PathwayPortalType.In;
		}
		return PathwayPortalType.In;
	}

	/// <summary>
	/// Appends each element of addingData whose compareKey value, compared as a string, is not
	/// among the keys that were in source before the call. Elements that repeat each other within
	/// addingData are all appended.
	/// </summary>
	public static void AddData(this JsonData source, JsonData addingData, string compareKey)
	{
		if (source == null || addingData == null) return;
		var compareKeys = new string[source.Count];
		for (int sourceIndex = 0; sourceIndex < source.Count; ++sourceIndex)
			compareKeys[sourceIndex] = source[sourceIndex][compareKey].ToString();

		for (int addingDataIndex = 0; addingDataIndex < addingData.Count; ++addingDataIndex)
		{
			var current = addingData[addingDataIndex];
			if (!compareKeys.Contains(current[compareKey].ToString())) source.Add(current);
		}
	}

	public static int ToInt(this string text, int defaultValue = 0)
	{
		var result = defaultValue;
		// TryParse writes 0 on failure, so the default is returned explicitly rather than read
		// from result.
		if (int.TryParse(text, out result)) return result;
		return defaultValue;
	}

	public static bool IsSpecial(this GeneratorType generatorType)
	{
		return generatorType != GeneratorType.Default;
	}

	public static string ToShortString(this PathwayPortalType type)
	{
		switch (type)
		{
		case PathwayPortalType.In: return "PI";
		case PathwayPortalType.Out: return "PO";
		default: return string.Empty;
		}
	}
	
	/// <summary>
	/// Single-character codes. Bottle and None have none and give an empty string.
	/// </summary>
	public static string GetAbbreviation(this SpecialItemType specialItemType)
	{
		switch (specialItemType)
		{
		case SpecialItemType.VerticalLine:
			return "^";
		case SpecialItemType.HorizontalLine:
			return ">";
		case SpecialItemType.Butterfly:
			return "?";
		case SpecialItemType.Bomb:
			return "#";
		case SpecialItemType.ColorBomb:
			return "&";
		case SpecialItemType.Flash:
			return "*";
		case SpecialItemType.Rubber:
			return "@";
		case SpecialItemType.TimerBomb:
			return "%";
		}
		return string.Empty;
	}

	/// <summary>
	/// Despite the nullable return type, every path returns a value. '\0' and unknown chars give
	/// None, and unknown chars also log an error.
	/// </summary>
	public static SpecialItemType? FromAbbreviationToSpecialItemType(this char s)
	{
		switch (s)
		{
		case '^':
			return SpecialItemType.VerticalLine;
		case '>':
			return SpecialItemType.HorizontalLine;
		case '*':
			return SpecialItemType.Flash;
		case '#':
			return SpecialItemType.Bomb;
		case '&':
			return SpecialItemType.ColorBomb;
		case '?':
			return SpecialItemType.Butterfly;
		case '@':
			return SpecialItemType.Rubber;
		case '%':
			return SpecialItemType.TimerBomb;
		case '\0':
			return SpecialItemType.None;
		}
		Debug.LogError("Cant parse " + s + " to specialItemType");
		return SpecialItemType.None;
	}

	public static string GetGeneratorAbbreviation(this SpecialItemType specialItemType)
	{
		switch (specialItemType)
		{
		case SpecialItemType.VerticalLine:
			return "VL";
		case SpecialItemType.HorizontalLine:
			return "HL";
		case SpecialItemType.Butterfly:
			return "BF";
		case SpecialItemType.Bomb:
			return "BB";
		case SpecialItemType.ColorBomb:
			return "CB";
		case SpecialItemType.Flash:
			return "FH";
		case SpecialItemType.Bottle:
			return "BO";
		case SpecialItemType.None:
			return "NN";
		case SpecialItemType.Rubber:
			return "RB";
		case SpecialItemType.TimerBomb:
			return "TB";
		}
		Debug.LogError("No generator abbreviation for special item type : " + specialItemType);
		return string.Empty;
	}

	/// <summary>
	/// The match is exact and case-sensitive, and str must not be null because Equals is called on
	/// it.
	/// </summary>
	public static SpecialItemType FromGeneratorAbbreviationToSpecialItemType(this string str)
	{
		if (str.Equals("BF")) return SpecialItemType.Butterfly;
		if (str.Equals("VL")) return SpecialItemType.VerticalLine;
		if (str.Equals("HL")) return SpecialItemType.HorizontalLine;
		if (str.Equals("BB")) return SpecialItemType.Bomb;
		if (str.Equals("FH")) return SpecialItemType.Flash;
		if (str.Equals("CB")) return SpecialItemType.ColorBomb;
		if (str.Equals("BO")) return SpecialItemType.Bottle;
		if (str.Equals("RB")) return SpecialItemType.Rubber;
		if (str.Equals("NN")) return SpecialItemType.None;
		if (str.Equals("TB")) return SpecialItemType.TimerBomb;
		Debug.LogError("Unexpected special item type code : " + str);
		return SpecialItemType.None;
	}

	/// <summary>
	/// '?' gives ItemType.None, while '\0' gives null. Any other unknown char also gives null and
	/// logs an error.
	/// </summary>
	public static ItemType? FromAbbreviationToItemType(this char s)
	{
		switch (s)
		{
		case 'R': return ItemType.Red;
		case 'B': return ItemType.Blue;
		case 'G': return ItemType.Green;
		case 'Y': return ItemType.Yellow;
		case 'P': return ItemType.Pink;
		case 'O': return ItemType.Orange;
		case 'S': return ItemType.Sea;
		case '?': return ItemType.None;
		case '\0': return null;
		}
		Debug.LogError("cant parse " + s + " to item type");
		return null;
	}

	public static T PopElement<T>(this List<T> list, bool isRandom)
	{
		// The int overload of Random.Range excludes the maximum, so the index lies in [0, Count).
		// An empty list throws.
		var index = isRandom ? UnityEngine.Random.Range(0, list.Count) : 0;
		var element = list[index];
		list.RemoveAt(index);
		return element;
	}

	public static bool IsNull<T, TU>(this KeyValuePair<T, TU> pair)
	{
		// A real pair whose key and value both equal their defaults also counts as null.
		return pair.Equals(default(KeyValuePair<T, TU>));
	}
}
