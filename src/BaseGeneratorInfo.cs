/// <summary>
/// What the level designer sets on a generator: its kind, whether it starts enabled, and for the
/// special kinds the bonus chance and the special items it makes.
/// </summary>
public class BaseGeneratorInfo
{
    public GeneratorType GeneratorType { get; set; }
    public bool GeneratorEnabled { get; set; }
    public int GenerateBonusChancePercents { get; set; }
    public SpecialItemType[] SpecialItemTypes { get; set; }
}
