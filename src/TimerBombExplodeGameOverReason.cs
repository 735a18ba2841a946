using System;

/// <summary>
/// The level is lost because a timer bomb has counted down; the offer is more ticks for every bomb.
/// </summary>
public class TimerBombExplodeGameOverReason : GameOverReason
{
    public TimerBombExplodeGameOverReason(int losesCount) : base(losesCount)
    {
    }

    public override BoosterType BribeBoosterType
    {
        get { return BoosterType.AddTimerBombTicksBoost; }
    }

    public override string HeaderLocalizeKey
    {
        get { return "out_of_moves_screen.timer_bomb_header"; }
    }

    public override string DescriptionLocalizeKey
    {
        get { return "out_of_moves_screen.timer_bomb_description"; }
    }

    public override string IconName
    {
        get { return "TimerBomb"; }
    }

    /// <summary>
    /// The due bombs explode on the board; the callback runs when the first explosion ends.
    /// </summary>
    public override void VisualizeGameOvered(Action callback)
    {
        SingleScript<Board>.I.TimerBombsExplodedEffect(callback);
    }
}
