/*
 * Offers the single gold pack chosen by BuyHelpersSuggester. Only the matching GoldPackItem object
 * is activated, the button price arrives through the platform price setter's callback, and the
 * header uses the pack's banner key. The boolean window parameter decides where closing leads.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;



public class GoldPackSuggesterWindow : BaseWindow
{
    [Space]
    [SerializeField] private List<GoldPackItem> goldPacks;
    [SerializeField] private Localize           headerText;
    [SerializeField] private TextMeshProUGUI    buttonPriceText;
    private GoldShopItemInfo shopItem;
    private bool             openedAfterRetry;




    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        // The parameter must be a bool; null or any other type makes this cast throw.
        openedAfterRetry = (bool)param;

        shopItem = BuyHelpersSuggester.GetGoldPackToSuggest();

        goldPacks.ForEach(x => x.GameObject.SetActive(x.PackNum == shopItem.packNum));

        var goldPriceSetter = PlatformSpecificFactory.GetGoldPriceSetter();
        goldPriceSetter.SetPrice(IPayments.GetProductId(shopItem.packNum), delegate (string output)
        {
            buttonPriceText.text = output;
        });

        headerText.ResetLocalizationText(shopItem.bannerKey);

        BuyHelpersSuggester.GoldPackSuggesterOpened();
    }


    public override void OnPhysicsEscapeButtonClicked()
    {
        OnCloseClick();
    }

    public override void Purge()
    {
        SoundController.PlaySound(AudioClipName.msg_wnd_close);
    }


    [UICallback]
    public void OnBuyClick()
    {
        // Orders the suggested pack with a payment model carrying 7200 seconds, two hours, of
        // unlimited lives.
        MakeOrder(shopItem.packNum, true, new IPaymentModel { UnlimitedLivesSeconds = 7200 });
    }

    [UICallback]
    public void OnCloseClick()
    {
        SoundController.PlaySound(AudioClipName.btn_click);

        // When opened after a retry, closing moves on to the lives window in sequence with the
        // start-level window; otherwise it only closes this window.
        if (openedAfterRetry)
            SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.GetLivesWindow, PopupType.StartLevelWindow, null, BUTTON_ACTION_DELAY);
        else
            SSingleton<WindowController>.I.CloseWindow();
    }


    [System.Serializable] private struct GoldPackItem
    {
        public GameObject GameObject;
        public int        PackNum;
    }
}
