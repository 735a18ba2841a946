/// <summary>
/// Whether a game finished totally, only locally, or not at all.
/// </summary>
public enum CheckFinishGameResult
{
    FinishedTotally,
    FinishedLocally,
    NotFinished
}
