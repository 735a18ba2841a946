/// <summary>
/// Level designer window kinds; no kind is named in code.
/// </summary>
public enum LDWindowType
{
}
