using Assets.Scripts.Gameplay;

/// <summary>
/// A generator placed on the board: the cell it fills and the place just outside it where new
/// items start their fall.
/// </summary>
public class GeneratorInfo : BaseGeneratorInfo
{
    public Position GeneratePosition { get; set; }
    public Position StartPositionForItems { get; set; }
}
