/*
 * Turns a set of matched positions into a LocalImpact. GetEffects builds a LocalImpactBuilder that
 * marks each position as matched and for review. It then collects the positions around them from
 * SurroundingItemsExtractor as ricochet items, and gathers cell types from both sets for one score
 * label. Any respawned items are passed on unchanged. The board is only read here, and the built
 * impact carries every result.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay.MatchingEffect
{
    public class SimpleDestroyMatchingEffect : IMatchingEffect
    {
        readonly IList<Position> affectedPostions;
        readonly IEnumerable<ItemInfoState> respawnedItems;

        /// <summary>
        /// With this constructor no items respawn, so the builder receives an empty list.
        /// </summary>
        public SimpleDestroyMatchingEffect(IList<Position> affectedPostions)
        {
            this.affectedPostions = affectedPostions;
            this.respawnedItems = new List<ItemInfoState>();
        }

        public SimpleDestroyMatchingEffect(IList<Position> affectedPostions, IEnumerable<ItemInfoState> respawnedItems)
        {
            this.affectedPostions = affectedPostions;
            this.respawnedItems = respawnedItems;
        }

        public LocalImpact GetEffects(GameBoardAbstraction gameBoard)
        {
            var localImpactBuilder = GetBuilder(gameBoard);
            return localImpactBuilder.Build();
        }

        private LocalImpactBuilder GetBuilder(GameBoardAbstraction gameBoard)
        {
            var localImpactBuilder = new LocalImpactBuilder();

            foreach (var itemPosition in affectedPostions)
            {
                localImpactBuilder.AddMatchedItem(itemPosition);
                localImpactBuilder.AddToReview(itemPosition);
            }

            var surroundingItems = SurroundingItemsExtractor.SurroundingEffects(affectedPostions);

            var allCells = new List<CellType>();
            // Affected and surrounding positions use different tests, so the flag picks
            // IsAffectedCellMatchable or IsRicochetCellMatchable. The types from both sets then
            // feed a single score label.
            allCells.AddRange(GetMatchableCells(gameBoard, affectedPostions, false));
            allCells.AddRange(GetMatchableCells(gameBoard, surroundingItems, true));
            
            localImpactBuilder.AddScoreLabel(affectedPostions, affectedPostions, allCells, ScoreLabel.MatchType.SimpleMatch, gameBoard);

            localImpactBuilder.AddRicochetItems(surroundingItems);

            localImpactBuilder.AddRespawnedItems(respawnedItems);

            return localImpactBuilder;
        }

        private List<CellType> GetMatchableCells(GameBoardAbstraction gameBoard, IEnumerable<Position> positions, bool isRicochet)
        {
            var allCells = new List<CellType>();
            foreach (var position in positions)
            {
                var cell = gameBoard.GetCellNew(position, true);

                if (cell == null)
                    continue;

                // Of the cells stacked at the position, the last one in OrderedCells that passes
                // the test is taken, so each position adds at most one type. A position with no
                // cell, or with no passing layer, adds nothing.
                var targetCell = isRicochet
                    ? cell.OrderedCells.LastOrDefault(cell1 => MatchThreeGame.IsRicochetCellMatchable(cell1.GetCellType()))
                    : cell.OrderedCells.LastOrDefault(cell1 => MatchThreeGame.IsAffectedCellMatchable(cell1.GetCellType()));

                if (targetCell != null)
                    allCells.Add(targetCell.GetCellType());
            }

            return allCells;
        }
    }
}
