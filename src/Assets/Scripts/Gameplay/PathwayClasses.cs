/*
 * Models the flow grid. PathwaysInfo owns a column-by-row array of PathwayPoint objects, with null
 * slots for excluded positions, and it pairs portals by number. A point starts uninitialised and
 * becomes usable through InitPathwayPoint, which both CreateDefaultPathwayPoint and
 * CreatePathwayPortal call. A portal point also gets a PathwayPortal that is linked to its partner
 * with the same number, and the two partners share their enabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay
{
	public class PathwayPoint
	{
		public PathwayPoint (Position position)
		{
			// Inited stays false, and IsInitiatingPoint and Direction keep their defaults until
			// Init is called.
			Inited = false;
			Position = position;
			Portal = null;
		}

		public Position Position { get; private set; }
		public bool IsInitiatingPoint { get; private set; }

		public PathwayPortal Portal { get; set; }

		public Direction? Direction { get; private set; }

		public bool Inited { get; private set; }

		public bool IsPortal { get { return Portal != null;} }

		public void Init (Position position, bool isInitiatingPoint, Direction? direction)
		{
			Inited = true;
			Position = position;
			IsInitiatingPoint = isInitiatingPoint;
			Direction = direction;
		}

		public void SetDirection (Direction direction)
		{
			Direction = direction;
		}
	}

	public class PathwayPortal
	{
		private bool enabled;
		private PathwayPortalType defaultType;

		public PathwayPortal (int number, PathwayPortalType type, Position position)
		{
			enabled = true;

			Number = number;
			Type = type;
			defaultType = type;
			Position = position;
		}

		public int Number { get; private set; }

		public PathwayPortalType Type { get; set; }

		public Position Position { get; private set; }

		public PathwayPortal OtherPathwayPortal { get; set; }

		public bool Enabled
		{ 
			get { return enabled; }
			set 
			{
				enabled = value;
				// This writes the partner's field directly rather than going through its setter,
				// so the two portals do not call each other back; OtherPathwayPortal must be set
				// before this setter is used.
				OtherPathwayPortal.enabled = value;
			}
		}

		public void Reset ()
		{
			// Only this portal is reset: the partner's enabled flag is left as it is, and Type
			// goes back to the constructor's value.
			enabled = true;
			Type = defaultType;
		}
	}

	public class PathwaysInfo
	{
		private int rowsCount;

		public PathwaysInfo (int rowsCount, int columnsCount, List<Position> noPathPointPositions = null)
		{
			PathwayPortals = new List<PathwayPortal> ();
			this.rowsCount = rowsCount;
			// The array is indexed [col, row], so a board with 5 columns and 3 rows gives
			// PathwayPoint[5, 3].
			PathwayPoints = new PathwayPoint[columnsCount, rowsCount];
			GeneratorInfos = new List<GeneratorInfo> ();

			for (int row = 0; row < rowsCount; row++)
				for (int col = 0; col < columnsCount; col++)
					if (noPathPointPositions == null || !noPathPointPositions.Any (x => x.Col.Equals (col) && x.Row.Equals (row)))
						PathwayPoints [col, row] = new PathwayPoint (new Position (col, row));
					else
						PathwayPoints [col, row] = null;
		}

		public PathwayPoint[,] PathwayPoints { get; set; }

		public List<GeneratorInfo> GeneratorInfos { get; set; }

		public List<PathwayPortal> PathwayPortals { get; set; }

		public void CreateDefaultPathwayPoint (int col, int row)
		{
			// Only the top row (row == rowsCount - 1) becomes an initiating point, and every
			// default point flows Down.
			InitPathwayPoint (col, row, row == (rowsCount - 1), Direction.Down);
		}

		public PathwayPoint InitPathwayPoint (int col, int row, bool isInitiating, Direction? direction)
		{
			var pathwayPoint = PathwayPoints [col, row];

			// Excluded positions hold null and are returned as null without anything being
			// initialised.
			if (pathwayPoint != null)
				pathwayPoint.Init (new Position (col, row), isInitiating, direction);

			return pathwayPoint;
		}

		public void CreatePathwayPortal (int col, int row, bool isInitiating, Direction? direction, 
			PathwayPortalType type, int portalNumber)
		{
			var PathwayPortal = InitPathwayPoint (col , row, isInitiating, direction);

			var newPathwayPortal = new PathwayPortal (portalNumber, type, new Position (col, row));

			// The point at col, row must exist: for an excluded position the returned point is
			// null, and this assignment throws.
			PathwayPortal.Portal = newPathwayPortal;
			var otherPathwayPortal = PathwayPortals.FirstOrDefault (x => x.Number.Equals (portalNumber));

			// Only the first portal with a given number is added to PathwayPortals. The second is
			// linked to it in both directions and is never added, so later lookups by that number
			// find the first portal.
			if (otherPathwayPortal == null)
			{
				PathwayPortals.Add (newPathwayPortal);
			} else
			{
				otherPathwayPortal.OtherPathwayPortal = newPathwayPortal;
				newPathwayPortal.OtherPathwayPortal = otherPathwayPortal;

				var otherPathwayPortalType = type == PathwayPortalType.Entrance ? PathwayPortalType.Exit : PathwayPortalType.Entrance;
				// The two partners are expected to be one Entrance and one Exit. A mismatch is
				// only logged, and the link is kept.
				if (otherPathwayPortal.Type != otherPathwayPortalType)
					UnityEngine.Debug.LogError ("Unexpected portal type : " + otherPathwayPortal.Type);
			}
		}
	}
}
