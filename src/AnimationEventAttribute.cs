using System;

/// <summary>
/// Marker attribute for methods called from an animation clip's event. It carries no data.
/// </summary>
[AttributeUsage( AttributeTargets.Method )]
public class AnimationEventAttribute : Attribute
{
}
