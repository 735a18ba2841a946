/*
 * Holds a message-refresh timeout and a last-received time, exposes the current UTC time, and
 * always reports that messages cannot be updated.
 */
using System;
using UnityEngine;

public class TimeManager : SSingleton<TimeManager>
{
	public int UpdateMessagesTimeoutInSeconds = 60;

	//utc time
	public static DateTime UtcNow { get { return DateTime.UtcNow; } }

	public DateTime LastMessagesRecievedTime { get; set; }
	public bool CanUpdateMessages 
	{ 
		get 
		{ 
			return false;
		} 
	}
}
