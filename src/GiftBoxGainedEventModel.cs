/*
 * Builds the gift box gained analytics event, recording the box id as an attribute and the respawn
 * count as a metric through the base class setters.
 */
using System;

public class GiftBoxGainedEventModel : AnalyticsEventModel
{
	[SerializableInBuild]
	public string GiftBoxId;
	[SerializableInBuild]
	public int RespawnCount;

	public GiftBoxGainedEventModel ( string giftBoxId, int respawnCount )
	{
		GiftBoxId=giftBoxId;

		EventName = AnalyticsEventName.gift_box_gained;
	
		SetAttribute( ref GiftBoxId, AnalyticsEventModelParameterName.QuestId, giftBoxId );
	

		SetMetric( ref RespawnCount, AnalyticsEventModelParameterName.Count, respawnCount );
	}
}
