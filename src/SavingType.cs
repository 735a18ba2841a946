/// <summary>
/// Which saver keeps a value: Normal is stored, Session lives for the run.
/// </summary>
public enum SavingType
{
    Normal,
    Session
}
