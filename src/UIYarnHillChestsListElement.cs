/*
 * A chest row that shows buy or claim controls according to how the chest is received.
 * UpdateElement takes the buy and claim callbacks from a UIChestsListElementParam and hides all
 * four controls. It then turns on only what the receive condition calls for: a claim button or a
 * countdown for timed chests, or a buy button and gold cost for paid ones. The button handlers
 * pass targetElement to the stored callback and do nothing when none is set.
 */
using UnityEngine;
using System;

public class UIChestsListElement : UIListElement<Chest>
{
    [SerializeField]
    private TMPro.TextMeshProUGUI costLabel;

    [SerializeField]
    private GameObject buyButton;

    [SerializeField]
    private TMPro.TextMeshProUGUI timeLastLabel;

    [SerializeField]
    private GameObject claimButton;

    private Action<Chest> buyChestCallback;

    private Action<Chest> claimChestCallback;


    public override void UpdateElement(Chest element, object param)
    {
        base.UpdateElement(element, param);

        var settings = param as UIChestsListElementParam;
        // A null param or a param of another type keeps the callbacks from an earlier update.
        if (settings != null)
        {
            buyChestCallback = settings.BuyChestCallback;
            claimChestCallback = settings.ClaimChestCallback;
        }

        // Every control starts hidden so a reused row shows nothing left over from its previous
        // chest.
        costLabel.gameObject.SetActive(false);
        buyButton.SetActive(false);
        timeLastLabel.gameObject.SetActive(false);
        claimButton.SetActive(false);

        switch (element.ReceiveCondition.Type)
        {
            case ChestReceiveConditionType.Time:
                var timeCondition = targetElement.ReceiveCondition as TimeChestReceiveCondition;
                // A Time condition whose object is not a TimeChestReceiveCondition leaves every
                // control hidden.
                if (timeCondition != null)
                {
                    var startDate = SaveManager.GetChestStartDate();
                    // The chest is due WaitHours after the saved start date, checked against
                    // UtcNow: a start at 10:00 with 4 hours is due after 14:00.
                    var dueDate = startDate.AddHours(timeCondition.WaitHours);
                    var isDue = dueDate < DateTime.UtcNow;
                    if (isDue)
                    {
                        claimButton.SetActive(true);
                    }
                    else
                    {
                        var timeLast = dueDate - DateTime.UtcNow;
                        timeLastLabel.gameObject.SetActive(true);
                        // Only the Hours, Minutes and Seconds parts are joined with bars, so days
                        // drop out: 1 day 2 h 5 min 9 s reads 2|5|9. The label is set only here,
                        // so it changes only when UpdateElement runs again.
                        timeLastLabel.text = timeLast.Hours + "|" + timeLast.Minutes + "|" + timeLast.Seconds;
                    }
                }
                break;
            case ChestReceiveConditionType.Pay:
                var payCondition = targetElement.ReceiveCondition as PayChestReceiveCondition;
                if (payCondition != null)
                {
                    buyButton.SetActive(true);
                    costLabel.gameObject.SetActive(true);
                    costLabel.text = payCondition.GoldCost.ToString();
                }
                break;
            default:
                // An unknown condition type is logged and leaves every control hidden.
                Debug.LogError("Unexpected receive condition type : " + element.ReceiveCondition.Type);
                break;
        }
    }

    [UICallback]
    public void BuyChestClicked()
    {
        if (buyChestCallback != null)
        {
            buyChestCallback(targetElement);
        }
    }

    [UICallback]
    public void ClaimFreeChestClicked()
    {
        if (claimChestCallback != null)
        {
            claimChestCallback(targetElement);
        }
    }

}

/// <summary>
/// Callbacks that a chests list hands to each row through UpdateElement's param.
/// </summary>
public class UIChestsListElementParam
{
    public Action<Chest> BuyChestCallback;

    public Action<Chest> ClaimChestCallback;
}
