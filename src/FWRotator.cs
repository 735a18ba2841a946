using System;
using UnityEngine;

/// <summary>
/// The fortune wheel: spins at full speed once started, and on StopRotation slows down evenly so
/// that it comes to rest with the given sector under the pointer (sector 0 at 0 degrees, sectors
/// following in the direction of the spin), then calls back. Each sector boundary the pointer
/// passes raises OnNewSectorEnter.
/// </summary>
public class FWRotator : Script
{
    [SerializeField]
    private int sectorsCount = 8;

    /// <summary>
    /// Degrees per second at full speed.
    /// </summary>
    [SerializeField]
    private float speed = 540f;

    /// <summary>
    /// Whole turns made while slowing down, before the wheel rests.
    /// </summary>
    [SerializeField]
    private int stopTurns = 2;

    public event Action OnNewSectorEnter;

    private float angle;
    private float stopDistance;
    private float stopDuration;
    private float stopElapsed;
    private float stopTravelled;
    private Action onStopped;

    public bool IsRolling { get; private set; }

    public bool IsStopping { get; private set; }

    private float SectorAngle
    {
        get { return 360f / sectorsCount; }
    }

    public void Init()
    {
        angle = 0f;
        IsRolling = false;
        IsStopping = false;
        ApplyAngle();
    }

    public void StartRotation()
    {
        IsRolling = true;
        IsStopping = false;
    }

    public void StopRotation(int sectorIndex, Action callback)
    {
        float target = sectorIndex * SectorAngle;
        stopDistance = Wrap(target - angle) + 360f * stopTurns;
        // Even slowing from full speed to rest covers the distance in twice the time full speed
        // would take.
        stopDuration = 2f * stopDistance / speed;
        stopElapsed = 0f;
        stopTravelled = 0f;
        onStopped = callback;
        IsStopping = true;
    }

    void Update()
    {
        if (!IsRolling)
        {
            return;
        }

        float step = speed * Time.deltaTime;
        if (IsStopping)
        {
            stopElapsed = Mathf.Min(stopElapsed + Time.deltaTime, stopDuration);
            float left = 1f - stopElapsed / stopDuration;
            float travelled = stopDistance * (1f - left * left);
            step = travelled - stopTravelled;
            stopTravelled = travelled;
        }

        int sectorBefore = SectorAt(angle);
        angle = Wrap(angle + step);
        if (SectorAt(angle) != sectorBefore && OnNewSectorEnter != null)
        {
            OnNewSectorEnter();
        }
        ApplyAngle();

        if (IsStopping && stopElapsed >= stopDuration)
        {
            IsRolling = false;
            IsStopping = false;
            Action callback = onStopped;
            onStopped = null;
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// The sector under the pointer: sector i spans half a sector either side of i sectors.
    /// </summary>
    private int SectorAt(float degrees)
    {
        return Mathf.FloorToInt(Wrap(degrees + SectorAngle / 2f) / SectorAngle);
    }

    private static float Wrap(float degrees)
    {
        return (degrees % 360f + 360f) % 360f;
    }

    private void ApplyAngle()
    {
        transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
    }
}
