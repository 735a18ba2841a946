/*
 * Collects everything one board action changed into a single LocalImpact: respawned items,
 * matched, special, ricochet and bonus-ricochet positions, score labels and positions queued for
 * review. The constructor creates every list empty, and each Add method appends only when no equal
 * element is already present, so no list holds duplicates by Equals. Score labels can be built
 * from raw positions, dropping items flagged IsSecondTime, and the several-centers overload
 * converts positions to global coordinates before averaging them. Build returns the instance the
 * builder keeps filling, so later Add calls still change a map that was already returned.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

namespace Assets.Scripts.Gameplay {
	public class LocalImpact : ImpactMap {
		/// <summary>
		/// Positions added through AddToReview, each held at most once.
		/// </summary>
		public IList<Position> ToReview;
	}
	public class LocalImpactBuilder {
		/// <summary>
		/// The one map this builder fills; it is created in the constructor and returned as is by
		/// Build.
		/// </summary>
		readonly LocalImpact impactMap;

		public LocalImpactBuilder() {
			impactMap = new LocalImpact() {
				RespawnedItems = new List<ItemInfoState>(),
				MatchedItems = new List<Position>(),
				SpecialItems = new List<Position>(),
				RicochetItems = new List<Position>(),
				BonusRicochetItems = new List<Position>(),
				ScoreLabels = new List<ScoreLabel>(),
				ToReview = new List<Position>()
			};
		}

		public void AddRespawnedItem(ItemInfoState item) {
			// Contains compares with Equals and scans the whole list, so each add costs time
			// proportional to the list's length.
			if (impactMap.RespawnedItems.Contains(item)) {
				return;
			}
			impactMap.RespawnedItems.Add(item);
		}

		public void AddRespawnedItems(IEnumerable<ItemInfoState> positions) {
			foreach (ItemInfoState position in positions) {
				AddRespawnedItem(position);
			}
		}

		public void AddMatchedItem(Position item) {
			if (impactMap.MatchedItems.Contains(item)) {
				return;
			}
			impactMap.MatchedItems.Add(item);
		}

		public void AddMatchedItems(IList<Position> positions) {
			foreach (Position position in positions) {
				AddMatchedItem(position);
			}
		}

		public void AddSpecialItem(Position item) {
			if (isInSpecialItems(item)) {
				return;
			}
			impactMap.SpecialItems.Add(item);
		}

        /// <summary>
        /// Also used by AddSpecialItem as its duplicate check, so both agree on what counts as
        /// present.
        /// </summary>
        public bool isInSpecialItems(Position item)
        {
            return impactMap.SpecialItems.Contains(item);
        }

		public void AddSpecialItems(IList<Position> positions) {
			foreach (Position position in positions) {
				AddSpecialItem(position);
			}
		}

		public void AddToReview(IList<Position> positions) {
			foreach (Position position in positions) {
				AddToReview(position);
			}
		}

		public void AddToReview(Position position) {
			if (impactMap.ToReview.Contains(position)) {
				return;
			}
			impactMap.ToReview.Add(position);
		}
        
		public void AddRicochetItem(Position item) {
			if (impactMap.RicochetItems.Contains(item)) {
				return;
			}
			impactMap.RicochetItems.Add(item);
		}

		public void AddRicochetItems(IEnumerable<Position> positions) {
			foreach (Position position in positions) {
				AddRicochetItem(position);
			}
		}

		public void AddBonusRicochetItem(Position item) {
			if (impactMap.BonusRicochetItems.Contains(item)) {
				return;
			}
			impactMap.BonusRicochetItems.Add(item);
		}

		public void AddBonusRicochetItems(List<Position> positions) {
			foreach (Position position in positions) {
				AddBonusRicochetItem(position);
			}
		}


		
		public void AddScoreLabels(IList<ScoreLabel> scoreLabels) {
			foreach (ScoreLabel scoreLabel in scoreLabels) {
				AddScoreLabel(scoreLabel);
			}
		}

		/// <summary>
		/// Keeps only positions whose cell exists, holds an item and that item is not IsSecondTime.
		/// The center and positions are passed on unconverted, unlike the overload taking several
		/// centers.
		/// </summary>
		public void AddScoreLabel(Position center, IList<Position> positions, IList<CellType> cellTypes, ScoreLabel.MatchType matchType, GameBoardAbstraction gameBoard) {
			AddScoreLabel(
				new ScoreLabel(
					center,
					positions.ToList().Where(e => gameBoard.GetCellNew(e) != null && gameBoard.GetCellNew(e).CurrentItem != null && !gameBoard.GetCellNew(e).CurrentItem.IsSecondTime).ToList(),
					cellTypes,
					matchType
				)
			);
		}
		
		public void AddScoreLabel(IList<Position> centers, IList<Position> positions, IList<CellType> cellTypes, ScoreLabel.MatchType matchType, GameBoardAbstraction gameBoard) {
			// A single null center drops the whole label and adds nothing.
			if (centers.Any(e => e == null)) {
				return;
			}
			// GetCellNew's result is read directly here, so every position must map to a cell;
			// only positions with an item not flagged IsSecondTime are kept.
			List<Position> afterRemoveSecondTimeItems = positions
				.ToList()
				.Where(e => gameBoard.GetCellNew(e).CurrentItem != null && !gameBoard.GetCellNew(e).CurrentItem.IsSecondTime)
				.ToList()
			;
			// The label center is the mean of the global centers: centers at columns 2 and 4, both
			// on row 5, give a label at (3, 5).
			AddScoreLabel(
				GetCenterCol(gameBoard.PositionsToGlobal(centers.ToList())),
				GetCenterRow(gameBoard.PositionsToGlobal(centers.ToList())),
				gameBoard.PositionsToGlobal(afterRemoveSecondTimeItems),
				cellTypes,
				matchType
			);
		}
		
		

		public void AddScoreLabel(float col, float row, IList<Position> positions, IList<CellType> cellTypes, ScoreLabel.MatchType matchType) {
			AddScoreLabel(new ScoreLabel(col, row, positions, cellTypes, matchType));
		}
		/// <summary>
		/// Duplicate detection relies on ScoreLabel's Equals; an equal label already stored means
		/// the new one is ignored.
		/// </summary>
		public void AddScoreLabel(ScoreLabel scoreLabel) {
			if (impactMap.ScoreLabels.Contains(scoreLabel)) {
				return;
			}
			impactMap.ScoreLabels.Add(scoreLabel);
		}
		
 
		/// <summary>
		/// Averages the columns; an empty list returns -1 instead of dividing by zero.
		/// </summary>
		float GetCenterCol(IList<Position> positions) {
			float avgX = 0;
			foreach (Position position in positions) {
				avgX += position.Col;
			}
			if (positions.Count == 0) {
				return -1;
			}
			return avgX / positions.Count;
		}
		/// <summary>
		/// Same averaging over rows, with -1 for an empty list.
		/// </summary>
		float GetCenterRow(IList<Position> positions) {
			float avgY = 0;
			foreach (Position position in positions) {
				avgY += position.Row;
			}
			if (positions.Count == 0) {
				return -1;
			}
			return avgY / positions.Count;
		}

		/// <summary>
		/// Returns the live map rather than a copy.
		/// </summary>
		public LocalImpact Build() {
			return impactMap;
		}
	}
}
