/*
 * Holds an event's start and end; the string constructor parses French-culture, day-first dates,
 * and Expired checks whether UTC now is past the end.
 */
using System;
using System.Globalization;

public class BonusEventDuration
{
	private DateTime start;
	private DateTime end;
	private IFormatProvider culture = new CultureInfo("fr-FR", true);

	public BonusEventDuration(string startString, string endString)
	{
		start = ParseDate(startString);
		end = ParseDate(endString);
	}

	public BonusEventDuration(DateTime startDate, DateTime endDate)
	{
		start = startDate;
		end = endDate;
	}

	public DateTime StartDate
	{
		get { return start; }
	}

	public DateTime EndDate
	{
		get { return end; }
	}

	public bool Expired
	{
		get { return DateTime.UtcNow > end; }
	}

	private DateTime ParseDate(string date)
	{
		// AssumeLocal does not convert to UTC, so the parsed clock time is later compared as is
		// against DateTime.UtcNow.
		return DateTime.Parse(date, culture, DateTimeStyles.AssumeLocal);
	}
}
