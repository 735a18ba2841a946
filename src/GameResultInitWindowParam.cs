
/// <summary>
/// Pairs a GameResult with CardCollectionRewards in a single parameter object.
/// </summary>
public class GameResultInitWindowParam
{
    public GameResult GameResult;

    public CardCollectionRewards CardCollectionRewards;
}
