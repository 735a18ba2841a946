/*
 * Turns a percent chance into a special-item decision. GetSpecialItemType rolls first and returns
 * None on a miss; otherwise it asks the subclass to pick a type. InitSpecialGenerator must run
 * first, because it stores the chance and appends the allowed types that subclasses draw from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
	public abstract class SpecialItemsGenerator : Generator
	{
		protected List<SpecialItemType> generatingSpecialTypes = new List<SpecialItemType>();

		public List<SpecialItemType> GeneratingSpecialTypes { get { return generatingSpecialTypes; } }

		private int generateBonusChancePercents;

		protected void InitSpecialGenerator(Position generatingPoint, int generateBonusChancePercents, bool enabled, Position startPositionForGeneratingItems, SpecialItemType[] generatingSpecialItemsOrder)
		{
			InitGenerator(generatingPoint, enabled, startPositionForGeneratingItems);

			this.generateBonusChancePercents = generateBonusChancePercents;

			foreach(var specialType in generatingSpecialItemsOrder)
			{
				generatingSpecialTypes.Add(specialType);
			}
		}

		private bool GenerateSpecial()
		{
			// Integer Random.Range excludes 100, so rolls run from 0 to 99: a chance of 30 hits 30
			// values, 0 never hits, and 100 or more always hits.
			return Random.Range(0, 100) < generateBonusChancePercents;
		}

		protected override SpecialItemType GetSpecialItemType()
		{
			if(!GenerateSpecial())
			{
				return SpecialItemType.None;
			}

			return GenerateRandomSpecialItemType();
		}

		protected abstract SpecialItemType GenerateRandomSpecialItemType();
	}
}
