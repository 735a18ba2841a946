using Assets.Scripts.Gameplay;

/// <summary>
/// One item a generator made: the item and where it starts before falling into its cell.
/// </summary>
public class GenerateItemInfo
{
    public ItemInfoState ItemInfoState { get; set; }
    public Position StartPosition { get; set; }
}
