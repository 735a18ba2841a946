using System;
using System.Collections.Generic;

/// <summary>
/// What InAppPurchasesInitWindow checks and does: the products that need a store price, whether to
/// open in the failed state, and what to run and how many windows to close once prices are there.
/// </summary>
public class InAppPurchasesInitWindowParam
{
    public bool ShowAsFailed;
    public bool CloseOnSuccess;
    public Action OnSuccess;
    public Action OnFail;
    public List<string> ProductsToCheck;
    public int CloseWindowsCountIfReconnected;

    public InAppPurchasesInitWindowParam(bool showAsFailed, bool closeOnSuccess, Action onSuccess, Action onFail, List<string> productsToCheck, int closeWindowsCountIfReconnected)
    {
        ShowAsFailed = showAsFailed;
        CloseOnSuccess = closeOnSuccess;
        OnSuccess = onSuccess;
        OnFail = onFail;
        ProductsToCheck = productsToCheck;
        CloseWindowsCountIfReconnected = closeWindowsCountIfReconnected;
    }
}
