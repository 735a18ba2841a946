/*
 * Booster purchase window. Initialisation shows the gold panel and the pack price from
 * BoostersInfo. Buying with too little gold opens the gold shop. Otherwise BuyBooster runs through
 * the internet check: it adds the boosters, deducts and reports gold, then either hands one of
 * three booster types to the purchase handler window or closes. In the game scene the booster
 * buttons are shown again afterwards.
 */
using System;
using TMPro;
using UnityEngine;

public class BuyBoostersWindow : BoosterWindow
{
	[SerializeField]
	private TextMeshProUGUI goldPriceLabel;

	private int price;

	private int addingAmount;

	public override void Purge()
	{
		base.Purge();
		GoldPanel.Hide();
	}

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		base.InitializeView(transitionInfo, param);
		GoldPanel.Show();
		addingAmount = BoostersInfo.GetCount(targetBoosterType);
		price = BoostersInfo.GetPrice(targetBoosterType);
		goldPriceLabel.text = price.ToString();
	}

	[UICallback]
	public override void OnExitClick()
	{
		GoldPanel.Hide();
		base.OnExitClick();
		if (SingleScript<SceneGuiGame>.Exists)
		{
			// Waits for the gold panel close time plus 0.1 s before showing the booster buttons
			// again.
			DeferredRun.Run(GoldPanel.CloseTimeForWindows + BUTTON_ACTION_DELAY, delegate
			{
				SingleScript<SceneGuiGame>.Instance.ShowBoostersButtons(true);
			});
		}
	}

	public void OnButtonBuyClicked()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);
		GoldPanel.Hide();
		if (!PlayerProfile.EnoughGold(price))
		{
			BuyGoldWindow.TryOpen(ShowedAs, GoldPanel.CloseTimeForWindows);
			return;
		}
		EventSystemController.SetInputEnabled(false);
		InternetConnection.DoWithInternet(delegate(Action callback)
		{
			DeferredRun.Run(GoldPanel.CloseTimeForWindows, callback);
		}, null, BuyBooster, BuyBooster, null, ShowedAs);
	}

	private void BuyBooster()
	{
		// Boosters are added before gold is taken. windowParam must already be set, meaning the
		// window was opened with a param, for the suggester flag below to be read.
		PlayerProfile.ChangeBoostersAmount(targetBoosterType, addingAmount);
		int amountBefore;
		int amountAfter;
		PlayerProfile.DecreaseGold(price, out amountBefore, out amountAfter);
		PurchaseType purchaseType = BoostersInfo.GetPurchaseType(targetBoosterType);
		RequestController.PostPurchaseSave(purchaseType, price);
		RequestController.ReportGoldSpent(targetBoosterType, amountBefore, amountAfter, windowParam.IsSuggester ? 1 : 0);
		// These three types are preselected and passed to the purchase handler after the window
		// sequence is cleared, with a caller type that depends on whether the game scene exists;
		// other types just close this window.
		bool openBoosterStates = targetBoosterType == BoosterType.UnivBombBoost || targetBoosterType == BoosterType.ColorBombBoost || targetBoosterType == BoosterType.ButterflyBoost;
		if (openBoosterStates)
		{
			StartBoosters.SetBoosterSelected(targetBoosterType, true);
			SSingleton<WindowController>.I.ClearSequence();
			SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.PurchaseHandlerWindow,
					(PopupType)(SingleScript<SceneGuiGame>.Exists ? 1 : 0),
					new PurchaseHandlerModeld(true, null, targetBoosterType), BUTTON_ACTION_DELAY);
		}
		else
		{
			SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, BUTTON_ACTION_DELAY);
		}

		if (SingleScript<SceneGuiGame>.Exists)
		{
			DeferredRun.Run(BUTTON_ACTION_DELAY, delegate
			{
				SingleScript<SceneGuiGame>.Instance.ShowBoostersButtons(true);
			});
		}
	}
}
