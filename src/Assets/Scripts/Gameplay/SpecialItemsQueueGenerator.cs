/*
 * Hands out the configured special types in their given order once the base chance roll succeeds,
 * cycling back to the first after the last.
 */
namespace Assets.Scripts.Gameplay
{
	public class SpecialItemsQueueGenerator : SpecialItemsGenerator
	{
		private int curOrderIndex;

		public void InitSpecialQueueGenerator(Position generatingPoint, int generateBonusChancePercents, SpecialItemType[] generatingSpecialItemsOrder, bool enabled, Position startPositionForGeneratingItems)
		{
			InitSpecialGenerator(generatingPoint, generateBonusChancePercents, enabled, startPositionForGeneratingItems, generatingSpecialItemsOrder);

			curOrderIndex = 0;
		}

		protected override SpecialItemType GenerateRandomSpecialItemType()
		{
			if(generatingSpecialTypes.Count == 0)
			{
				return SpecialItemType.None;
			}

			var specialItemType = generatingSpecialTypes[curOrderIndex];

			curOrderIndex++;
			// Wrapping keeps the index in range: with 3 types the calls read slots 0, 1, 2, 0, and
			// so on.
			curOrderIndex %= generatingSpecialTypes.Count;
			
			return specialItemType;
		}
	}
}
