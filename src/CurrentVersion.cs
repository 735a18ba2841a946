/*
 * Holds the build and client version strings and compares the client version with another dotted
 * version part by part.
 */
using System.Linq;
using UnityEngine;

public static class CurrentVersion
{
	public static readonly string BuildVersion = "75";
	public static readonly string ClientVersion = "0.1." + BuildVersion;

	public static string BuildVersionProperty
	{
		get
		{
			// Falls back to the player's Application.version when BuildVersion is empty.
			return string.IsNullOrEmpty(BuildVersion) ? Application.version : BuildVersion;
		}
	}

	public static bool IsActual(string compareWithVersion)
	{
		var clientVersionParts = GetPartsOfVersion(ClientVersion);
		var serverVersionParts = GetPartsOfVersion(compareWithVersion);

		int maximumVersionPartsNumber = Mathf.Max(clientVersionParts.Length, serverVersionParts.Length);

		for (int i = 0; i < maximumVersionPartsNumber; ++i)
		{
			if (i >= clientVersionParts.Length) return false;
			if (i >= serverVersionParts.Length) return true;
			var compareResult = clientVersionParts[i] - serverVersionParts[i];
			if (compareResult != 0)
			{
				if (compareResult > 0) return true;
				else return false;
			}
		}

		return true;
	}

	private static int[] GetPartsOfVersion(string version)
	{
		return version.Split('.').Select(x =>
		{
			var result = 0;
			// A part that is not numeric, such as "rc", counts as 0.
			int.TryParse(x, out result);
			return result;
		}).ToArray();
	}
}
