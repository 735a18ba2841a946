// Stand-in for Stan's Assets' GooglePurchaseTemplate: the Google Play receipt of a purchase.
public class GooglePurchaseTemplate
{
    public string token;
}
