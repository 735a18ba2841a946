// Stand-in for Ultimate Mobile's UM_BillingConnectionResult: whether the store connection succeeded.
public class UM_BillingConnectionResult
{
    public bool isSuccess;
}
