/// <summary>
/// Saved purchase record holding a gold amount and a purchase type string, which default to zero
/// and empty.
/// </summary>
public class PurchaseSaveInfo {
	public int Gold   = 0;
	public string PurchaseType = string.Empty;
}
