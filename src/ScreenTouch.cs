using UnityEngine;

/// <summary>
/// One finger's touch as the game's input handlers see it (see ScreenInput.ToEmulTouch).
/// </summary>
public class ScreenTouch
{
    public int fingerId;

    public Vector2 position;

    public Vector2 prevPosition;

    public Vector2 deltaPosition;

    public float timeDelta;

    public int tapCount;

    public TouchPhase phase;
}
