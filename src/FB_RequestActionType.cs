/// <summary>
/// Request actions Send, AskFor and Turn, with Undefined last at 3.
/// </summary>
public enum FB_RequestActionType
{
	Send,
	AskFor,
	Turn,
	Undefined
}
