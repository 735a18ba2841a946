/// <summary>
/// The two modes the level designer's files browser can be opened in.
/// </summary>
public enum LDFilesBrowserMode
{
    Load,
    Save
}
