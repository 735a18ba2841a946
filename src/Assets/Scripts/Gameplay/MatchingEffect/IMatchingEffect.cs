namespace Assets.Scripts.Gameplay.MatchingEffect
{
    /// <summary>
    /// What a found match does to the board: the items it destroys, the bonuses it leaves, its
    /// score labels.
    /// </summary>
    public interface IMatchingEffect
    {
        LocalImpact GetEffects(GameBoardAbstraction gameBoard);
    }
}
