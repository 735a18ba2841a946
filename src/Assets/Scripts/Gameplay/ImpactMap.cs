/*
 * Plain data holder for one impact's matched, special and ricochet positions, score labels and
 * respawned items.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay
{
	public class ImpactMap
	{
		public List<Position> MatchedItems;
		public List<Position> SpecialItems;
		public List<Position> RicochetItems;
		public List<Position> BonusRicochetItems;
		public List<ScoreLabel> ScoreLabels;
		public List<ItemInfoState> RespawnedItems { get; set; }
	}
}
