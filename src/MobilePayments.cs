/*
 * Real store back end. MakeOrder builds a MobilePaymentModel for the pack, including the store
 * price and currency, and hands it with the callbacks to MobileBilling, whose results come back
 * through PaymentsMaker into the handlers here. On success the pack contents plus the extra reward
 * are credited and the result window is shown; failure and cancel only show the window.
 */
using System;
using UnityEngine;

public class MobilePaymentModel : IPaymentModel
{
    public string ProductId;
    public double Price;
    public string Currency;
}

public class MobilePayments : IPayments
{
    private MobilePaymentModel paymentModel;


    public MobilePayments()
    {
        // Creating this object starts the billing manager, so its initialisation and price polling
        // begin as soon as the payment system is built.
        MobileBilling.Instance.StartBillingManager();
    }

    public override bool IsAvailable
    {
        get
        {
            return UM_InAppPurchaseManager.Instance.IsPurchasingAvailable;
        }
    }

    public override void MakeOrder(int packNum, Action success, Action failed, bool byAdvice = false, IPaymentModel additionalReward = null)
    {
        base.MakeOrder(packNum, success, failed, byAdvice, additionalReward);
        // The model is stored because the success handler later reads it to credit the items.
        paymentModel = fGetPaymentModel(packNum, byAdvice);
        MobileBilling.Instance.Purchase(paymentModel, success, failed);
    }

    public override void OnPurchaseSuccess()
    {
        base.OnPurchaseSuccess();
        // Gold comes from the model built at order time, so a doubled amount is kept even if the
        // X2 flag changes before success.
        PlayerProfile.IncreaseGold(paymentModel.Gold, true);
        PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, paymentModel.Lollipop + additionalReward.Lollipop);
        PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopXBoost, paymentModel.LollipopX + additionalReward.LollipopX);
        PlayerProfile.ChangeBoostersAmount(BoosterType.UnivBombBoost, paymentModel.UniversalBomb + additionalReward.UniversalBomb);
        PlayerProfile.ChangeBoostersAmount(BoosterType.ColorBombBoost, paymentModel.ColorBomb + additionalReward.ColorBomb);
        PlayerProfile.AddUnlimitedLivesSeconds(paymentModel.UnlimitedLivesSeconds + additionalReward.UnlimitedLivesSeconds);
        PlayerProfile.ChangeBoostersAmount(BoosterType.ButterflyBoost, paymentModel.ButterfliesAmount + additionalReward.ButterfliesAmount);

        OpenPurchaseHandlerWindow(true, paymentModel);
    }

    public override void OnPurchaseFailed()
    {
        base.OnPurchaseFailed();
        OpenPurchaseHandlerWindow(false, paymentModel);
    }

    public override void OnPurchaseCanceled()
    {
        base.OnPurchaseCanceled();
        OpenPurchaseHandlerWindow(false, paymentModel);
    }

    private MobilePaymentModel fGetPaymentModel(int packNum, bool byAdvice)
    {
        // Price and currency are read from InAppProducts at index packNum, so that list's order
        // must match pack numbers; Price is parsed from the store's price text.
        var paymentModel = new MobilePaymentModel
        {
            PackageNum = packNum,
            ProductId = GetProductId(packNum),
            Gold = GetGoldAmount(packNum),
            Lollipop = GetLollipopAmount(packNum),
            LollipopX = GetLollipopXAmount(packNum),
            UniversalBomb = GetUniversalBombAmount(packNum),
            ColorBomb = GetColorBombAmount(packNum),
            UnlimitedLivesSeconds = GetUnlimitedLivesSeconds(packNum),
            ButterfliesAmount = GetButterfliesAmount(packNum),

            Price = double.Parse(UM_InAppPurchaseManager.Instance.InAppProducts[packNum].ActualPrice),
            Currency = UM_InAppPurchaseManager.Instance.InAppProducts[packNum].CurrencyCode,

            IsSale5Min = PaymentsMaker.I.X2EnabledOnCurrentPurchase,
            ByAdvice = byAdvice,
        };
        return paymentModel;
    }
}
