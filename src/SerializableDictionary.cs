using System;
using System.Collections.Generic;

/// <summary>
/// A Dictionary that can be a serialized field (of a component or a ScriptableObject asset): the
/// engine reads it from the data as its key-value pairs, enum keys given by name. Closed
/// subclasses name the key and value types for the serializer.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
