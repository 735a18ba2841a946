using System.Collections.Generic;

namespace Assets.Scripts.Gameplay.Models
{
    /// <summary>
    /// Goal data that lists the board cells it concerns.
    /// </summary>
    public interface IPositionInfo
    {
        List<Position> Positions { get; }
    }
}
