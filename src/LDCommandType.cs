/// <summary>
/// Level designer command kinds; no kind is named in code.
/// </summary>
public enum LDCommandType
{
}
