public class ButtonPressedEvent : AnalyticsEventModel
{
   public string CommonStringAttribute;
   
   public ButtonPressedEvent(string buttonName)
   {
      EventName = AnalyticsEventName.button_pressed;
      SetAttribute(ref CommonStringAttribute, AnalyticsEventModelParameterName.CommonStringAttribute.ToString(), buttonName);
   }
}
