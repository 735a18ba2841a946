using System;

/// <summary>
/// Why a level is about to be lost, and what the out-of-moves window offers to carry on: the
/// booster bought, its gold price and the texts and icon shown.
/// </summary>
public abstract class GameOverReason
{
    protected GameOverReason(int losesCount)
    {
        LosesCount = losesCount;
    }

    /// <summary>
    /// How many times the level was lost this way in a row; each loss makes carrying on dearer.
    /// </summary>
    public int LosesCount { get; private set; }

    public abstract BoosterType BribeBoosterType { get; }

    public PurchaseType BribePurchaseType
    {
        get { return PurchaseType.MovesPack; }
    }

    /// <summary>
    /// The first offer costs the first price, the second the second, every later one the third.
    /// </summary>
    public int BribeCost
    {
        get
        {
            if (LosesCount <= 1)
            {
                return SSingleton<DynamicVariables>.I.AddMoves1Price;
            }
            if (LosesCount == 2)
            {
                return SSingleton<DynamicVariables>.I.AddMoves2Price;
            }
            return SSingleton<DynamicVariables>.I.AddMoves3Price;
        }
    }

    public abstract string HeaderLocalizeKey { get; }

    public abstract string DescriptionLocalizeKey { get; }

    public abstract string IconName { get; }

    /// <summary>
    /// Shows the loss on the board, then calls back.
    /// </summary>
    public abstract void VisualizeGameOvered(Action callback);
}
