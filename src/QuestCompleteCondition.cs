using System;

/// <summary>
/// One thing a quest asks for: CurrentValue counts up to TargetValue. The From* methods map what
/// a level play reports to the condition it counts for (None: counts for no condition).
/// </summary>
[Serializable]
public class QuestCompleteCondition
{
    public QuestCompleteConditionType QuestCompleteConditionType;
    public int TargetValue;
    public int CurrentValue;

    public bool IsCompleted
    {
        get { return CurrentValue >= TargetValue; }
    }

    public static QuestCompleteConditionType FromItemType(ItemType type)
    {
        switch (type)
        {
            case ItemType.Red: return QuestCompleteConditionType.CollectRed;
            case ItemType.Blue: return QuestCompleteConditionType.CollectBlue;
            case ItemType.Green: return QuestCompleteConditionType.CollectGreen;
            case ItemType.Yellow: return QuestCompleteConditionType.CollectYellow;
            case ItemType.Pink: return QuestCompleteConditionType.CollectPink;
            case ItemType.Orange: return QuestCompleteConditionType.CollectOrange;
            case ItemType.Sea: return QuestCompleteConditionType.CollectSea;
            default: return QuestCompleteConditionType.None;
        }
    }

    /// <summary>
    /// Both line kinds count as one; specials no quest asks for give None.
    /// </summary>
    public static QuestCompleteConditionType FromSpecialItemType(SpecialItemType type, bool isCreating)
    {
        switch (type)
        {
            case SpecialItemType.VerticalLine:
            case SpecialItemType.HorizontalLine:
                return isCreating ? QuestCompleteConditionType.CreateLine : QuestCompleteConditionType.UseLine;
            case SpecialItemType.Butterfly:
                return isCreating ? QuestCompleteConditionType.CreateButterfly : QuestCompleteConditionType.UseButterfly;
            case SpecialItemType.Bomb:
                return isCreating ? QuestCompleteConditionType.CreateBomb : QuestCompleteConditionType.UseBomb;
            case SpecialItemType.ColorBomb:
                return isCreating ? QuestCompleteConditionType.CreateColorBomb : QuestCompleteConditionType.UseColorBomb;
            default:
                return QuestCompleteConditionType.None;
        }
    }

    /// <summary>
    /// A swap of two specials; one with a colour bomb counts apart from the others.
    /// </summary>
    public static QuestCompleteConditionType FromSpecialMatch(Pair<SpecialItemType> match)
    {
        if (match.First == SpecialItemType.None || match.Second == SpecialItemType.None)
        {
            return QuestCompleteConditionType.None;
        }
        if (match.First == SpecialItemType.ColorBomb || match.Second == SpecialItemType.ColorBomb)
        {
            return QuestCompleteConditionType.MatchWithColorBomb;
        }
        return QuestCompleteConditionType.MatchSpecials;
    }
}
