// Stand-in for Ultimate Mobile's UM_PurchaseResult: the outcome of one purchase flow.
public class UM_PurchaseResult
{
    public bool isSuccess;
    public int ResponceCode;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo;
}
