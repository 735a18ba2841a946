/// <summary>
/// Carries a purchase outcome to PurchaseHandlerWindow: a success flag, the payment model and an
/// optional booster type.
/// </summary>
public class PurchaseHandlerModeld
{
    public bool Success;
    public BoosterType? TargetBoosterType;
    public IPaymentModel PaymentModel;

    public PurchaseHandlerModeld(bool success, IPaymentModel model, BoosterType? boosterType = null)
    {
        Success = success;
        PaymentModel = model;
        TargetBoosterType = boosterType;
    }
}
