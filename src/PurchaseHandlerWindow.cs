/*
 * Shows the result of a purchase, passed in as a PurchaseHandlerModeld. InitializeView hides every
 * section and works out whether the payment package is a special pack. It then shows one of three
 * views: failed, gold or pack success, or booster bought when a booster type is set. The failed
 * and gold-success views also rebuild award icons under each icon root, using the shop or sale
 * info for the package. Closing pops two windows after a pack purchase and one after a booster
 * purchase.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
 

#pragma warning disable 649
#pragma warning disable 414
public class PurchaseHandlerWindow : BaseWindow
{
    /// <summary>
    /// Number of windows closed in sequence when the model carries no booster type.
    /// </summary>
    const int CLOSE_WINDOWS_COUNT_ON_CLOSE = 2;

    public TextMeshProUGUI hatText;
    public TextMeshProUGUI goldTextSucceed;
    public TextMeshProUGUI goldTextFailed;
    public TextMeshProUGUI OkButtonTitle;

    [SerializeField]
    [Space]
    private Transform succeed;
    [SerializeField]
    private List<Transform> defaultPacks;
    [SerializeField]
    private List<Transform> specialPacks;
    [SerializeField]
    private Transform boosterPack;
    [SerializeField]
    [Space]
    private Transform failed;
    [SerializeField]
    private IconByBoosterType iconByBoosterType;

    private PurchaseHandlerModeld purchaseHandlerModel;

    /// <summary>
    /// True only when a payment model exists and its PackageNum is a special pack; it decides
    /// whether specialPacks or defaultPacks are shown.
    /// </summary>
    private bool isSpecialPack;

    [Serializable]
    class IconByBoosterType : SerializableDictionary<BoosterType, GameObject> { }

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        // Every section is hidden first so that nothing from a previous showing stays visible.
        failed.gameObject.SetActive(false);
        succeed.gameObject.SetActive(false);
        boosterPack.gameObject.SetActive(false);
        specialPacks.ForEach(i => i.gameObject.SetActive(false));
        defaultPacks.ForEach(i => i.gameObject.SetActive(false));

        purchaseHandlerModel = param as PurchaseHandlerModeld;
        isSpecialPack = purchaseHandlerModel.PaymentModel != null && NSSingleton<SpecialPurchasePacksManager>.I.IsSpecialPack(purchaseHandlerModel.PaymentModel.PackageNum);
        foreach (var i in iconByBoosterType.Values)
        {
            i.SetActive(false);
        }

        // A success without a booster type shows the gold view and a success with one shows the
        // booster view; any failure shows the failed view, whatever the booster type.
        if (purchaseHandlerModel.Success)
        {
            if (purchaseHandlerModel.TargetBoosterType == null)
            {
                fSetSucceed();
            }
            else
            {
                fSetBoosterBought();
            }
        }
        else
        {
            fSetFailed();
        }
    }
    public override void Purge()
    {
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        Close();
    }

    // Внутренние методы
    void fSetFailed()
    {
        failed.gameObject.SetActive(true);
        specialPacks.ForEach(i => i.gameObject.SetActive(isSpecialPack));
        defaultPacks.ForEach(i => i.gameObject.SetActive(!isSpecialPack));
        // The failed view shows "+0"; TrySetDefaultPackIco then blanks it if the package has
        // special shop info or sale info.
        goldTextFailed.text = "+0";
        TrySetDefaultPackIco();

        this.Localize(false);
    }

    void fSetBoosterBought()
    {
        succeed.gameObject.SetActive(true);
        // The booster view sets no gold text and builds no award icons, so only the icon mapped to
        // the booster type appears.
        this.Localize(true);
        boosterPack.gameObject.SetActive(true);
        if (purchaseHandlerModel.TargetBoosterType != null)
        {
            iconByBoosterType[purchaseHandlerModel.TargetBoosterType.Value].SetActive(true);
        }
    }

    void fSetSucceed()
    {
        succeed.gameObject.SetActive(true);
        specialPacks.ForEach(i => i.gameObject.SetActive(isSpecialPack));
        defaultPacks.ForEach(i => i.gameObject.SetActive(!isSpecialPack));
        // For example, a payment model with Gold 500 shows "+500"; this path runs only with no
        // booster type, and it reads PaymentModel directly.
        goldTextSucceed.text = "+" + purchaseHandlerModel.PaymentModel.Gold;
        TrySetDefaultPackIco();

        this.Localize(true);
    }
    #region default pack info icon

    [SerializeField]
    private RectTransform[] defaultPackIcoRoot;
    /// <summary>
    /// Icons created by the previous call are destroyed and cleared on the next call so that
    /// repeated showings do not stack them.
    /// </summary>
    private List<GameObject> awardsInstances;

    private void TrySetDefaultPackIco()
    {
        if (awardsInstances != null)
        {
            awardsInstances.Do(a => Destroy(a));
            awardsInstances.Clear();
        }
        else
        {
            awardsInstances = new List<GameObject>();
        }

        // Lookup order: gold shop info first, then sale info; if neither exists for the package,
        // no icon is created and the gold text stays.
        GoldShopItemInfo goldShopInfo = null;
        if (purchaseHandlerModel.PaymentModel != null)
        {
            goldShopInfo = GoldShopInfo.GetItemInfo(purchaseHandlerModel.PaymentModel.PackageNum);
        }

        if (goldShopInfo != null)
        {
            var awardScale = Vector3.one;

            GameObject awardePrefab = null;

            var specialInfo = goldShopInfo as GoldShopSpecialItemInfo;
            // A special item shows its chest prefab and clears both gold texts; a plain gold item
            // shows its gold prefab at 1.5 scale and keeps the text.
            if (specialInfo != null)
            {
                awardePrefab = GoldShopIconsContainer.I.GetChestPrefab(specialInfo.chestIcoId);
                goldTextSucceed.text = string.Empty;
                goldTextFailed.text = string.Empty;
            }
            else
            {
                awardePrefab = GoldShopIconsContainer.I.GetGoldAwardPrefab(goldShopInfo.icoId);
                awardScale = Vector3.one * 1.5f;
            }

            // One award instance goes under each icon root, centred, with its background disabled.
            defaultPackIcoRoot.Do(a =>
            {
                var awardInstance = Instantiate(awardePrefab).GetComponent<BuyGoldAward>();
                awardInstance.transform.SetParent(a);
                awardInstance.transform.localPosition = Vector3.zero;
                awardInstance.transform.localScale = awardScale;
                awardInstance.bg.enabled = false;
                awardsInstances.Add(awardInstance.gameObject);
            });
        }
        else if (purchaseHandlerModel.PaymentModel != null)
        {
            // Sale packages use the shared sale prefab with the sale icon sprite and clear both
            // gold texts, like special items.
            var saleInfo = SalesInfo.GetSaleInfo(purchaseHandlerModel.PaymentModel.PackageNum);
            if (saleInfo != null)
            {
                var awardePrefab = GoldShopIconsContainer.I.saleAwardPrefab;
                goldTextSucceed.text = string.Empty;
                goldTextFailed.text = string.Empty;

                defaultPackIcoRoot.Do(a =>
                {
                    var awardInstance = Instantiate(awardePrefab).GetComponent<SaleAward>();
                    awardInstance.ico.sprite = saleInfo.icon;
                    awardInstance.transform.SetParent(a);
                    awardInstance.transform.localScale = Vector3.one;
                    awardInstance.transform.localPosition = Vector3.zero;
                    awardInstance.bg.enabled = false;
                    awardsInstances.Add(awardInstance.gameObject);
                });
            }
        }
    }
    #endregion

    void Localize(bool success)
    {
        // Sets localization keys, not display text; the Localize components are reset after each
        // key is written.
        hatText.text = success ? "purchase_complete.title" : "purchase_failed.title";
        hatText.GetComponent<Localize>().ResetLocalizationText();

        OkButtonTitle.text = success ? "purchase_complete.button" : "purchase_failed.button";
        OkButtonTitle.GetComponent<Localize>().ResetLocalizationText();
    }

    // Обработчики событий
    public void onExitClicked()
    {
        Close();
    }

    void Close()
    {
        // Without a WindowController instance the window does nothing on close.
        if (!WindowController.Exists)
        {
            return;
        }
        var windowsCountToClose = CLOSE_WINDOWS_COUNT_ON_CLOSE;
        // A booster purchase closes one window instead of the default two.
        if (purchaseHandlerModel.TargetBoosterType != null)
        {
            windowsCountToClose = 1;
        }

        WindowController.Instance.CloseWindowInSequence(windowsCountToClose);
    }
}
