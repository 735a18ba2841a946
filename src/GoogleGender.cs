/// <summary>
/// Gender codes with Unknown at 0, the default value.
/// </summary>
public enum GoogleGender
{
    Unknown = 0,
    Male = 1,
    Female = 2
}
