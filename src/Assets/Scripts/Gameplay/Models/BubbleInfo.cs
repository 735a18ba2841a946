/*
 * Plain data for bubbles: their positions, bottle start count, bottle percent range, bottle
 * positions, string positions and an integer camera follower type.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Models
{
    public class BubbleInfo : IPositionInfo
    {
        public int BottlesStartCount { get; set; }
        public float BottlesMinPercent { get; set; }
        public float BottlesMaxPercent { get; set; }
        public int CameraFollowerType { get; set; }
        public List<Position> Positions { get; set; }
        public List<Position> BottlePositions { get; set; }
        public List<Position> Strings { get; set; }
    }
}
