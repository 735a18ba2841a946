/*
 * Wraps a list of card collections for Unity JSON round trips; FromJson returns a default holding
 * one Paris collection with no elements when the input is null or empty or JsonUtility throws,
 * logging the failing text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CardCollections
{
	public List<CardCollection> Collections;

	/// <summary>
	/// Built fresh on each read, so a caller may edit the returned fallback without changing the
	/// next one.
	/// </summary>
	private static CardCollections Default
	{
		get
		{
			var defaultCollections = new CardCollections();
			defaultCollections.Collections = new List<CardCollection>()
			{
				new CardCollection()
				{
					Type = CardCollectionType.Paris,
					Elements = new List<CardCollectionElement>()
				}
			};

			return defaultCollections;
		}
	}

	public static CardCollections FromJson(string json)
	{
		if (String.IsNullOrEmpty(json))
			return Default;

		try
		{
			return JsonUtility.FromJson<CardCollections>(json);
		}
		catch (Exception e)
		{
			Debug.LogError("Error parsing collections json : " + json + ". Exception message : " + e.Message);
			return Default;
		}
	}

	public string ToJson()
	{
		return JsonUtility.ToJson(this);
	}
}
