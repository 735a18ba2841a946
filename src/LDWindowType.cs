/// <summary>
/// Level designer window kinds, one for each window the designer has; the scene sets it on each window.
/// </summary>
public enum LDWindowType
{
    NewLevel,
    FilesBrowser
}
