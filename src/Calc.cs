using UnityEngine;

public static class Calc
{
    /// <summary>
    /// Calculates camera visibility width value.
    /// </summary>
    /// <param name="fieldOfView">Camera field of view value -- camera.fieldOfView.</param>
    /// <param name="distFromCam">Distance from camera to desired width position.</param>
    public static float CalcPerspectiveWidth(float fieldOfView, float distFromCam)
    {
        // Half the field of view in radians. Unity's fieldOfView is vertical, so this gives the
        // half-height.
        float halfFieldOfView = fieldOfView / 2 * Mathf.Deg2Rad;
        float width = Mathf.Tan(halfFieldOfView) * distFromCam;

        // Example: a half-height of 5 on a 1920x1080 screen gives 5/1080*1920 ≈ 8.9.
        return width / Screen.height * Screen.width; // Adjust width to aspect ratio.
    }

    /// <summary>
    /// Whether the screen will be capable of rendering graphics.
    /// </summary>
    public static bool IsAdequateScreenSize
    {
        // False when either dimension is zero.
        get { return Screen.height * Screen.width > 0; }
    }

    public static bool IsEven(int number)
    {
        return number % 2 == 0;
    }
}
