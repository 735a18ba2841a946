/// <summary>
/// Builds a gold_spent event with the booster type's member name and the holiday type as
/// attributes, and PurchasedGold, GivenGold, Level and ByAdvice as int metrics. The constructor
/// takes byAdvice before level, the reverse of the field order, so callers must pass them in that
/// order.
/// </summary>
public class GoldSpentEventModel : AnalyticsEventModel
{
    public string BoosterType;
    public string HolidayType;
    public int PurchasedGold;
    public int GivenGold;
    public int Level;
    public int ByAdvice;

    public GoldSpentEventModel(BoosterType boosterType, int purchasedGold, int givenGold, int byAdvice, int level, string holidayType)
    {
        EventName = AnalyticsEventName.gold_spent;

        SetAttribute(ref BoosterType, AnalyticsEventModelParameterName.BoosterType.ToString(), boosterType.ToString());
        SetAttribute(ref HolidayType, AnalyticsEventModelParameterName.HolidayType.ToString(), holidayType);

        SetMetric(ref PurchasedGold, AnalyticsEventModelParameterName.PurchasedGold.ToString(), purchasedGold);
        SetMetric(ref GivenGold, AnalyticsEventModelParameterName.GivenGold.ToString(), givenGold);
        SetMetric(ref Level, AnalyticsEventModelParameterName.Level.ToString(), level);
        SetMetric(ref ByAdvice, AnalyticsEventModelParameterName.ByAdvice.ToString(), byAdvice);
    }
}
