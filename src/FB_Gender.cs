/// <summary>
/// Gender codes numbered from 1, so 0, the default value, matches no member.
/// </summary>
public enum FB_Gender
{
    Male = 1,
    Female = 2
}
