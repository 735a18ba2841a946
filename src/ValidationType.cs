/// <summary>
/// Kinds of level validation result; no kind is named in code.
/// </summary>
public enum ValidationType
{
}
