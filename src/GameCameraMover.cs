/*
 * Moves the camera object with eased coroutine motion, either to one point or through a list of
 * points, and plays a zoom animation. Each new request stops the running move first. For a list,
 * the mover walks backward from its last element, removing each point it reaches until one
 * remains, then calls the stopped callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCameraMover : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Units per second: a 15-unit move takes 2 seconds.
    /// </summary>
    private const float _movingSpeed = 7.5f;

    public bool IsMoving { get; set; }

    private readonly int _zoomStateId = Animator.StringToHash("ZoomState");

    /// <summary>
    /// Held by reference, so the caller's list shrinks in place; null means a single-target move.
    /// </summary>
    private List<Vector3> positionsList;
    private IEnumerator curCoroutine;

    private void Awake()
    {
        IsMoving = false;
    }

    public void MoveToPosition(Vector3 position, Action stopped)
    {
        positionsList = null;

        Stop();
        curCoroutine = MoveTo(position, stopped);
        StartCoroutine(curCoroutine);
    }

    public void MoveThroughPositions(List<Vector3> positions, Action stopped)
    {
        positionsList = positions;

        Stop();
        curCoroutine = MoveTo(positions.Last(), stopped);
        StartCoroutine(curCoroutine);
    }

    private IEnumerator MoveTo(Vector3 targetPos, Action stopped)
    {
        IsMoving = true;

        Vector3 startPos = transform.localPosition;
        // With zero distance, the ratio becomes infinite after the first positive frame time and
        // clamps to 1, so the move ends at once.
        float totalTime = Vector3.Distance(transform.localPosition, targetPos) / _movingSpeed;
        float curTime = 0f;

        while (true)
        {
            curTime += Time.deltaTime;
            float curCoeff = Mathf.Clamp01(curTime / totalTime);

            transform.position = Vector3.Lerp(startPos, targetPos, CustomTweensHelper.easeInOutCubic(curCoeff));

            if (curCoeff == 1.0f)
            {
                break;
            }

            yield return null;
        }

        if (positionsList == null || positionsList.Count == 1)
        {
            IsMoving = false;

            if (stopped != null)
            {
                stopped();
            }
        }
        else
        {
            positionsList.RemoveAt(positionsList.Count - 1);

            curCoroutine = MoveTo(positionsList.Last(), stopped);

            StartCoroutine(curCoroutine);
        }
    }

    public void Stop()
    {
        if (curCoroutine != null)
        {
            StopCoroutine(curCoroutine);
            curCoroutine = null;

            IsMoving = false;
        }
    }

    [ContextMenu("AnimateZoom")]
    public void AnimateZoom()
    {
        _animator.Play(_zoomStateId);
    }

}
