using System.Collections.Generic;
using Assets.Scripts.Gameplay;

/// <summary>
/// One kind of move hint: how much a move (its moving and matched positions) is worth of this
/// kind, or null when it is not of this kind.
/// </summary>
public interface ISuggestionType
{
    int MaxPriority { get; }
    int? GetPriority(List<Position> movingPositions, List<Position> matchedPositions);
}
