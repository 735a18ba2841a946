/*
 * Plain holder of the board positions for honey bears.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Models
{
    public class HoneyBearInfo : IPositionInfo
    {
        public List<Position> Positions { get; set; }
    }
}
