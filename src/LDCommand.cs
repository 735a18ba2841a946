using System;

/// <summary>
/// A selected level designer tool: what it does to one cell.
/// </summary>
public class LDCommand
{
    private readonly Action<LDCell> action;

    public LDCommand(LDCommandType type, Action<LDCell> action)
    {
        Type = type;
        this.action = action;
    }

    public LDCommandType Type { get; private set; }

    public void Execute(LDCell cell)
    {
        action(cell);
    }
}
