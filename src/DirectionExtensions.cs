using UnityEngine;

public static class DirectionExtensions
{
    /// <summary>
    /// The unit vector of the direction; Up is +y, matching ToIdentityPosition.
    /// </summary>
    public static Vector3 ToVector3(this Direction direction)
    {
        switch (direction)
        {
            case Direction.Left: return new Vector3(-1f, 0f, 0f);
            case Direction.Right: return new Vector3(1f, 0f, 0f);
            case Direction.Up: return new Vector3(0f, 1f, 0f);
            case Direction.Down: return new Vector3(0f, -1f, 0f);
        }
        return Vector3.zero;
    }
}
