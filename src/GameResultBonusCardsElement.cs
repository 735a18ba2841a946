/*
 * A row that shows one bonus card reward as plain text.
 */
using System;
using UnityEngine;

public class GameResultBonusCardsElement : UIListElement<CardCollectionReward>
{
    [SerializeField]
    private TMPro.TextMeshProUGUI nameLabel;

    #region UIListElement implementation

    public override void UpdateElement(CardCollectionReward element, object param)
    {
        base.UpdateElement(element, param);

        // The text reads type/number/count, so element 3 with count 2 shows its Type followed by
        // /3/2.
        nameLabel.text = element.Type + "/" + element.Element.Number + "/" + element.Element.Count;
    }

    #endregion
}
