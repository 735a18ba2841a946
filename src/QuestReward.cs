using System;

/// <summary>
/// What a claimed quest gives: Count boosters of BoosterType, or Count gold where BoosterType is
/// None.
/// </summary>
[Serializable]
public class QuestReward
{
    public BoosterType BoosterType = BoosterType.None;
    public int Count;

    public bool IsGold
    {
        get { return BoosterType == BoosterType.None; }
    }

    public void Claim()
    {
        if (IsGold)
        {
            PlayerProfile.IncreaseGold(Count, false);
        }
        else
        {
            PlayerProfile.ChangeBoostersAmount(BoosterType, Count);
        }
    }
}
