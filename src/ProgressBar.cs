/*
 * Animates a horizontal fill toward a target fraction while a head graphic spins. The first
 * SetProgress call initializes lazily, snapping the fill to 0 and starting the head rotation,
 * which stops for good once progress reaches 1. Each SetProgress replaces the running fill
 * coroutine with one that steps currProgress per frame at the chosen speed and sizes the filler to
 * that share of the bar's width. The head's turn rate reads the same speed and the running flag.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public enum ProgressFillingSpeed
    {
        Slow = 0,
        Fast = 1,
        Immediate = 2
    }

    private const float SPEED_COEFFICIENT = 0.7f;

    private const float HEAD_ROTATION_SPEED = 1.4699999f;

    private const float FILLING_SPEED_SLOW = 0.00105f;

    private const float FILLING_SPEED_DIFFERENCE_FACTOR = 95.2381f;

    private const float WIDTH_SPEED_SET_FOR = 720f;

    private const float FILLING_SPEED_FAST = 0.1f;

    private bool inited;

    [SerializeField]
    private RectTransform progressFiller;

    [SerializeField]
    private RectTransform progressHead;

    private RectTransform rectTransform;

    [SerializeField]
    private float currProgress;

    private bool isRunning;

    private float headRotationAngle;

    private ProgressFillingSpeed currFillingSpeed;

    private IEnumerator progressBarFiller;

    private float progressWidth => rectTransform.rect.width;

    public void SetProgress(float progress, ProgressFillingSpeed fillingSpeed)
    {
        if (!inited)
        {
            inited = true;
            fInitProgressBar();
        }
        currFillingSpeed = fillingSpeed;
        fSetProgress(progress, fillingSpeed);
    }

    public void ShowProgressBar()
    {
        base.gameObject.SetActive(value: true);
    }

    public void HideProgressBar()
    {
        base.gameObject.SetActive(value: false);
    }

    public bool IsLoaded()
    {
        return currProgress >= 1f;
    }

    public int GetPrecents()
    {
        return (int)(currProgress * 100f);
    }

    private void fInitProgressBar()
    {
        headRotationAngle = progressHead.rotation.z;
        rectTransform = base.transform as RectTransform;
        // -1 forces the zero pass to run. Direction is +1, the Immediate step is 1 - (-1) = 2, and
        // Clamp(1, 0, 0) gives 0. Because StartCoroutine runs until the first yield, this sets the
        // filler to zero width, even though SetProgress stops that coroutine right away.
        currProgress = -1f;
        fSetProgress(0f, ProgressFillingSpeed.Immediate);
        StartCoroutine(cRotateHead());
    }

    private void fSetProgress(float progress, ProgressFillingSpeed fillingSpeed)
    {
        if (progressBarFiller != null)
        {
            StopCoroutine(progressBarFiller);
        }
        progressBarFiller = cSetProgress(progress, fillingSpeed);
        StartCoroutine(progressBarFiller);
    }

    private void fSetFillerWidthByProgress(float progress)
    {
        progressFiller.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, progress * progressWidth);
    }

    private float fGetStepByFillingSpeed(ProgressFillingSpeed speed)
    {
        switch (speed)
        {
            case ProgressFillingSpeed.Slow:
                return FILLING_SPEED_SLOW;
            case ProgressFillingSpeed.Fast:
                return FILLING_SPEED_FAST;
            case ProgressFillingSpeed.Immediate:
                return 1f - currProgress;
            default:
                return 1f - currProgress;
        }
    }

    /// <summary>
    /// Degrees subtracted per frame are 1.47 × speed factor × width/720; for example, Slow on a
    /// 1440-wide bar gives 2.94. Fast's factor equals 0.1 / 0.00105, the ratio of the fill speeds.
    /// Immediate stops the head, and 0.2 applies whenever no fill is running.
    /// </summary>
    private float fGetRoationStepByFillindSpeed(ProgressFillingSpeed speed)
    {
        float num = progressWidth / WIDTH_SPEED_SET_FOR;
        float num2 = 1f;
        switch (speed)
        {
            case ProgressFillingSpeed.Fast:
                num2 = FILLING_SPEED_DIFFERENCE_FACTOR;
                break;
            case ProgressFillingSpeed.Immediate:
                num2 = 0f;
                break;
        }
        if (!isRunning)
        {
            num2 = 0.2f;
        }
        return HEAD_ROTATION_SPEED * num2 * num;
    }

    private IEnumerator cSetProgress(float progress, ProgressFillingSpeed speed)
    {
        float direction = Mathf.Sign(progress - currProgress);
        isRunning = true;
        while (!currProgress.Equals(progress))
        {
            // Clamping to the target makes currProgress equal it exactly, so the loop ends; when
            // moving downward, the upper bound jumps straight to the target in one frame.
            currProgress = Mathf.Clamp(currProgress + fGetStepByFillingSpeed(speed) * direction, 0f, progress);
            fSetFillerWidthByProgress(currProgress);
            yield return null;
        }
        isRunning = false;
    }

    private IEnumerator cRotateHead()
    {
        while (currProgress < 1f)
        {
            headRotationAngle = (headRotationAngle - fGetRoationStepByFillindSpeed(currFillingSpeed)) % 360f;
            progressHead.rotation = Quaternion.Euler(new Vector3(0f, 0f, headRotationAngle));
            yield return null;
        }
    }
}
