/// <summary>
/// Item colours. The colours are numbered 0..6 and None is last: code picks a colour with
/// (ItemType)Random.Range(0, values - 1).
/// </summary>
public enum ItemType
{
    Red,
    Blue,
    Green,
    Yellow,
    Pink,
    Orange,
    Sea,
    None
}
