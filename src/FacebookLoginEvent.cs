/// <summary>
/// Builds a facebook_login event whose extra attribute, CommonStringAttribute, holds the given user
/// id.
/// </summary>
public class FacebookLoginEvent : AnalyticsEventModel
{
   public string CommonStringAttribute;
   
   public FacebookLoginEvent(string userId)
   {
      EventName = AnalyticsEventName.facebook_login;
      SetAttribute(ref CommonStringAttribute, AnalyticsEventModelParameterName.CommonStringAttribute.ToString(), userId);
   }
}
