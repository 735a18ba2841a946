/*
 * Plain data for bottles: start and target counts, a min/max percent pair and the positions they
 * occupy.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Models
{
    public class BottleInfo : IPositionInfo
    {
        public int StartCount { get; set; }
        public int TargetCount { get; set; }
        public float MinPercent { get; set; }
        public float MaxPercent { get; set; }
        public List<Position> Positions { get; set; }
    }
}
