/*
 * Deals special types from a queue refilled from a shuffle of the configured list. Each refill
 * happens only after the previous queue is fully used, so types come out in rounds rather than as
 * independent picks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
	public class SpecialItemsRandomGenerator : SpecialItemsGenerator
	{
		/// <summary>
		/// Types still to be dealt in the current round; it stays null until Init first calls the
		/// reload.
		/// </summary>
		private Queue<SpecialItemType> generatingSpecialTypesLast;

		public void InitSpecialRandomGenerator(Position generatingPoint, int generateBonusChancePercents, SpecialItemType[] generatingSpecialItemsTypes, bool enabled, Position startPositionForGeneratingItems)
		{
			InitSpecialGenerator(generatingPoint, generateBonusChancePercents, enabled, startPositionForGeneratingItems, generatingSpecialItemsTypes);

			ReloadGeneratingSpecialTypesLast();
		}

		protected override SpecialItemType GenerateRandomSpecialItemType()
		{
			if(generatingSpecialTypes.Count == 0)
			{
				return SpecialItemType.None;
			}

			// The refill happens lazily on the call that finds the queue empty, so the last type
			// of one round and the first of the next can be the same.
			if(generatingSpecialTypesLast.Count == 0)
			{
				ReloadGeneratingSpecialTypesLast();
			}

			return generatingSpecialTypesLast.Dequeue();
		}

		private void ReloadGeneratingSpecialTypesLast()
		{
			generatingSpecialTypesLast = new Queue<SpecialItemType>(generatingSpecialTypes.Shuffle());
		}
	}
}
