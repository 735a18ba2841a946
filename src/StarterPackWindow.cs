/*
 * Starter pack offer: opening sets the static Shown flag and saves the shown date, runs a
 * countdown from the first launch date to that plus StarterPack.EVENT_DURATION, and fills both
 * price labels through the platform price setter. The old price is read from the
 * FakeOldStarterPack product, while buying orders the real StarterPack.
 */
using TMPro;
using UnityEngine;

public class StarterPackWindow : BonusEventsWindow
{
	[SerializeField] private TimerUI timer;

	[Space]
	[SerializeField] private TextMeshProUGUI oldPrice;
	[SerializeField] private TextMeshProUGUI newPrice;

	public static bool Shown { get; private set; }

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		Shown = true;
		SaveManager.SaveStarterPackShownDate();
		SoundController.PlaySound(AudioClipName.msg_wnd_open);
		var timerStart = SaveManager.GetFirstLaunchDate();
		var timerEnd = timerStart + StarterPack.EVENT_DURATION;
		timer.SetTimer(timerStart, timerEnd, "global_map.text_",
			() => timer.SetTimer(0, 0, "global_map.text_"));

		var priceSetter = PlatformSpecificFactory.GetGoldPriceSetter();
		// Prices arrive through callbacks, so each label is filled whenever its price is
		// delivered.
		priceSetter.SetPrice(IPayments.GetProductId(NSSingleton<SpecialPurchasePacksManager>.I.GetPackNum(SpecialPurchasePack.FakeOldStarterPack)), output => oldPrice.text = output);
		priceSetter.SetPrice(IPayments.GetProductId(NSSingleton<SpecialPurchasePacksManager>.I.GetPackNum(SpecialPurchasePack.StarterPack)), output => newPrice.text = output);
	}

	public void OnBuyClick()
	{
		MakeOrder(NSSingleton<SpecialPurchasePacksManager>.I.GetPackNum(SpecialPurchasePack.StarterPack));
	}

	public override void Purge()
	{
		base.Purge();

		SoundController.PlaySound(AudioClipName.msg_wnd_close);
	}
}
