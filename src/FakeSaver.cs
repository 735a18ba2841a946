/*
 * Keeps saver values only in memory, boxed in a single dictionary, so everything is lost when the
 * instance goes away. SaveChanges does nothing because there is nothing to write.
 */
using System.Collections.Generic;

public class FakeSaver : ISaver
{
	private Dictionary<string,object> mDict;

	public FakeSaver()
	{
		mDict = new Dictionary<string, object> ();
	}

	public bool HasKey(string key)
	{
		return mDict.ContainsKey (key);
	}

	public void SaveChanges()
	{
	}

	/// <summary>
	/// Deleting a key that is not present does nothing.
	/// </summary>
	public void Delete(string key)
	{
		if (mDict.ContainsKey (key))
			mDict.Remove (key);
	}

	public void DeleteAll()
	{
		mDict.Clear ();
	}

	public void SaveInt (string key, int value)
	{
		fSet (key, value);
	}

	public int GetInt (string key, int defVal = 0)
	{
		return fGet<int> (key, defVal);
	}

	public void SaveFloat (string key, float value)
	{
		fSet (key, value);
	}

	public float GetFloat (string key, float defVal = 0)
	{
		return fGet<float> (key, defVal);
	}

	public void SaveString (string key, string value)
	{
		fSet (key, value);
	}

	public string GetString (string key, string defVal = null)
	{
		return fGet<string> (key, defVal);
	}

	public void SaveBool (string key, bool value)
	{
		fSet (key, value);
	}

	public bool GetBool (string key, bool defVal = false)
	{
		return fGet<bool> (key, defVal);
	}

	/// <summary>
	/// Overwrites an existing key whatever type it held before. SaveInt("k", 1) followed by
	/// SaveString("k", "a") leaves "a".
	/// </summary>
	private void fSet(string key, object value)
	{
		if (mDict.ContainsKey (key))
			mDict [key] = value;
		else
			mDict.Add (key, value);
	}

	/// <summary>
	/// The cast unboxes, so the requested type must match the stored one exactly. SaveInt("k", 1)
	/// followed by GetFloat("k") throws InvalidCastException.
	/// </summary>
	private type fGet<type>(string key, type defVal)
	{
		return mDict.ContainsKey (key) ? (type)mDict [key] : defVal;
	}
}
