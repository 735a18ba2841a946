/*
 * Shifts a UI background by a serialized offset when the screen is narrower than a 1.6
 * width-to-height ratio, refits on each width change, and returns it to its start position if its
 * left edge would enter the camera view.
 */
using System;
using UnityEngine;

public class BackgroundFitter : Script
{
    private const float DEFAULT_RESOLUTION = 1.6f;

    private const float SUPER_TALL_RESOLUTION = 0.4090909f;

    private const float OFFSET_COEFF = 1.1909091f;

    [SerializeField]
    private Camera camera;

    [SerializeField]
    private Vector2 offset;

    private Vector3 originPosition;

    /// <summary>
    /// Starts at 0, so the first Update triggers an initial fit; a height change alone never
    /// refits.
    /// </summary>
    private float oldScreenWidth;

    private void Start()
    {
        originPosition = base.transform.localPosition;
    }

    private void Update()
    {
        if (!((float)Screen.width).Equals(oldScreenWidth))
        {
            oldScreenWidth = Screen.width;
            RunDeferred(() => camera != null, delegate
            {
                fFitBackground();
            });
        }
    }

    private void fFitBackground()
    {
        float num = (float)Screen.width / Screen.height;
        // For a 1.5 ratio, 0.1 / 1.1909091 ≈ 0.084 of the offset is added; at 1.6 or wider nothing
        // is.
        float num2 = ((num <= DEFAULT_RESOLUTION) ? (DEFAULT_RESOLUTION - num) : 0f);
        base.transform.localPosition = originPosition + num2 / OFFSET_COEFF * new Vector3(offset.x, offset.y, 0f);
        fBoundsConditions();
    }

    private void fBoundsConditions()
    {
        RectTransform rectTransform = base.transform as RectTransform;
        Vector3[] array = new Vector3[4];
        rectTransform.GetWorldCorners(array);
        if (array[0].x > camera.ViewportToWorldPoint(new Vector3(0f, 0f)).x)
        {
            base.transform.localPosition = originPosition;
        }
    }
}
