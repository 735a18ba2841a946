/*
 * Data shapes that HolidayController reads from and writes to JSON with LitJson: the event window,
 * reward amounts and the level numbers that the holiday's levels map to.
 */
using System;
using System.Collections.Generic;

public class HolidayModel
{
	public string			Type { get; set; }
	public DateTime		StartDate { get; set; }
	public DateTime		FinishDate { get; set; }
	public HolidayReward	Reward { get; set; }
	public List<int>		LevelNumbers { get; set; }
}

public class HolidayReward
{
	public int	UnlimitLivesHours { get; set; }
	public int	Gold { get; set; }
	public int	LollipopBonusAmount { get; set; }
	public int	LollipopXBonusAmount { get; set; }
}
