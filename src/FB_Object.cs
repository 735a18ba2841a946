/*
 * Mutable record of an object's identity, creation time and image URLs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FB_Object
{
	public string Id;
	public string Title;
	public string Type;
	public DateTime CreatedTime;
	public string CreatedTimeString;
	public List<string> ImageUrls = new List<string>();

	public void SetCreatedTime(string time_string)
	{
		CreatedTimeString = time_string;
		// Parse throws on null or unparseable text, after the raw string is already stored.
		CreatedTime = DateTime.Parse(time_string);
	}

	public void AddImageUrl(string url)
	{
		ImageUrls.Add(url);
	}
}
