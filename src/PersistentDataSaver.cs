/*
 * Keeps saver values in a DataModel that LitJson serializes to JSON inside a PersistentFile. The
 * constructor loads the file once. Every Save*, Delete and DeleteAll call then rewrites the whole
 * model, so there is no separate step needed to persist a change. DataModel stores each value type
 * in its own dictionary and allows a key under only one type at a time.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PersistentDataSaver : ISaver
{
    private const string DATA_FILE_NAME = "PersistentData";
    private DataModel data = new DataModel();
    private PersistentFile file = new PersistentFile(DATA_FILE_NAME, true);

    /// <summary>
    /// When GetContent reports failure, the empty model from the field initializer stays in place.
    /// </summary>
    public PersistentDataSaver()
    {
        string content;
        if(file.GetContent(out content, false))
        {
            data = JsonMapper.ToObject<DataModel>(content);
        }
    }

    public bool HasKey(string key)
    {
        return data.HasKey(key);
    }

    public void SaveChanges()
    {
        file.SetContent(JsonMapper.ToJson(data));
    }

    /// <summary>
    /// A missing key returns early, so the file is not rewritten for a no-op.
    /// </summary>
    public void Delete(string key)
    {
        if (!data.HasKey(key))
            return;

        data.Remove(key);
        SaveChanges();
    }

    public void DeleteAll()
    {
        data.Clear();
        SaveChanges();
    }

    public void SaveInt(string key, int value)
    {
        data.Set(key, value);
        SaveChanges();
    }

    /// <summary>
    /// The indexer returns a boxed value. If the key holds a float, string or bool, this cast
    /// throws InvalidCastException.
    /// </summary>
    public int GetInt(string key, int defVal = 0)
    {
        if (!data.HasKey(key))
            return defVal;

        return (int)data[key];
    }

    public void SaveFloat(string key, float value)
    {
        data.Set(key, value);
        SaveChanges();
    }

    public float GetFloat(string key, float defVal = 0f)
    {
        if (!data.HasKey(key))
            return defVal;
        
        return (float)data[key];
    }

    public void SaveString(string key, string value)
    {
        data.Set(key, value);
        SaveChanges();
    }

    /// <summary>
    /// Returns the text form of whatever type the key holds. A key saved with SaveInt(…, 5) reads
    /// back as "5".
    /// </summary>
    public string GetString(string key, string defVal = null)
    {
        if (!data.HasKey(key))
            return defVal;

        return data[key].ToString();
    }

    public void SaveBool(string key, bool value)
    {

        data.Set(key, value);
        SaveChanges();
    }

    public bool GetBool(string key, bool defVal = false)
    {
        if (!data.HasKey(key))
            return defVal;

        return (bool)data[key];        
    }

    /// <summary>
    /// Uses four typed dictionaries rather than one object dictionary so that each value keeps its
    /// concrete type through JSON serialization.
    /// </summary>
    private class DataModel
    {
        public Dictionary<string, int> Ints = new Dictionary<string, int>();
        public Dictionary<string, float> Floats = new Dictionary<string, float>();
        public Dictionary<string, string> Strings = new Dictionary<string, string>();
        public Dictionary<string, bool> Bools = new Dictionary<string, bool>();

        public bool HasKey(string key)
        {
            return Ints.ContainsKey(key) || Floats.ContainsKey(key)
                || Strings.ContainsKey(key) || Bools.ContainsKey(key);
        }

        /// <summary>
        /// The HasKeyExcluded* helpers report whether the key already exists under a type other
        /// than the one being set. The Set overloads use them to keep every key in a single
        /// dictionary.
        /// </summary>
        private bool HasKeyExcludedInt(string key)
        {
            return Floats.ContainsKey(key) || Strings.ContainsKey(key) || Bools.ContainsKey(key);
        }

        private bool HasKeyExcludedFloat(string key)
        {
            return Ints.ContainsKey(key) || Strings.ContainsKey(key) || Bools.ContainsKey(key);
        }

        private bool HasKeyExcludedString(string key)
        {
            return Ints.ContainsKey(key) || Floats.ContainsKey(key) || Bools.ContainsKey(key);
        }

        private bool HasKeyExcludedBool(string key)
        {
            return Ints.ContainsKey(key) || Floats.ContainsKey(key) || Strings.ContainsKey(key);
        }

        /// <summary>
        /// Removes the key from the first dictionary that contains it. Removing from one dictionary
        /// is enough because Set keeps each key in only one.
        /// </summary>
        public void Remove(string key)
        {
            if (Ints.ContainsKey(key))
                Ints.Remove(key);
            else if (Floats.ContainsKey(key))
                Floats.Remove(key);
            else if (Strings.ContainsKey(key))
                Strings.Remove(key);
            else if (Bools.ContainsKey(key))
                Bools.Remove(key);
        }
        
        public void Clear()
        {
            Ints.Clear();
            Floats.Clear();
            Strings.Clear();
            Bools.Clear();
        }

        /// <summary>
        /// Checks Ints, Floats, Strings and Bools in that order and returns null when no dictionary
        /// has the key.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (Ints.ContainsKey(key))
                    return Ints[key];
                if (Floats.ContainsKey(key))
                    return Floats[key];
                if (Strings.ContainsKey(key))
                    return Strings[key];
                if (Bools.ContainsKey(key))
                    return Bools[key];
                return null;
            }
        }

        /// <summary>
        /// Setting a key again with the same type overwrites it. Using another type throws:
        /// SaveInt("a", 1) followed by SaveFloat("a", 2f) throws.
        /// </summary>
        public void Set(string key, int value)
        {
            if (HasKeyExcludedInt(key))
                throw new Exception("Key for another type already exists");
            Ints[key] = value;
        }

        public void Set(string key, float value)
        {
            if (HasKeyExcludedFloat(key))
                throw new Exception("Key for another type already exists");
            Floats[key] = value;
        }

        public void Set(string key, bool value)
        {
            if (HasKeyExcludedBool(key))
                throw new Exception("Key for another type already exists");
            Bools[key] = value;
        }

        public void Set(string key, string value)
        {
            if (HasKeyExcludedString(key))
                throw new Exception("Key for another type already exists");
            Strings[key] = value;
        }

        
    }
}
