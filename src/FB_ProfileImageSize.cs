/// <summary>
/// Profile image sizes with lowercase names: large, normal, small and square.
/// </summary>
public enum FB_ProfileImageSize
{
    large,
    normal,
    small,
    square
}
