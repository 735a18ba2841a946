namespace CollectionsWindowStuff
{
    /// <summary>
    /// The cards of one collection in a collections window row.
    /// </summary>
    public class UICollectionElementsList : UIList<UICollectionElement, CardCollectionElement>
    {
    }

    /// <summary>
    /// What every card of a collection row is shown against.
    /// </summary>
    public class UICollectionElementUpdateParam
    {
        public int ElementsCountToGather;

        public CardCollectionType CardCollectionType;

        public CardCollectionTutorialType TargetTutorial;

        public bool AskFriendsBtnEnabled;
    }
}
