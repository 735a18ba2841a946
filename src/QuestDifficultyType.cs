/// <summary>
/// Four difficulty type values with default numbering, from a1 as 0 to c1 as 3.
/// </summary>
public enum QuestDifficultyType
{
    a1,
    a2,
    b1,
    c1
}
