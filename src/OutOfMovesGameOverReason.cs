using System;

/// <summary>
/// The level is lost because no move is left; the offer is five more moves.
/// </summary>
public class OutOfMovesGameOverReason : GameOverReason
{
    private readonly GoalInfo.GoalType goalType;

    public OutOfMovesGameOverReason(int losesCount, GoalInfo.GoalType goalType) : base(losesCount)
    {
        this.goalType = goalType;
    }

    public override BoosterType BribeBoosterType
    {
        get { return BoosterType.AddMovesBoost; }
    }

    public override string HeaderLocalizeKey
    {
        get { return "out_of_moves_screen.header"; }
    }

    public override string DescriptionLocalizeKey
    {
        get { return "out_of_moves_screen.description"; }
    }

    /// <summary>
    /// The icon of the goal left unfinished.
    /// </summary>
    public override string IconName
    {
        get { return goalType.ToString(); }
    }

    public override void VisualizeGameOvered(Action callback)
    {
        callback();
    }
}
