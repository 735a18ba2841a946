/*
 * Entry point for purchases: Initialize picks the platform payment system, and MakeOrder forwards
 * each order to it with this class's handlers as callbacks.
 */
using UnityEngine;

public class PaymentsMaker : SSingleton<PaymentsMaker>
{
	private IPayments payments;

	public bool IsAvailable
	{
		get { return payments.IsAvailable; }
	}

	/// <summary>
	/// Will enable x2 for purchase when it's time to make it
	/// </summary>
	public bool X2EnabledOnCurrentPurchase;

	private void Awake()
	{
	}

	public void Initialize()
	{
		payments = PlatformSpecificFactory.CreatePaymentSystem();
		NSSingleton<SpecialPurchasePacksManager>.I.Init();
	}

	public void MakeOrder(int packNum, bool byAdvice = false, IPaymentModel additionalReward = null)
	{
		payments.MakeOrder(packNum, OnPurchaseSuccess, OnPurchaseFailed, byAdvice, additionalReward);
	}

	private void OnPurchaseSuccess()
	{
		Debug.Log("PurchaseSuccess");
		payments.OnPurchaseSuccess();
		// The X2 flag is cleared only after the payment handler runs, because its amount helpers
		// still read it.
		X2EnabledOnCurrentPurchase = false;
	}

	private void OnPurchaseFailed()
	{
		Debug.Log("PurchaseFailed");
		payments.OnPurchaseFailed();
		X2EnabledOnCurrentPurchase = false;
	}

	private void OnPurchaseCanceled()
	{
		Debug.Log("PurchaseCanceled");
		payments.OnPurchaseCanceled();
		X2EnabledOnCurrentPurchase = false;
	}
}
