
/// <summary>
/// A UI list that shows CardCollectionReward items in GameResultBonusCardsElement rows.
/// </summary>
public class GameResultBonusCards : UIList<GameResultBonusCardsElement, CardCollectionReward>
{
}
