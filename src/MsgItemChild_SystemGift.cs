using System;
using LitJson;

/// <summary>
/// Message row of a gift from the game: the gift's contents come in the message text as JSON.
/// </summary>
public class MsgItemChild_SystemGift : MsgItemChild
{
    public GiftInfo giftInfo;

    public void ParseGiftInfo(string message)
    {
        giftInfo = JsonMapper.ToObject<GiftInfo>(message);
    }

    /// <summary>
    /// What a gift gives, and until when (maxDate_UTCSeconds, 0 for no end); an expired gift gives
    /// nothing.
    /// </summary>
    public class GiftInfo
    {
        public int goldAmount;
        public int livesAmount;
        public int lollypopGoldAmount;
        public int lollypopSilverAmount;
        public int colorBombAmount;
        public int universalBombAmount;
        public int butterflyAmount;
        public long maxDate_UTCSeconds;

        public bool IsActual
        {
            get { return maxDate_UTCSeconds == 0 || TimeManager.UtcNow < DateTime.MinValue.Add(new TimeSpan(maxDate_UTCSeconds * TimeSpan.TicksPerSecond)); }
        }

        public int ActualAmount(int amount)
        {
            return IsActual ? amount : 0;
        }
    }
}
