using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies this object from a start to a target position in a given time, then runs the finished
/// action. MovePositionTo goes straight; MovePositionByCurveTo bends the path sideways and turns
/// the rotation from the start to the final one on the way. The start and target can be moved
/// during a flight (after a layout change): the flight keeps its progress and goes on between
/// the new ends.
/// </summary>
public class MovePosition : MonoBehaviour
{
    /// <summary>
    /// Sideways bend of the curved path, as a part of the distance between the ends.
    /// </summary>
    private const float CURVE_BEND = 0.25f;

    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Coroutine moving;

    public void MovePositionTo(Vector3 start, Vector3 target, Action finished, float time)
    {
        StartMoving(start, target, transform.rotation, transform.rotation, 0f, finished, time);
    }

    public void MovePositionByCurveTo(Vector3 start, Vector3 target, Quaternion startRotation, Quaternion finalRotation, Action finished, float time)
    {
        StartMoving(start, target, startRotation, finalRotation, CURVE_BEND, finished, time);
    }

    public void UpdateStartPosition(Vector3 position)
    {
        startPosition = position;
    }

    public void UpdateTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }

    private void StartMoving(Vector3 start, Vector3 target, Quaternion startRotation, Quaternion finalRotation, float bend, Action finished, float time)
    {
        if (moving != null)
        {
            StopCoroutine(moving);
        }

        startPosition = start;
        targetPosition = target;
        moving = StartCoroutine(Move(startRotation, finalRotation, bend, finished, time));
    }

    private IEnumerator Move(Quaternion startRotation, Quaternion finalRotation, float bend, Action finished, float time)
    {
        var elapsed = 0f;
        while (elapsed < time)
        {
            var progress = CustomTweensHelper.GetCoeff(elapsed / time, CustomTweensHelper.Easing.InOutCubic);
            transform.position = PointOnPath(progress, bend);
            transform.rotation = Quaternion.Lerp(startRotation, finalRotation, progress);

            yield return null;
            elapsed += Time.deltaTime;
        }

        transform.position = targetPosition;
        transform.rotation = finalRotation;
        moving = null;

        if (finished != null)
        {
            finished();
        }
    }

    /// <summary>
    /// A quadratic curve through the ends whose middle point is pushed sideways, in the screen
    /// plane, by bend times the distance; a bend of 0 gives the straight line.
    /// </summary>
    private Vector3 PointOnPath(float progress, float bend)
    {
        var way = targetPosition - startPosition;
        var side = Vector3.Cross(way, Vector3.forward) * bend;
        var middle = (startPosition + targetPosition) * 0.5f + side;

        var a = Vector3.Lerp(startPosition, middle, progress);
        var b = Vector3.Lerp(middle, targetPosition, progress);
        return Vector3.Lerp(a, b, progress);
    }
}
