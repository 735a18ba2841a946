using UnityEngine;

namespace CollectionsWindowStuff
{
    /// <summary>
    /// One card of a collection: how many the player holds of how many the gather needs; the ask
    /// friends button shows while the card is short.
    /// </summary>
    public class UICollectionElement : UIListElement<CardCollectionElement>
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI countLabel;

        [SerializeField]
        private GameObject askFriendsButton;

        public override void UpdateElement(CardCollectionElement element, object param)
        {
            base.UpdateElement(element, param);

            var collectionParam = (UICollectionElementUpdateParam)param;
            countLabel.text = element.Count + "/" + collectionParam.ElementsCountToGather;
            askFriendsButton.SetActive(collectionParam.AskFriendsBtnEnabled && element.Count < collectionParam.ElementsCountToGather);
        }
    }
}
