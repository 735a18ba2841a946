/// <summary>
/// Splits gold into purchased and given amounts and keeps an issue date as a string that starts
/// empty.
/// </summary>
public class GoldInfo {

	public int PurchasedGold;
	public int GivenGold;
	public string GoldIssueDate = string.Empty;
}
