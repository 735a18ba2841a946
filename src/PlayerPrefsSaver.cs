/*
 * Forwards each saver call to Unity PlayerPrefs. Writes stay with PlayerPrefs until SaveChanges
 * calls PlayerPrefs.Save.
 */
using UnityEngine;

public class PlayerPrefsSaver : ISaver 
{
	public PlayerPrefsSaver()
	{
	}

	public void SaveChanges()
	{
		PlayerPrefs.Save();
	}

	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public void Delete(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	public void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
	}

	public int GetInt(string key, int defVal = 0)
	{
		return PlayerPrefs.GetInt (key, defVal);
	}

	public void SaveFloat (string key, float value)
	{
		PlayerPrefs.SetFloat (key, value);
	}

	public float GetFloat(string key, float defVal = 0)
	{
		return PlayerPrefs.GetFloat (key, defVal);
	}

	public void SaveString (string key, string value)
	{
		PlayerPrefs.SetString (key, value);
	}

	public string GetString(string key, string defVal = null)
	{
		return PlayerPrefs.GetString (key, defVal);
	}

	/// <summary>
	/// PlayerPrefs has no bool type, so a bool is stored as the int 1 or 0.
	/// </summary>
	public void SaveBool(string key, bool value)
	{
		PlayerPrefs.SetInt (key, value ? 1 : 0);
	}

	/// <summary>
	/// The default is converted to 1 or 0 before the read. Any stored value other than 0 reads back
	/// as true, so a stored 5 gives true.
	/// </summary>
	public bool GetBool(string key, bool defVal = false)
	{
		return PlayerPrefs.GetInt (key, defVal ? 1 : 0) == 0 ? false : true;
	}
}
