using System;
using System.Collections.Generic;

/// <summary>
/// A Dictionary that can be a serialized field (of a component or a ScriptableObject asset): the
/// engine reads it from the data as its key-value pairs, enum keys given by name. Closed
/// subclasses name the key and value types for the serializer. Its values are read by index
/// too (SettingsWindow), in the order the pairs were given, and a value gives the key that holds it
/// (Board finds an item's cell so), or the key type's default where no key does.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public new List<TValue> Values
    {
        get { return new List<TValue>(base.Values); }
    }

    public TKey this[TValue value]
    {
        get
        {
            foreach (var pair in this)
            {
                if (Equals(pair.Value, value))
                    return pair.Key;
            }
            return default(TKey);
        }
    }
}
