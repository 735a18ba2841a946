/*
 * Simulates a store purchase without any billing service. It builds a payment model from the pack
 * tables, credits the player's gold and boosters at once, and after a two-second delay reports
 * success, or failure if the F key is held when the order is made. The success path reloads
 * resources from the server before showing the result window with the stored model. MakeOrder must
 * therefore set model before any of the handlers run.
 */
using System;
using UnityEngine;

public class DebugPayments : IPayments
{

	private IPaymentModel model;

	public override bool IsAvailable
	{
		get
		{
			return true;
		}
	}
	public override void MakeOrder(int packNum, Action success, Action failed, bool byAdvice = false, IPaymentModel anAdditionalReward = null)
	{
		// The base call must come first: it stores packNum and replaces a null additionalReward
		// with an empty model, which the sums below read.
		base.MakeOrder(packNum, success, failed, byAdvice, anAdditionalReward);
		model = new IPaymentModel
		{
			PackageNum = packNum,
			Gold = GetGoldAmount(packNum),
			Lollipop = GetLollipopAmount(packNum),
			LollipopX = GetLollipopXAmount(packNum),
			UniversalBomb = GetUniversalBombAmount(packNum),
			ColorBomb = GetColorBombAmount(packNum),
			UnlimitedLivesSeconds = GetUnlimitedLivesSeconds(packNum),
			ButterfliesAmount = GetButterfliesAmount(packNum),
			IsSale5Min = PaymentsMaker.I.X2EnabledOnCurrentPurchase,
			ByAdvice = byAdvice,
		};
		Debug.Log("Making fake order. Purchase id: " + GetProductId(packNum) + ", Gold: " + model.Gold + ", Lollipop: " + model.Lollipop + ", LollipopX: " + model.LollipopX + ", UniversalBomb: " + model.UniversalBomb + ", ColorBomb: " + model.ColorBomb + ", UnlimitedLives: " + model.UnlimitedLivesSeconds + ", Butterflies: " + model.ButterfliesAmount + ", IsSale5Min: " + model.IsSale5Min);

		// Each grant adds the pack amount to the extra reward; for a pack giving 100 gold with an
		// extra 20, IncreaseGold receives 120. These are credited before the outcome below is
		// picked, on both paths.
		PlayerProfile.IncreaseGold(model.Gold + additionalReward.Gold, false);
		PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, model.Lollipop + additionalReward.Lollipop);
		PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopXBoost, model.LollipopX + additionalReward.LollipopX);
		PlayerProfile.ChangeBoostersAmount(BoosterType.UnivBombBoost, model.UniversalBomb + additionalReward.UniversalBomb);
		PlayerProfile.ChangeBoostersAmount(BoosterType.ColorBombBoost, model.ColorBomb + additionalReward.ColorBomb);
		PlayerProfile.AddUnlimitedLivesSeconds(model.UnlimitedLivesSeconds + additionalReward.UnlimitedLivesSeconds);
		PlayerProfile.ChangeBoostersAmount(BoosterType.ButterflyBoost, model.ButterfliesAmount + additionalReward.ButterfliesAmount);

		// The key state is read only at order time, and when no callback is given the class's own
		// handler is scheduled instead.
		if (Input.GetKey(KeyCode.F))
		{
			if (failed != null)
				DeferredRun.Run(2f, failed);
			else
				DeferredRun.Run(2f, OnPurchaseFailed);
		}
		else
		{
			if (success != null)
				DeferredRun.Run(2f, success);
			else
				DeferredRun.Run(2f, OnPurchaseSuccess);
		}
	}

    public override void OnPurchaseSuccess()
    {
        base.OnPurchaseSuccess();
        // The window opens only after the resource load succeeds and its data is handed to
        // SaveManager; a load error is only written to the log.
        RequestController.LoadResources(r =>
            {
                SaveManager.DataResHandler(r);

                OpenPurchaseHandlerWindow(true, model);
            }, Debug.Log);
    }

    public override void OnPurchaseFailed()
    {
        base.OnPurchaseFailed();
        OpenPurchaseHandlerWindow(false, model);
    }

    public override void OnPurchaseCanceled()
    {
        base.OnPurchaseCanceled();
        OpenPurchaseHandlerWindow(false, model);
    }
}
