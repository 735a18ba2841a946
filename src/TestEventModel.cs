/// <summary>
/// Builds a test_event whose single extra attribute, Message, holds the given text.
/// </summary>
public class TestEventModel : AnalyticsEventModel
{
   public string Message;

   public TestEventModel(string message)
   {
      EventName = AnalyticsEventName.test_event;
      SetAttribute(ref Message, AnalyticsEventModelParameterName.Message.ToString(), message);
   }
}
