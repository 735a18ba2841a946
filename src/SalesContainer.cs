/*
 * Serializable data for sale offers: a container of SaleInfo entries, each holding pack contents,
 * display keys, image sources and an optional date window.
 */
using System;
using UnityEngine;

[Serializable]
public class SalesContainer
{
	public SaleInfo[] items;
}

[Serializable]
public class SaleInfo
{
	public int packNum;

	public string saleId;
	public string productId;
	public string savePercent;
	public int duration;

	public int goldAmount;
	public int lollipopAmount;
	public int lollipopXAmount;
	public int universalBombAmount;
	public int colorBombAmount;
	public int unlimitedLivesSeconds;
	public int butterfliesAmount;

	public string widgetKey;
	public string nameKey;
	public string descriptionKey;

	public string imageUrl;
	public string imageFileName;
	/// <summary>
	/// NonSerialized fields exist only at runtime and are never read from or written with the data.
	/// </summary>
	[NonSerialized] public Sprite image;
	public string iconUrl;
	public string iconFileName;
	[NonSerialized] public Sprite icon;
	[NonSerialized] public bool shown;
	public int timeAfterStarterPackBought;
	public int timeAfterStarterPackPassed;

	public long minDate_UTCSeconds;
	public long maxDate_UTCSeconds;

	public bool MinDateIsSet
	{
		// Zero means no date was given.
		get { return minDate_UTCSeconds != 0; }
	}

	public bool MaxDateIsSet
	{
		get { return maxDate_UTCSeconds != 0; }
	}

	public DateTime MinDate
	{
		get
		{
			// Seconds are counted from DateTime.MinValue, so a value of 60 gives DateTime.MinValue
			// plus one minute.
			var epoch = DateTime.MinValue;
			return epoch.Add(new TimeSpan(minDate_UTCSeconds * TimeSpan.TicksPerSecond));
		}
	}

	public DateTime MaxDate
	{
		get
		{
			var epoch = DateTime.MinValue;
			return epoch.Add(new TimeSpan(maxDate_UTCSeconds * TimeSpan.TicksPerSecond));
		}
	}
}
