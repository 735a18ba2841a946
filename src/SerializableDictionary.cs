using System;
using System.Collections.Generic;

/// <summary>
/// A Dictionary that can be a serialized field (of a component or a ScriptableObject asset): the
/// engine reads it from the data as its key-value pairs, enum keys given by name. Closed
/// subclasses name the key and value types for the serializer. Its values are read by index
/// too (SettingsWindow), in the order the pairs were given.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public new List<TValue> Values
    {
        get { return new List<TValue>(base.Values); }
    }
}
