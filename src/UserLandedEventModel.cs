/// <summary>
/// Builds a user_landed event with three string attributes, SN, Referrer and Language, taken in
/// that constructor order, and no metrics.
/// </summary>
public class UserLandedEventModel : AnalyticsEventModel
{
    public string SN;
    public string Referrer;
    public string Language;

    public UserLandedEventModel(string socialNetwork, string referrer, string language)
    {
        EventName = AnalyticsEventName.user_landed;
        SetAttribute(ref SN, AnalyticsEventModelParameterName.SN.ToString(), socialNetwork);
        SetAttribute(ref Referrer, AnalyticsEventModelParameterName.Referrer.ToString(), referrer);
        SetAttribute(ref Language, AnalyticsEventModelParameterName.Language.ToString(), language);
    }
}
