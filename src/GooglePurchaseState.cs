/// <summary>
/// PURCHASED is 0, so an unset GooglePurchaseState reads as purchased.
/// </summary>
public enum GooglePurchaseState
{
    PURCHASED = 0,
    CANCELED = 1,
    REFUNDED = 2
}
