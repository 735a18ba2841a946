/*
 * Shared base for payment back ends. MakeOrder records the pack and the extra reward, the
 * Get...Amount helpers look up what a pack grants, and the On... handlers report the outcome to
 * analytics and open the result window. Pack contents are looked up in the gold shop table first,
 * then the sales table, then the special packs manager, with -1 meaning the pack was not found in
 * that source. Every amount is doubled while PaymentsMaker's X2 flag is on, so amounts must be
 * read before that flag is reset after the purchase ends.
 */
using System;
using UnityEngine;

public abstract class IPayments
{
	//Сообщаем о платеже
	public static event Action<int>

		OnPurchaseSuccess_Event = delegate { };

	public int packNum
	{
		get;
		protected set;
	}

	/// <summary>
	/// Платеж будет включать в себя это вознаграждение
	/// </summary>
	protected IPaymentModel additionalReward
	{
		get;
		private set;
	}

	protected string GetItemName(int packNum)
	{
		return "item_gold_" + GetGoldAmount(packNum);
	}

	public static string GetProductId(int packNum)
	{
		return "gold_pack_" + packNum;
	}

	/// <summary>
	/// Example: if GoldShopInfo returns -1 and SalesInfo returns 500, the result is 500, or 1000
	/// while the X2 flag is on. A pack missing from all three sources stays -1 and is not doubled.
	/// </summary>
	protected int GetGoldAmount(int packNum)
	{
		var amount = GoldShopInfo.GetGoldAmount(packNum);
		if (amount == -1)
		{
			amount = SalesInfo.GetGoldAmount(packNum);
		}

		if (amount == -1)
		{
			amount = SpecialPurchasePacksManager.Instance.GetGold(packNum);
		}

		if (amount != -1 && PaymentsMaker.I.X2EnabledOnCurrentPurchase)
		{
			amount *= 2;
		}

		return amount;
	}

	protected int GetLollipopAmount(int packNum)
	{
		var result = GoldShopInfo.GetLollipopAmount(packNum);
		if (result == -1)
		{
			result = SalesInfo.GetLollipopAmount(packNum);
		}

		if (result == -1)
		{
			result = SpecialPurchasePacksManager.Instance.GetLollipop(packNum);
		}

		if (result != -1 && PaymentsMaker.I.X2EnabledOnCurrentPurchase)
		{
			result *= 2;
		}

		return result;
	}

	protected int GetLollipopXAmount(int packNum)
	{
		var result = GoldShopInfo.GetLollipopXAmount(packNum);
		if (result == -1)
		{
			result = SalesInfo.GetLollipopXAmount(packNum);
		}

		if (result == -1)
		{
			result = SpecialPurchasePacksManager.Instance.GetLollipopX(packNum);
		}

		if (result != -1 && PaymentsMaker.I.X2EnabledOnCurrentPurchase)
		{
			result *= 2;
		}

		return result;
	}

	protected int GetUniversalBombAmount(int packNum)
	{
		var result = GoldShopInfo.GetUniversalBombAmount(packNum);
		if (result == -1)
		{
			result = SalesInfo.GetUniversalBombAmount(packNum);
		}

		if (result == -1)
		{
			result = SpecialPurchasePacksManager.Instance.GetUniversalBomb(packNum);
		}

		if (result != -1 && PaymentsMaker.I.X2EnabledOnCurrentPurchase)
		{
			result *= 2;
		}

		return result;
	}

	protected int GetColorBombAmount(int packNum)
	{
		var result = GoldShopInfo.GetColorBombAmount(packNum);
		if (result == -1)
		{
			result = SalesInfo.GetColorBombAmount(packNum);
		}

		if (result == -1)
		{
			result = SpecialPurchasePacksManager.Instance.GetColorBomb(packNum);
		}

		if (result != -1 && PaymentsMaker.I.X2EnabledOnCurrentPurchase)
		{
			result *= 2;
		}

		return result;
	}

	/// <summary>
	/// Lives come only from the sales table and are never doubled, unlike the other amounts.
	/// </summary>
	protected int GetUnlimitedLivesSeconds(int packNum)
	{
		var result = SalesInfo.GetUnlimitedLivesSeconds(packNum);
		return result;
	}

	/// <summary>
	/// Butterflies are looked up in two sources only; the special packs manager is not consulted.
	/// </summary>
	protected int GetButterfliesAmount(int packNum)
	{
		var result = GoldShopInfo.GetButterfliesAmount(packNum);
		if (result == -1)
		{
			result = SalesInfo.GetButterfliesAmount(packNum);
		}

		if (result != -1 && PaymentsMaker.I.X2EnabledOnCurrentPurchase)
		{
			result *= 2;
		}

		return result;
	}

	public virtual void MakeOrder(int packNum, Action success, Action failed, bool byAdvice = false, IPaymentModel additionalReward = null)
	{
		this.packNum = packNum;
		// Substituting an empty model lets subclasses add additionalReward fields without null
		// checks.
		this.additionalReward = additionalReward ?? new IPaymentModel();
	}

	protected void GALogEvent(string eventName)
	{
		if (GoogleAnalyticsV4.instance != null)
		{
			var marketPlatform = PlatformSpecificFactory.GetMarketPlatform().ToString();
			// The id is prefixed with "FB_" for Facebook users, otherwise with the market platform
			// name.
			var userId = (FacebookController.PlayerPrefsIsFbUser ? "FB_" : marketPlatform + "_") + PlayerProfile.PlayerPrefsUserId;
			var label = string.Format("User Id: {0}, packNum: {1}", userId, GetProductId(packNum));
			GoogleAnalyticsV4.instance.LogEvent("Payments_" + Application.platform, eventName, label, 1);
		}
	}

	public abstract bool IsAvailable
	{
		get;
	}

	public virtual void OnPurchaseSuccess()
	{
		OnPurchaseSuccess_Event(packNum);
		GALogEvent("PurchaseSuccess");
		// The gold is recomputed here rather than taken from a stored model, so it counts the
		// doubled amount only while the X2 flag is still on.
		PlayerProfile.GoldBoughtAmount += GetGoldAmount(packNum);
	}

	public virtual void OnPurchaseFailed()
	{
		GALogEvent("PurchaseFailed");
	}

	public virtual void OnPurchaseCanceled()
	{
		GALogEvent("PurchaseCancelled");
	}
	/// <summary>
	/// Проверяет, разрешено ли открывать окно PurchaseHandlerWindow
	/// </summary>
	private bool CanOpenHandlerWindow
	{
		get
		{
			// Outside these three scenes the result window is never opened.
			return SceneLoader.CurScene == Scenes.AdventureScene || SceneLoader.CurScene == Scenes.Game || SceneLoader.CurScene == Scenes.HolidayScene ;
		}
	}

	protected void OpenPurchaseHandlerWindow(bool success, IPaymentModel paymentModel)
	{
		if (CanOpenHandlerWindow)
		{
			WindowController.Instance.OpenWindowInSequence(PopupType.PurchaseHandlerWindow, WindowController.PreviousWindowType, new PurchaseHandlerModeld(success, paymentModel));
		}
	}
}
