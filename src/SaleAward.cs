using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The award icon of a sale pack (GoldShopIconsContainer.saleAwardPrefab): the sale's downloaded
/// icon on a background.
/// </summary>
public class SaleAward : MonoBehaviour
{
    public Image ico;
    public Image bg;
}
