/*
 * A MonoBehaviour that only exposes an icon and a count label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftBoxRewardElementItem : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    public TMPro.TextMeshProUGUI countLabel;
}
