/*
 * Computes the score for each ScoreLabel and passes it to GameController, keeping a combo
 * multiplier that grows with consecutive scoring simple matches. It also spreads out labels that
 * share a board cell and picks a display scale from a score. comboRate starts at 1 in Awake and
 * returns to 1 only through ResetComboRate.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;

public class ScoreManager : SSingleton<ScoreManager>
{
private const float SCORE_MULTIPLIER = 0.1f;
private float comboRate;

public void Awake()
{
    comboRate = 1f;
}

private bool LabelPositionExist(ScoreLabel position)
{
    return false;
}

public void ResetComboRate()
{
    comboRate = 1f;
}

/// <summary>
/// A label that already has a nonzero score is not recomputed; its stored score is simply added
/// again. Otherwise the base sum is 20 to 70 per item by special type plus 0 to 50 per cell type.
/// Each match type scales that sum and then rounds down to a multiple of 5.
/// </summary>
public int AddScore(ScoreLabel label)
{
    if (label.Score == 0)
    {
        int score = 0;
        int itemsTypesSum = label.ItemTypes.Sum(position => GetScoreByType(position));
        itemsTypesSum += label.CellTypes.Sum(cell => GetScoreByCellType(cell));

        if (label.matchType == ScoreLabel.MatchType.SimpleMatch)
        {
            if (label.ItemPositions != null)
                score = (int) (itemsTypesSum*GetMatchSeqCoef(label.ItemPositions.Count)*comboRate)/5*5;

            if (score > 0)
            {
                comboRate += SCORE_MULTIPLIER;
            }
        }

        // Special matches use the combo rate but never raise it.
        if (label.matchType == ScoreLabel.MatchType.SpecialMatch)
        {
            score = (int) (itemsTypesSum*comboRate)/5*5;
        }

        if (label.matchType == ScoreLabel.MatchType.FeaturesMatch)
        {
            // Multiplies the sum by the total feature coefficient of the items found on the board
            // at the label's positions; a position with no item adds 0.
            score = (int) (itemsTypesSum*label.ItemPositions.Sum(e => GetFeatureMatchCoeff(GetItemByPosition(e))))/5*5;
        }
        label.SetScore(score);
    }
    GameController.Instance.AddScore(label.Score);
    return label.Score;
}

private Item GetItemByPosition(Position position)
{
    return Board.Instance.GetItemByPosition(position);
}

private float GetMatchSeqCoef(int itemsNum)
{
    //3-1; 4-1.2; 5-1.4; 6-1.6...
    return 1 + 0.2f*(itemsNum - 3);
}

private int GetScoreByItem(Item item)
{
    if (item == null)
        return 0;
    return GetScoreByType(item.SpecialType);
}

private int GetScoreByType(SpecialItemType type)
{
    switch (type)
    {
        case SpecialItemType.HorizontalLine:
            return 40;
        case SpecialItemType.VerticalLine:
            return 40;
        case SpecialItemType.Butterfly:
            return 30;
        case SpecialItemType.Bomb:
            return 50;
        case SpecialItemType.ColorBomb:
            return 70;
        case SpecialItemType.Flash:
            return 60;
        default:
            return 20;
    }
}

private int GetScoreByCellType(CellType cell)
{
    switch (cell)
    {
        case CellType.Ice:
            return 15;
        case CellType.Ice2:
            return 15;
        case CellType.Cage:
            return 30;
        case CellType.Rock:
            return 10;
        case CellType.Honey:
            return 20;
        case CellType.BlackChocolate:
            return 50;
        case CellType.WhiteChocolate:
            return 35;
        default:
            return 0;
    }
}

private float GetFeatureMatchCoeff(Item item)
{
    if (item == null)
        return 0f;
    switch (item.SpecialType)
    {
        case SpecialItemType.HorizontalLine:
            return 1.5f;
        case SpecialItemType.VerticalLine:
            return 1.5f;
        case SpecialItemType.Butterfly:
            return 1f;
        case SpecialItemType.Bomb:
            return 2f;
        case SpecialItemType.ColorBomb:
            return 3f;
        case SpecialItemType.Flash:
            return 2.5f;
        default:
            return 1f;
    }
}

/// <summary>
/// Compares every pair, so a label sharing a cell with several others is shifted once per pair and
/// may land on another label's cell. Null entries are skipped.
/// </summary>
public void DeleteSamePositions(IList<ScoreLabel> labels)
{
    foreach (ScoreLabel label in labels)
    {
        foreach (ScoreLabel label2 in labels)
        {
            if (label != null && label2 != null)
            {
                if ((label.UniqueStr != label2.UniqueStr) &&
                    (label.Col == label2.Col) && (label.Row == label2.Row))
                {
                    ShiftLabelPosition(label);
                }
            }
        }
    }
}

public void ShiftLabelPosition(ScoreLabel label)
{
    // Random.Range with integer bounds excludes the upper bound, so each call yields 0 or 1. Half
    // the time the column moves and half the time the row, by +1 or -1.
    if (UnityEngine.Random.Range(0, 2) == 0)
    {
        label.Col += UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
    }
    else
    {
        label.Row += UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
    }
}

/// <summary>
/// Uses integer division: scores below 100 give 0.7, scores from 1010 up give 1.1, and 100 to 1009
/// give 1.
/// </summary>
public float GetScaleByScore(int score)
{
    if (score/10 < 10)
    {
        return 0.7f;
    }
    if (score/10 > 100)
    {
        return 1.1f;
    }
    return 1;
}
}
