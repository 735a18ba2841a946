using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The offer of a sale from the server's sale list (BonusEventsActivator opens it with the
/// SaleInfo): its name, description, saving and price, its picture, and the time left; buying it
/// orders the sale's pack.
/// </summary>
public class SaleWindow : BonusEventsWindow
{
	[SerializeField] private TimerUI timer;

	[Space]
	[SerializeField] private Localize nameLabel;
	[SerializeField] private Localize descriptionLabel;
	[SerializeField] private TextMeshProUGUI savePercent;
	[SerializeField] private TextMeshProUGUI price;
	[SerializeField] private Image image;

	private SaleInfo saleInfo;

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		saleInfo = (SaleInfo)param;
		// Shown again only 4 hours after this (BonusEventsActivator).
		saleInfo.shown = true;
		SaveManager.SaveSaleShownDate(saleInfo.saleId, DateTime.UtcNow);
		SoundController.PlaySound(AudioClipName.msg_wnd_open);

		nameLabel.ResetLocalizationText(saleInfo.nameKey);
		descriptionLabel.ResetLocalizationText(saleInfo.descriptionKey);
		savePercent.text = saleInfo.savePercent + "%";
		image.sprite = saleInfo.image != null ? saleInfo.image : saleInfo.icon;

		// The sale runs for its duration from the day it was got, and no later than its end date.
		DateTime start;
		SaveManager.GetSaleGotDate(saleInfo.saleId, out start);
		DateTime end = start.AddSeconds(saleInfo.duration);
		if (saleInfo.MaxDateIsSet && end > saleInfo.MaxDate)
		{
			end = saleInfo.MaxDate;
		}
		timer.SetTimer(start, end, "global_map.text_", () => timer.SetTimer(0, 0, "global_map.text_"));

		PlatformSpecificFactory.GetGoldPriceSetter().SetPrice(saleInfo.productId, output => price.text = output);
	}

	public void OnBuyClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);
		MakeOrder(saleInfo.packNum);
	}

	public override void Purge()
	{
		base.Purge();

		SoundController.PlaySound(AudioClipName.msg_wnd_close);
	}
}
