/*
 * Searches the local board for a swap that makes a match and describes it as a SuggestionInfo.
 * Each matchable local cell is paired with the cell one column over and the cell one row over;
 * CheckSuggestion rejects pairs outside the local field, blocked cells, empty cells and two plain
 * items of one type, then asks the swap matching strategies in order whether the swap is valid.
 * FindSuggestedMatch3Combination orders the candidates by a FindingSuggestionOption and can move a
 * preferred position to the front. It then either returns the first hit (Random) or keeps the
 * better of each pair by an ordered list of ISuggestionType priorities.
 * IsAnySuggestedMatch3CombinationExists stores the last cell that had a move in a static field and
 * tries that cell first on the next call.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay.SwapMatchingStrategy;
using UnityEngine;

namespace Assets.Scripts.Gameplay {
    /// <summary>
    /// Provides functionality to check combinations of three or more items of the same color.
    /// </summary>
    public static class MatchSuggestor
    {
        /// <summary>
        /// Shared between calls to IsAnySuggestedMatch3CombinationExists; null after a call that
        /// found no move.
        /// </summary>
        private static Position positionHadSuggestion;

        /// <summary>
        /// Finds a combination of at least three items of the same color for each possible move.
        /// </summary>
        /// <returns>Null if no combinations was found.</returns>
        public static SuggestionInfo FindSuggestedMatch3Combination(ISuggestionType suggestionType, FindingSuggestionOption option = FindingSuggestionOption.Random,
            Position preferPosition = null) {
            
            // The requested type goes first, so it decides whenever it rates either candidate; the
            // default types only settle cases it rates neither. Only a top priority from index 0
            // ends the scan early.
            ISuggestionType[] suggestionsTypeHierarchy = new ISuggestionType[1 + AnySuggestionType.Length];
            suggestionsTypeHierarchy[0] = suggestionType;
            for (int i = 0; i < AnySuggestionType.Length; i++)
                suggestionsTypeHierarchy[i + 1] = AnySuggestionType[i];
            
            return FindSuggestedMatch3Combination(suggestionsTypeHierarchy, option, preferPosition);
        }
            
        
        /// <summary>
        /// Default ranking order: bonus suggestions are compared before plain matches.
        /// </summary>
        public static readonly ISuggestionType[] AnySuggestionType = new ISuggestionType[]
        {
            new BonusMatchSuggestionType(),
            new MatchSuggestionType()
        };
            
        public static SuggestionInfo FindSuggestedMatch3Combination(ISuggestionType[] suggestionsTypeHierarchy = null,
                                                                    FindingSuggestionOption option = FindingSuggestionOption.Random,
                                                                    Position preferPosition = null, bool directFind = false)
        {
            if (suggestionsTypeHierarchy == null)
                suggestionsTypeHierarchy = AnySuggestionType;

            List<Position> matchable = Board.Instance.Selector.GetMatchableLocalCells();
            // The order set here decides which hit Random mode returns, and which candidates are
            // compared first otherwise.
            ApplyOption(option, ref matchable);
            ApplyPreferPosition(matchable, preferPosition);
            SuggestionInfo suggestedInfo = null;
            SuggestionInfo newInfo;
            bool isBest = false;

            // Each pair is tried only from its cell with the smaller Col or Row, so a pair is
            // checked only when that cell is in matchable.
            foreach (Position position in matchable)
            {
                newInfo = CheckSuggestion(position, new Position(position.Col + 1, position.Row));
                if (newInfo != null)
                {
                    // Random mode returns the first valid swap and skips all ranking.
                    if (option == FindingSuggestionOption.Random)
                        return newInfo;

                    if (suggestedInfo != null)
                    {
                        suggestedInfo = GetBestSuggestion(suggestedInfo, newInfo, suggestionsTypeHierarchy, out isBest);
                    }
                    else
                    {
                        suggestedInfo = newInfo;
                    }

                    // isBest is set only when GetBestSuggestion decided at index 0 with that
                    // type's MaxPriority, so the rest of the scan cannot do better.
                    if (isBest)
                        return suggestedInfo;
                }

                newInfo = CheckSuggestion(position, new Position(position.Col, position.Row + 1));
                if (newInfo != null)
                {
                    if (option == FindingSuggestionOption.Random)
                        return newInfo;

                    if (suggestedInfo != null)
                    {
                        suggestedInfo = GetBestSuggestion(suggestedInfo, newInfo, suggestionsTypeHierarchy, out isBest);
                    }
                    else
                    {
                        suggestedInfo = newInfo;
                    }

                    if (isBest)
                        return suggestedInfo;
                }
            }


            // With directFind, a result that no type in the hierarchy rates is dropped; without
            // it, the same result is still returned.
            if (directFind && suggestedInfo != null && suggestionsTypeHierarchy.All(x => !x.GetPriority(suggestedInfo.MovingPositions, suggestedInfo.MatchedPositions).HasValue)) {
				return null;
			}
			
			return suggestedInfo;
        }

        /// <summary>
        /// Walks the types in order; the first type that rates at least one candidate decides, the
        /// higher priority winning and a candidate it does not rate losing. Example: type 0 gives
        /// source 2 and new none, so source is returned. best is true only for a decision at index
        /// 0 whose winning priority equals MaxPriority.
        /// </summary>
        private static SuggestionInfo GetBestSuggestion(SuggestionInfo sourceInfo, SuggestionInfo newInfo, ISuggestionType[] suggestionsTypeHierarchy, out bool best)
        {
            for (int i = 0; i < suggestionsTypeHierarchy.Length; i++)
            {
                var suggestionType = suggestionsTypeHierarchy[i];
                int? priotirySource = suggestionType.GetPriority(sourceInfo.MovingPositions, sourceInfo.MatchedPositions);
                int? priorityNew = suggestionType.GetPriority(newInfo.MovingPositions, newInfo.MatchedPositions);
                if (!priorityNew.HasValue && !priotirySource.HasValue)
                    continue;

                if (!priorityNew.HasValue || (priotirySource.HasValue && priotirySource.Value > priorityNew.Value))
                {
                    // When priorityNew has no value, priotirySource must have one, since the case
                    // where neither is rated was skipped above.
                    best = (i == 0 && priotirySource.Value == suggestionType.MaxPriority);
                    return sourceInfo;
                }

                if (!priotirySource.HasValue || (priorityNew.HasValue && priorityNew.Value > priotirySource.Value))
                {
                    best = (i == 0 && priorityNew.Value == suggestionType.MaxPriority);
                    return newInfo;
                }

                // Equal priorities: both have values, and a coin flip with Unity's Random.value
                // picks the winner.
                best = (i == 0 && priorityNew.Value == suggestionType.MaxPriority);
                
                if (Random.value > 0.5f)
                {
                    return sourceInfo;
                }
                return newInfo;

            }
            // No type rated either candidate, so the current one is kept.
            best = false;
            return sourceInfo;
        }


        private static void ApplyOption(FindingSuggestionOption option, ref List<Position> matchable)
        {
            switch (option)
            {
                case FindingSuggestionOption.Leftest:
                    {
                        // Ascending column, so the leftmost cells are tried first.
                        matchable.Sort((x, y) => x.Col - y.Col);
                        break;
                    }
                case FindingSuggestionOption.Lowest:
                    {
                        matchable.Sort((x, y) => x.Row - y.Row);
                        break;
                    }
                case FindingSuggestionOption.Middlest:
                    {
                        // Sorts by distance from the midpoint of the lowest and highest rows.
                        // Example: rows 0 to 7 give avgRow 3 through integer division, so row 3
                        // comes first, then rows 2 and 4.
                        int avgRow = (matchable.Min(x => x.Row).Row + matchable.Max(x => x.Row).Row) / 2;
                        matchable.Sort((x, y) =>
                        {
                            int xRow = x.Row - avgRow;
                            if (xRow < 0)
                                xRow = -xRow;

                            int yRow = y.Row - avgRow;
                            if (yRow < 0)
                                yRow = -yRow;

                            return xRow - yRow;
                        });
                        break;
                    }
                case FindingSuggestionOption.Highest:
                    {
                        // Descending row, the reverse of Lowest.
                        matchable.Sort((x, y) => y.Row - x.Row);
                        break;
                    }
                case FindingSuggestionOption.Random:
                    {
                        // Random order, so repeated calls can suggest different moves.
                        matchable.Shuffle();
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Swaps the preferred position into index 0 if it appears later in the list. The loop
        /// starts at 1 because a match at index 0 needs no move, and nothing changes when the
        /// position is absent or null.
        /// </summary>
        private static void ApplyPreferPosition(List<Position> matchable, Position preferPosition)
        {
            if (preferPosition != null)
            {
                for (int i = 1; i < matchable.Count; i++)
                {
                    if (matchable[i].Equals(preferPosition))
                    {
                        matchable[i] = matchable[0];
                        matchable[0] = preferPosition;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether there are any combinations.
        /// </summary>
        /// <returns><c>true</c>, if any combination exists, <c>false</c> otherwise.</returns>
        public static bool IsAnySuggestedMatch3CombinationExists() {

			List<Position> matchable = Board.Instance.Selector.GetMatchableLocalCells();
            matchable.Shuffle();
            // Trying the last cell that had a move first often ends the scan at its first cell.
            if (matchable.Contains(positionHadSuggestion))
                ApplyPreferPosition(matchable, positionHadSuggestion);

		    foreach (var position in matchable)
		    {
		        if (CheckSuggestion(position, new Position(position.Col + 1, position.Row)) != null)
                {
		            positionHadSuggestion = position;
		            return true;
		        }

                if (CheckSuggestion(position, new Position(position.Col, position.Row + 1)) != null)
                {
		            positionHadSuggestion = position;
                    return true;
                }
            }
            // Cleared so the next call does not favour a cell that no longer has a move.
            positionHadSuggestion = null;
		    return false;
		}

        /// <summary>
        /// Both ends of the swap must lie in the local field.
        /// </summary>
        private static bool MatchIsLocal(Position from, Position to) {
			return Board.Instance.Game.field.IsInLocal(from) && Board.Instance.Game.field.IsInLocal(to);
		}

        private static SuggestionInfo CheckSuggestion(Position from, Position to)
        {
			
			if (!MatchIsLocal(from, to)) {
				return null;
			}

			Cell itemsPoolCell1 = Board.Instance.GetCell(from);
            Cell itemsPoolCell2 = Board.Instance.GetCell(to);

            if (itemsPoolCell1 != null 
                && !itemsPoolCell1.IsBlockingMoves 
                && itemsPoolCell1.CurrentItem != null 
                && itemsPoolCell2 != null 
                && !itemsPoolCell2.IsBlockingMoves 
                && itemsPoolCell2.CurrentItem != null)
            {
                Item item1 = itemsPoolCell1.CurrentItem;
                Item item2 = itemsPoolCell2.CurrentItem;
                // Swapping two plain items of the same type leaves the board unchanged, so it
                // cannot be suggested.
                if (item1.SpecialType == SpecialItemType.None && item2.SpecialType == SpecialItemType.None && item1.Type == item2.Type)
					return null;
                
                var swapStrategies = MatchThreeGame.GetSwapMatchingStrategies();

                // Strategies are tried in the order returned; the first valid one supplies the
                // matched positions.
                for (int i = 0; i < swapStrategies.Count; i++)
                {
                    var strategy = swapStrategies[i];
					List<Position> matchedItems;
					if (strategy.ValidMatch(itemsPoolCell1, itemsPoolCell2, out matchedItems)) {
                        // MovingPositions always holds exactly the two swapped cells, from first.
                        return new SuggestionInfo(new List<Position>() {from, to}, matchedItems);
					}
                }
			}
			
			return null;
		}

        /// <summary>
        /// With exactly two matched positions, both are yielded. Otherwise the result is the set of
        /// positions in one list but not the other: moved [A, B] and matched [B, C, D] yield C, D,
        /// then A.
        /// </summary>
        public static IEnumerable<Position> GetExplodedPositions(List<Position> movedPositions, List<Position> matchedPositions)
        {
            if (matchedPositions.Count == 2)
            {
                foreach (Position matched in matchedPositions)
                {
                    yield return matched;
                }
            }
            else
            {
                foreach (Position matched in matchedPositions)
                {
                    if (!movedPositions.Contains(matched))
                        yield return matched;
                }
                foreach (Position moved in movedPositions)
                {
                    if (!matchedPositions.Contains(moved))
                        yield return moved;
                }
            }
        }

    }
}
