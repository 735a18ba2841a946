/*
 * A reward icon with a count. Init looks up the icon and the image size for the reward's booster
 * type in RewardsUIConfig, applies them with the count and activates the object. Hide deactivates
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardElementItem : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TMPro.TextMeshProUGUI countLabel;

    public void Init(Reward qr)
    {
        Init(qr.BoosterType, qr.Count);
    }

    private void Init(BoosterType boosterType, int count)
    {
        var desc = SOSingleton<RewardsUIConfig>.Instance.GetRewardElementItemDescriptionByBoosterType(boosterType);
        ApplyDescription(desc, count);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ApplyDescription(RewardElementItemDescription descr, int count)
    {
        countLabel.text = count.ToString();
        icon.sprite = descr.Icon;
        icon.rectTransform.sizeDelta = descr.ImageSize;
        gameObject.SetActive(true);
    }
}

/// <summary>
/// How one booster type looks: its sprite and the size given to the icon's rect.
/// </summary>
[System.Serializable]
public class RewardElementItemDescription
{
    public Sprite Icon;

    public Vector2 ImageSize;
}
