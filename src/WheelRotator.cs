/*
 * Spins its transform around the z axis at RotationSpeed degrees per second.
 */
using UnityEngine;

public class WheelRotator : Script
{
    public float RotationSpeed = -150;

    void Update()
    {
        transform.Rotate(Vector3.forward, RotationSpeed * Time.deltaTime);
    }
}
