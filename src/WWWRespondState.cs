/// <summary>
/// How a WWW request ended.
/// </summary>
public enum WWWRespondState
{
    Completed,
    Failed,
    TimeOuted
}
