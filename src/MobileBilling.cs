/*
 * Wraps the UM in-app purchase manager. Awake subscribes to its events, StartBillingManager
 * initialises it and starts polling for prices, and Purchase stores the pending payment model and
 * callbacks, then asks the manager to buy once it is ready. A finished purchase flow is verified
 * with the backend, after which the stored success or failure callback runs and a statistics
 * record is posted. Only one purchase is tracked at a time, since a new Purchase call overwrites
 * the stored model and callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MobileBilling : SSingleton<MobileBilling>
{
	/// <summary>
	/// Number of one-second polls WaitingInitializationAction makes before giving up.
	/// </summary>
	private const int INITIALIZATION_TIMEOUT = 20;

	private MobilePaymentModel paymentModel;

	private Action purchaseSucceed;
	private Action purchaseFailed;

	private IEnumerator cor_TryGetProducts;

	/// <summary>
	/// Product ids whose payment error has already been reported; kept for the object's lifetime,
	/// so each product's error is sent at most once.
	/// </summary>
	private List<string> loggedErrorPruducts = new List<string>();

	private bool managerInited
	{
		get { return UM_InAppPurchaseManager.Instance.IsInited; }
	}

	private void Awake()
	{
		EventsSubscription();
	}

	public void StartBillingManager()
	{
		Initialize();
	}

	private void EventsSubscription()
	{
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnConnectFinished;

		// Both connect handlers remove themselves on their first call, so they see only the first
		// connection result.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
	}

	private void Initialize()
	{
		UM_InAppPurchaseManager.Instance.Init();

		//Пытаемся узнать текущие цены товаров. Если цены недоступны - можно покупать не будет (блокируется кнопка покупки)
		if (cor_TryGetProducts == null)
		{
			// Storing the enumerator keeps a later Initialize call from starting a second polling
			// loop.
			cor_TryGetProducts = TryGetProducts_Cor();
			StartCoroutine(cor_TryGetProducts);
		}
	}

	IEnumerator TryGetProducts_Cor()
	{
		//IPriceSetter.ExamplePrices has priority over actual prices (field 'GoldPriceSetter'), so we have to wait
		yield return null;

		var priceSetter = PlatformSpecificFactory.GetGoldPriceSetter();
		// The query is deferred, so the product list is re-enumerated on every check.
		var products = BuyGoldWindow.GetActualItems().Select(a => a.productId);
		while (true)
		{
			yield return new WaitForSeconds(1f);
			// Polls once a second until every product has its own price, asking the manager to
			// refetch products in the meantime; there is no upper limit on attempts.
			if (products.All(a => priceSetter.UniquePriceExists(a)))
				yield break;
			if (UM_InAppPurchaseManager.HasInstance)
				UM_InAppPurchaseManager.Instance.TryGetProducts();
		}
	}

	private void PurchaseSucced(UM_PurchaseResult result)
	{
		if (purchaseSucceed != null)
			purchaseSucceed();

		PostSuccessfullPurchaseLog(result);
		Debug.Log("Product " + result.product.id + " purchase Success");
	}

	private void PurchaseFailed(UM_PurchaseResult result)
	{
		if (purchaseFailed != null)
			purchaseFailed();

		// The error statistics use the stored paymentModel rather than the result, and are skipped
		// for products already reported.
		PostPurchaseErrorLog(paymentModel);
		RequestController.PostLogError("GP purchase " + result.product.id + " failed: " + result.ResponceCode);
		Debug.Log("Product " + result.product.id + " purchase Failed: " + result.ResponceCode);
	}

	private void VerifyPurchase(UM_PurchaseResult result)
	{
		// Backend verification decides the outcome; both response paths ignore the returned string
		// and forward the original result.
		RequestController.PostVerificatePurchase(GetVerificationModel(result), str => { PurchaseSucced(result); }, str => { PurchaseFailed(result); });
	}

	private IPurchaseVerificationModel GetVerificationModel(UM_PurchaseResult result)
	{
		// Only Android sends real purchase data; iPhone, WP8 and any other platform send an empty
		// FakeVerificationModel.
		if (Application.platform == RuntimePlatform.Android)
		{
			return new AndroidVerificationModel
			{
				Token = result.Google_PurchaseInfo.token,
				PurchaseId = paymentModel.ProductId,
				SocialNetworkType = SingleScript<AuthProvider>.Instance.SocialNetwork.ToString(),
				Gold = paymentModel.Gold,
				Price = paymentModel.Price,
				Currency = paymentModel.Currency,
				IsSale5Min = paymentModel.IsSale5Min,
				ByAdvice = paymentModel.ByAdvice
			};
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return new FakeVerificationModel();
		}
		else if (Application.platform == RuntimePlatform.WP8Player)
		{
			return new FakeVerificationModel();
		}
		//Не поддерживаемая платформа
		return new FakeVerificationModel();
	}

	private void PostSuccessfullPurchaseLog(UM_PurchaseResult result)
	{
		RequestController.PostStatisticsLog(new PurchaseEventModel(result.product.ActualPriceValue, 1, result.product.Title, result.product.id, result.product.CurrencyCode), Assets.Scripts.System.AnalyticsReportType.PurchaseEvent);
	}

	private void PostPurchaseErrorLog(MobilePaymentModel model)
	{
		if (!fCanLogPurchaseError(model))
		{
			Debug.Log("***This purchase error has already been logged!");
			return;
		}
		var item = UltimateMobileSettings.Instance.GetProductById(model.ProductId);
		RequestController.PostStatisticsLog(new PaymentErrorEventModel(model.Gold, (float)model.Price, item.Title, model.ProductId, model.Currency), Assets.Scripts.System.AnalyticsReportType.PaymentErrorEvent);
		loggedErrorPruducts.Add(model.ProductId);
	}

	private bool fCanLogPurchaseError(MobilePaymentModel model)
	{
		return !loggedErrorPruducts.Contains(model.ProductId);
	}

	public void Purchase(MobilePaymentModel paymentModel, Action success, Action failed)
	{
		this.paymentModel = paymentModel;
		purchaseSucceed = success;
		purchaseFailed = failed;
		// The purchase request is deferred until the manager reports it is initialised.
		StartCoroutine(WaitingInitializationAction(() =>
			{
				UM_InAppPurchaseManager.Instance.Purchase(paymentModel.ProductId);
			}));
	}

	private void OnConnectFinished(UM_BillingConnectionResult result)
	{
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnConnectFinished;

		if (result.isSuccess)
		{
			return;
		}
	}

	private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
	{
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;

		if (result.isSuccess)
		{
			Debug.Log("Connected");
		}
		else
		{
			Debug.Log("Failed to connect");
		}
	}

	private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
	{
		if (result.isSuccess)
		{
			// A successful store flow still goes through backend verification, while an
			// unsuccessful one fails at once.
			VerifyPurchase(result);
		}
		else
		{
			PurchaseFailed(result);
		}
	}

	private IEnumerator WaitingInitializationAction(Action action)
	{
		float timer = 0f;

		while (timer < INITIALIZATION_TIMEOUT)
		{
			// timer counts polls, not elapsed time; with one-second waits the action gets about
			// twenty chances. On timeout only an error is logged.
			timer++;
			if (this.managerInited && action != null)
			{
				action();
				yield break;
			}

			yield return new WaitForSeconds(1);
		}

		Debug.LogError("Billing manager initialization timeout!");
	}
}
