// Stand-in for Ultimate Mobile's UM_InAppPurchaseManager: a local store that connects, lists the game's products and leaves every purchase unpaid.
using System;
using System.Collections.Generic;

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    // Google Play's response code for a purchase the user did not complete.
    private const int UserCanceledCode = 1;

    // Stand-in only, for tests: when true a purchase comes back paid. Off by default.
    public static bool StandInPurchasesSucceed;

    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction = delegate { };
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction = delegate { };

    private bool _IsInited;

    public bool IsInited
    {
        get
        {
            return _IsInited;
        }
    }

    public bool IsPurchasingAvailable
    {
        get
        {
            return _IsInited;
        }
    }

    public List<UM_InAppProduct> InAppProducts
    {
        get
        {
            return UltimateMobileSettings.Instance.InAppProducts;
        }
    }

    public void Init()
    {
        _IsInited = true;
        OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true });
    }

    // The local store has nothing newer than the listed products; a manager not yet connected connects.
    public void TryGetProducts()
    {
        if (!_IsInited)
        {
            Init();
        }
    }

    public void Purchase(string productId)
    {
        var result = new UM_PurchaseResult();
        result.product = UltimateMobileSettings.Instance.GetProductById(productId) ?? new UM_InAppProduct { id = productId };
        if (StandInPurchasesSucceed)
        {
            result.isSuccess = true;
            result.Google_PurchaseInfo = new GooglePurchaseTemplate { token = Guid.NewGuid().ToString("N") };
        }
        else
        {
            result.ResponceCode = UserCanceledCode;
        }
        OnPurchaseFlowFinishedAction(result);
    }
}
