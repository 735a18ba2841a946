/*
 * Marker attribute with no data, allowed only on methods.
 */
using System;

[AttributeUsage( AttributeTargets.Method )]
public class UICallback : Attribute
{
}
