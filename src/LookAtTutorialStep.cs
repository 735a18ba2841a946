/*
 * Message step that also circles a target and animates an upward pointer at it, both reading the
 * position from the same function.
 */
using System;
using UnityEngine;

public class LookAtTutorialStep : MessageTutorialStep
{
	private const float POINTER_OFFSET_FACTOR = 1.35f;

	private const float POINTER_SPEED_FACTOR = 0.62f;

	public Func<Vector3> FindTargetPositionFunc;

	public float Radius;

	protected override void Draw(UITutorialDrawer drawer)
	{
		base.Draw(drawer);
		drawer.DrawCircle(FindTargetPositionFunc, Radius);
		drawer.DrawMovingPointer(FindTargetPositionFunc, Direction.Up, POINTER_OFFSET_FACTOR, POINTER_SPEED_FACTOR);
	}

	protected override bool IsCorrect()
	{
		// Valid only when the base checks pass, a position function is given and Radius is
		// nonzero.
		if (base.IsCorrect() && FindTargetPositionFunc != null)
		{
			return !Radius.Equals(0f);
		}
		return false;
	}
}
