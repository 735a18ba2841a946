public class BlockerOpenedEventModel : AnalyticsEventModel
{
   public string BlockerType;
   public int WorldNumber;

   public BlockerOpenedEventModel(string blockerType, int worldNumber)
   {
      EventName = AnalyticsEventName.blocker_opened;

      SetAttribute(ref BlockerType, AnalyticsEventModelParameterName.BlockerType.ToString(), blockerType);

      SetMetric(ref WorldNumber, AnalyticsEventModelParameterName.WorldNumber.ToString(), worldNumber);
   }
}
