/// <summary>
/// A purchase as the backend checks it (PostVerificatePurchase).
/// </summary>
public interface IPurchaseVerificationModel
{
}

/// <summary>
/// Carries no data; MobileBilling sends it on every platform except Android.
/// </summary>
public class FakeVerificationModel : IPurchaseVerificationModel
{
	public FakeVerificationModel()
	{
		
	}
}

/// <summary>
/// Filled from the Google purchase token and the pending MobilePaymentModel.
/// </summary>
public class AndroidVerificationModel : IPurchaseVerificationModel
{
	public string Token;
	public string PurchaseId;
	public string SocialNetworkType;
	public int Gold;
	public double Price;
	public string Currency;
	public bool IsSale5Min;
	public bool ByAdvice;
}
