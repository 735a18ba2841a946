/*
 * A list row that shows one card collection: its localized name, its grade, the elements still to
 * gather, and either a key reward or the rewards for gathering it again. UpdateElement fills every
 * part from the collection and from a param that must be a CardCollectionTutorialType. The gather
 * and quest giver buttons act on the inherited targetElement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CollectionsWindowStuff
{
    public class UICollectionItem : UIListElement<CardCollection>
    {
        private const string COLLECTION_LEVEL_LOCALIZATION_KEY = "collection_window.collection_grade";
        private const string COLLECTION_NAME_LOCALIZATION_KEY_PREFIX = "collection_window.collection_name_";

        [SerializeField]
        private TMPro.TextMeshProUGUI nameLabel;

        [SerializeField]
        private TMPro.TextMeshProUGUI levelLabel;

        [SerializeField]
        private UICollectionElementsList collectionElements;

        [SerializeField]
        private Image back;

        [SerializeField]
        private ActiveButtonSettings gatherBtn;

        [SerializeField]
        private GameObject keyReward;

        [SerializeField]
        private UIRewards collectionRegatheredRewardUI;

        #region UIListElement implementation

        public override void UpdateElement(CardCollection element, object param)
        {
            base.UpdateElement(element, param);

            // The gather button's state follows CanBeGathered on each update.
            gatherBtn.SetButtonState(element.CanBeGathered());

            // Name keys are one-based: a Type whose int value is 0 reads the key ending in 1, and
            // value 2 reads the key ending in 3.
            var nameLocKey = COLLECTION_NAME_LOCALIZATION_KEY_PREFIX + ((int)element.Type + 1);
            nameLabel.text = Localization.Value(nameLocKey);

            var levelLocKey = Localization.Value(COLLECTION_LEVEL_LOCALIZATION_KEY);
            // The grade is one more than the times gathered, so an ungathered collection shows
            // grade 1 and one gathered twice shows grade 3.
            levelLocKey = string.Format(levelLocKey, element.GatheredTimes + 1);
            levelLabel.text = levelLocKey;

            // param is unboxed straight to CardCollectionTutorialType, so a null param or one of
            // any other type throws. The ask friends button is enabled only when the opened card
            // collecting world count is above zero.
            var collectionParam = new UICollectionElementUpdateParam
            {
                ElementsCountToGather = element.ElementsCountToGather(),
                CardCollectionType = element.Type,
                TargetTutorial = (CardCollectionTutorialType)param,
                AskFriendsBtnEnabled = PlayerProfile.GetOpenedWorldNum(AdventureType.CardCollecting) > 0
            };
            collectionElements.UpdateList(element.GetElementsWithZeroCounts(), collectionParam);

            // A collection gathered for the first time shows the key reward. Any later gathering
            // hides it and shows the regather rewards from the card collections config.
            if (element.GatheredTimes == 0)
            {
                keyReward.SetActive(true);
                collectionRegatheredRewardUI.Hide();
            }
            else
            {
                keyReward.SetActive(false);
                collectionRegatheredRewardUI.Init(SOSingleton<CardCollectionsConfig>.I.CollectionRegatheredRewards);
            }
        }

        #endregion

        #region API

        public void UpdateBack(Sprite sprite)
        {
            back.sprite = sprite;
        }

        [UICallback]
        public void GatherClicked()
        {
            // The gather attempt goes to CardCollectionsManager with this row's collection.
            CardCollectionsManager.TryGatherCardCollection(targetElement);
        }

        [UICallback]
        public void QuestgiverClicked()
        {
            // Moves the map to the world that CardCollectionsManager links to this collection's
            // type.
            var worldNumber = CardCollectionsManager.GetWorldNumberByCardCollectionType(targetElement.Type);
            SingleScript<MapManager>.I.ChangeWorldTo(worldNumber);
        }

        #endregion
    }
}
