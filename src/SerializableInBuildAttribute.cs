using System;

/// <summary>
/// Marks a field of an analytics event model that is sent with the event in a build.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SerializableInBuildAttribute : Attribute
{
}
